/*
 * Toggles the debug window's active state on click and exposes static Show and Hide for the
 * button's container. Awake stores the instance in a static, so Show and Hide work only after an
 * instance has woken, and they act on the latest one.
 */
using UnityEngine;

namespace Game.UI.Elements {
	public class DebugButton : MonoBehaviour {
		#region Variables
		
		[SerializeField] private GameObject m_DebugButtonContainer;
		
		[SerializeField] private DebugWindow m_DebugWindow;
		
		private static DebugButton _Instance;
		
		// ----------------------------------------------
		
		#endregion
		
		#region Unity Hooks
		
		private void Awake()
		{
			_Instance = this;
		}
		
		private void OnClick()
		{
			m_DebugWindow.gameObject.SetActive(!m_DebugWindow.gameObject.activeSelf);
		}
		
		// ----------------------------------------------
		
		#endregion
		
		#region Internal Operations
		
		public static void Show()
		{
			_Instance.m_DebugButtonContainer.SetActive(true);
		}
		
		public static void Hide()
		{
			_Instance.m_DebugButtonContainer.SetActive(false);
		}
		
		// ----------------------------------------------
		
		#endregion
	}
}
