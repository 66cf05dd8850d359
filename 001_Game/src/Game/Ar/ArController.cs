/*
 * Shows the AR camera only while the UI is in a state that needs it. Awake subscribes to
 * GameUIState.MainStateChanged and Start switches the camera off. Each state change then switches
 * it on for the search, conversation and conversation-choice states and off for any other state.
 */
using Game.UI;
using Game.UI.Elements;
using UnityEngine;

namespace Game.Ar
{
	public class ArController : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_ArCamera;

		private static ArController _Instance;
		/// <summary>
		/// Records whether the camera was last switched on here, so a move between two AR states,
		/// or between two non-AR states, leaves the camera alone.
		/// </summary>
		private bool _tracking;
		
		public static GameObject ArCamera { get { return _Instance.m_ArCamera; } }

		private void Awake()
		{
			GameUIState.MainStateChanged += GameUIStateOnMainStateChanged;
			_Instance                    = this;
		}

		private void Start()
		{
			m_ArCamera.SetActive(false);
		}

		private void OnDestroy()
		{
            GameUIState.MainStateChanged -= GameUIStateOnMainStateChanged;
		}
		
		private void GameUIStateOnMainStateChanged( UIState previousState, UIState currentState )
		{
			if (StateIsArState(currentState))
			{
				// Going into some state that requires AR
				if (_tracking)
				{
					return;
				}
				
				_tracking = true;
                m_ArCamera.SetActive(true);
			}
			else
			{
				// Going into some state that doesn't require AR
				if (!_tracking)
				{
					return;
				}
				
				_tracking = false;
                if (m_ArCamera != null)
				{
                    m_ArCamera.SetActive(false);
				}
			}
		}

		private void ArTrackableOnInstanceFound( MarkerBehaviour marker )
		{
			GameUIState.SetStateMain(UIStatesMain.Conversation);
		}

		private static bool StateIsArState(UIState state)
		{
			return state is UIStateSearch || state is UIStateConversation || state is UIStateConversationChoice;
		}
	}
}
