using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI.Elements {
	public class EcardButtonContainer : MonoBehaviour {
    	#region Variables

    	[SerializeField] private List<BoxCollider> m_BoxColliders;
    	[SerializeField] private float m_ColliderHeight = 240.0f;

		// Seems to work pretty well
		[SerializeField] private float m_4by3Scale = 0.84f;
		[SerializeField] private float m_5by4Scale = 0.8f;
		
		#endregion
		
		#region Unity Hooks
		
		private void OnEnable()
		{
			float aspectRatio = UIUtility.AspectRatio;
			
			// Matches 4:3 (about 1.333) or 5:4 (1.25) within 0.01. For example, 1024×768 gets
			// 0.84, and any other ratio keeps a scale of 1.
			if (Math.Abs(aspectRatio - 4.0f/3.0f) < 0.01f)
			{
				SetScale(m_4by3Scale);
			}
			else if (Math.Abs(aspectRatio - 5.0f/4.0f) < 0.01f)
			{
				SetScale(m_5by4Scale);
			}
			else
			{
				SetScale(1.0f);
			}
		}
		
		#endregion
		
		#region Task Functions
		
		private void SetScale(float scale)
		{
			// Uniform scale for the container and everything under it.
			transform.localScale = Vector3.one * scale;
			
			// The box collider really needs to be on its own object!
			foreach (var boxCollider in m_BoxColliders)
			{
				var colliderSize = boxCollider.size;
				// Divides by the scale so the collider keeps the same height in world space. At
				// scale 0.8 a height of 240 is 300 locally, and 240 again after scaling.
				colliderSize.y = m_ColliderHeight * (1.0f / scale);
				boxCollider.size = colliderSize;
			}
		}
    	
    	// ----------------------------------------------

    	#endregion
	}
}
