/*
 * Fills the UILabel on this object with the value of the config record named by m_ConfigKey each
 * time the object is enabled, so re-enabling picks up a changed value.
 */
using Game.Data;
using UnityEngine;

namespace Game.UI.Elements {
#pragma warning disable 168
	[RequireComponent(typeof(UILabel))]
	public class DataDrivenLabel : MonoBehaviour {
		
		#region Variables
		
		[SerializeField] private string m_ConfigKey;
		
		private UILabel _label;
		
		
		// ----------------------------------------------
		#endregion
		
		
		#region Unity Hooks
		
		private void Awake()
		{
			_label = GetComponent<UILabel>();
		}
		
		private void OnEnable()
		{
			ConfigRecord config = ConfigRecord.GetConfig(m_ConfigKey);
			_label.text = config.value;
		}
		
		
		// ----------------------------------------------
		
		#endregion
	}
}
