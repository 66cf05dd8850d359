/*
 * On Awake, hides each object in m_FacebookObjects and moves each object in m_OtherObjects 250
 * units along its local x; nothing runs after that.
 */
using System.Collections.Generic;
using UnityEngine;

public class EcardButtonAndroid : MonoBehaviour {
    
	[SerializeField] private List<GameObject> m_FacebookObjects;
    [SerializeField] private List<GameObject> m_OtherObjects;
	
	private void Awake()
	{
		foreach(GameObject facebookObject in m_FacebookObjects)
		{
			facebookObject.SetActive(false);
		}
		
		foreach(GameObject otherObject in m_OtherObjects)
		{
			var position = otherObject.transform.localPosition;
			
			position.x += 250.0f;
			
			otherObject.transform.localPosition = position;
		}
	}
}
