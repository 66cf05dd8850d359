/*
 * Lays out one pip per dialog item in a row under the container and lets static calls light or dim
 * a pip by item index. State lives in statics set by Awake, so the static calls need an instance
 * that has woken. InitializePips must come before ActivatePip or DeactivatePip, and each
 * InitializePips first destroys the previous pips.
 */
using System.Collections.Generic;

using Game.Data;

using UnityEngine;

namespace Game.UI.Elements {
	
	public class ConversationWindow : MonoBehaviour {
		#region Variables
		
		[SerializeField] private GameObject m_PipPrefab;

		[SerializeField] private Transform m_PipContainer;

		private static ConversationWindow _Instance;

		private static List<ConversationPip> _Pips;

		[SerializeField] private float m_PipSpacing = 15.0f;
		
		// ----------------------------------------------
		
		#endregion
		
		#region Unity Hooks
		
		private void Awake() {
			_Instance = this;
			_Pips = new List<ConversationPip>();
		}
		
		private void OnDestroy() {
			_Pips.Clear();
		}
		
		// ----------------------------------------------
		
		#endregion
		
		#region Operations

		public static void InitializePips(Game.Data.DialogItemRecord[] items) {

			foreach(ConversationPip pip in _Pips)
			{
				Destroy(pip.gameObject);
			}
			
			_Pips.Clear();
			
			// This is the full row length: with 4 items and spacing 15 it is 60, so pips start at
			// -30 and sit at -30, -15, 0 and 15.
			float halfLength = items.Length * _Instance.m_PipSpacing;
			float xStart = -halfLength * 0.5f;
			
			for(int i = 0; i < items.Length; i++)
			{
				GameObject pipObject = Instantiate(_Instance.m_PipPrefab) as GameObject;
				
				// Scale is read before reparenting and written back after, so the pip keeps its
				// prefab scale under the container.
				Vector3 prefabScale = pipObject.transform.localScale;
				pipObject.transform.parent = _Instance.m_PipContainer.transform;
				pipObject.transform.localPosition = new Vector3(xStart, 0.0f, 0.0f);
				pipObject.transform.localScale = prefabScale;
				
				var pip = pipObject.GetComponent<ConversationPip>();
				pip.Initialize(items[i].TalkingCharacter);
				_Pips.Add(pip);
				
				xStart += _Instance.m_PipSpacing;
			}
		}

		public static void ActivatePip(int currentDialogItemIndex, Game.Interaction.CharacterType character)
		{
			_Pips[currentDialogItemIndex].MakeActive(character);
		}
		
		public static void DeactivatePip(int currentDialogItemIndex)
		{
			_Pips[currentDialogItemIndex].MakeInactive();
		}

		// ----------------------------------------------
		#endregion
	}
}
