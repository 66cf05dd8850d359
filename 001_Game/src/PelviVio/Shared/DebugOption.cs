/*
 * A named debug flag pair kept in a static registry that the debug window lists. Each constructor
 * call adds the new option to that list, and Register adds any given option to it as well. Enabled
 * reads true only when the stored flag is set and Game.DataController.DebugBuild is true, while
 * Value is returned as stored.
 */
using System.Collections.Generic;

using UnityEngine;

namespace PelviVio.Shared
{
	[System.Serializable]
	public class DebugOption
	{
		#region Variables
		
		[SerializeField] private string m_Name;
		[SerializeField] private bool m_Enabled;
		[SerializeField] private bool m_Value = true;
	
		private static readonly List<DebugOption> _DebugOptions = new List<DebugOption>();

		// ----------------------------------------------

		#endregion
		
		// ----------------------------------------------
		
		#region Operations

		public DebugOption(string name, bool value)
		{
			m_Name = name;
			m_Enabled = false;
			m_Value = value;

			_DebugOptions.Add(this);
		}

		#endregion

		// ----------------------------------------------
		
		#region Properties

		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public bool Enabled
		{
			get
			{
				// In a non-debug build this reads false even after the setter has stored true.
				return m_Enabled && Game.DataController.DebugBuild;
			}
			set
			{
				m_Enabled = value;
			}
		}

		public bool Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}

		// ----------------------------------------------
		
		#endregion

		
		// ----------------------------------------------
		
		#region Sinletone functions

		public static void Register(DebugOption option)
		{
			_DebugOptions.Add(option);
		}

		public static List<DebugOption> GetOptions()
		{
			return _DebugOptions;
		}

		// ----------------------------------------------
		
		#endregion
	
	}
}
