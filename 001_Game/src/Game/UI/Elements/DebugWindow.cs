/*
 * On Start, creates one row from the prefab for each registered DebugOption, parents it under the
 * grid with unit scale, binds it with Initialize, then has the grid lay out all rows. Options
 * registered after Start get no row.
 */
using PelviVio.Shared;
using UnityEngine;

namespace Game.UI.Elements
{
	public class DebugWindow : MonoBehaviour
	{
		#region Variables
		
		[SerializeField] private UIGrid m_UIGrid;
		[SerializeField] private GameObject m_DebugOptionPrefab;
		
		// ----------------------------------------------
		
		#endregion
		
		#region Unity Methods
		
		private void Start()
		{
			Debug.Log("DebugList size: " + DebugOption.GetOptions().Count);
			
			foreach(DebugOption debugOption in DebugOption.GetOptions())
			{
				var row = Instantiate(m_DebugOptionPrefab) as GameObject;
				row.transform.parent = m_UIGrid.transform;
				row.transform.localScale = Vector3.one;
				row.transform.localPosition = Vector3.one;
				
				var debugOptionBehaviour = row.GetComponent<DebugOptionBehaviour>();
				
				debugOptionBehaviour.Initialize(debugOption);
			}
			
			m_UIGrid.Reposition();
		}

		// ----------------------------------------------
		#endregion
	}
}
