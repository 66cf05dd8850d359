/*
 * Maps integer ids to textures and shows the chosen one on a single UITexture in the scene. Awake
 * builds the id-to-texture dictionary from the inspector array of CoasterTexture pairs. The static
 * SetTexture reaches that dictionary through a lazily found scene instance, so it works only after
 * that instance's Awake has run.
 */
using System.Collections.Generic;

using Game.Data;

using UnityEngine;

namespace Game.UI.Elements {
	public class CoasterSearch : MonoBehaviour {
		#region Variables

		[SerializeField] private CoasterTexture[] m_CoasterTextures = null;
		[SerializeField] private UITexture m_CoasterTexture = null;

		private Dictionary<int, Texture2D> m_CoasterIdTextures;

		private static CoasterSearch _Instance;
		
		// ----------------------------------------------
		
		#endregion


		#region Operations

		public static CoasterSearch Instance 
		{
			get 
			{
				if (_Instance == null) 
				{
					_Instance = FindObjectOfType(typeof(CoasterSearch)) as CoasterSearch;
					if (_Instance == null) 
					{
						Debug.LogError("Unable to locate CoasterSearch inside scene.");
					}
				}
				return _Instance;
			}
		}

		private void Awake() {
			m_CoasterIdTextures = new Dictionary<int, Texture2D>();
			
			foreach(CoasterTexture coasterTexture in m_CoasterTextures)
			{
				// A repeated m_BorderMarkerIndex makes Add throw ArgumentException, which stops
				// the build.
				m_CoasterIdTextures.Add(coasterTexture.m_BorderMarkerIndex, coasterTexture.m_Texture);
			}
		}

		public static void SetTexture(int id)
		{
			Debug.Log("id: " + id);
			// An id with no entry in the dictionary throws KeyNotFoundException.
			Instance.m_CoasterTexture.mainTexture = Instance.m_CoasterIdTextures[id];
		}

    #endregion

	}

	[System.Serializable]
	public class CoasterTexture {
		#region Variables

		public int m_BorderMarkerIndex;
		public Texture2D m_Texture;

		// ----------------------------------------------

		#endregion
	}
}
