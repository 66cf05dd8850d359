/*
 * Binds one UI row to a shared DebugOption: Initialize copies the option's name and both flags
 * into the label and two checkboxes. The two private handlers write a checkbox's new state back to
 * the option. Initialize must run before either handler, since they write through the stored
 * reference.
 */
using UnityEngine;
using PelviVio.Shared;

namespace Game.UI.Elements
{
	public class DebugOptionBehaviour : MonoBehaviour
	{
		#region Variables
		
		[SerializeField] private UILabel m_NameLabel;
		[SerializeField] private UICheckbox m_EnabledCheckbox;
		[SerializeField] private UICheckbox m_ValueCheckbox;
		
		private DebugOption _debugOption;
		
		// ----------------------------------------------
		
		#endregion
		
		#region Unity Operations
		
		private void OnEnableActivate(bool value)
		{
			_debugOption.Enabled = value;
		}
		
		private void OnValueActivate(bool value)
		{
			_debugOption.Value = value;
		}

		// ----------------------------------------------
		
		#endregion
		
		// ----------------------------------------------
		
		#region Public Operations
		
		public void Initialize(DebugOption debugOption)
		{
			_debugOption = debugOption;
			
			m_NameLabel.text = _debugOption.Name;
			m_EnabledCheckbox.isChecked = _debugOption.Enabled;
			m_ValueCheckbox.isChecked = _debugOption.Value;
			
		}

		// ----------------------------------------------
		#endregion
	}
}
