/*
 * Scales the character up when its trackable is found and down to zero when it is lost. On found,
 * it first turns the character to face the AR camera.
 */
using System.Collections;
using UnityEngine;

namespace Game.Ar
{
	public class CharacterRoot : MonoBehaviour
	{
		[SerializeField]
		private Camera m_ArCamera;
		[SerializeField]
		private ArTrackable m_ArTrackable;

		[SerializeField]
		private float m_TransitionInDuration;
		[SerializeField]
		private AnimationCurve m_TransitionInCurve;

		private void Awake()
		{
			m_ArTrackable.Found += ArTrackableOnFound;
			m_ArTrackable.Lost += ArTrackableOnLost;
		}

		private void ArTrackableOnLost(MarkerBehaviour marker)
		{
			StopCoroutine("TransitionIn");
			transform.localScale = Vector3.zero;
		}
		
		private void ArTrackableOnFound( MarkerBehaviour marker )
		{
			transform.LookAt(new Vector3(m_ArCamera.transform.position.x, transform.position.y, m_ArCamera.transform.position.z), Vector3.up);
			// Started by name so that the string-based StopCoroutine in the lost handler can stop
			// it.
			StartCoroutine("TransitionIn");
		}
		
		/// <summary>
		/// With a duration of 2, at 0.5 s the scale is the curve's value at 0.25. A duration of
		/// zero or less skips the loop and jumps straight to full scale.
		/// </summary>
		private IEnumerator TransitionIn()
		{
			float startTime = Time.time;
			while (Time.time - startTime < m_TransitionInDuration)
			{
				transform.localScale = Vector3.one * m_TransitionInCurve.Evaluate((Time.time - startTime) / m_TransitionInDuration);
				yield return null;
			}
			
			transform.localScale = Vector3.one;
		}
	}
}
