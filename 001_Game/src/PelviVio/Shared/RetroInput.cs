/*
 * Static helpers that turn Unity touch input into gestures: the average touch point, its per-frame
 * movement, and rotation and spacing changes between frames. Gestures are told apart by touch
 * count alone: one for drag, two for rotate or scale, three for spacing. Callers keep last frame's
 * DragPosition and Touches and pass them back to the delta methods, which pair fingers across
 * frames by fingerId.
 */
using System;

using System.Collections.Generic;

using System.Collections;

using UnityEngine;



using Touch = UnityEngine.Touch;

namespace PelviVio.Shared
{
	public static class RetroInput
	{
		
		public static Vector2 DragPosition
		{
			get
			{
				// Sums all touch positions and divides by the count, so touches at (100, 0) and
				// (300, 0) give (200, 0).
				Vector2 averageDragPosition = Vector2.zero;
				
                for (int i = 0; i < Input.touchCount; i++)
                {
					averageDragPosition += Input.GetTouch(i).position;
                }

				averageDragPosition /= Input.touchCount;
				
				return averageDragPosition;
			}
		}
		
		public static int TouchCount
		{
			get
			{
				return Input.touchCount;
			}
		}
		
		public static Touch[] Touches
		{
			get
			{
				return Input.touches;
			}
		}
		
		public static bool IsDragging
		{
			get
			{
				return Input.touchCount == 1;
			}
		}

		public static bool IsRotating
		{
			get
			{
				// Same test as IsScaling, so two touches count as both at once.
				return Input.touchCount == 2;
			}
		}

		public static bool IsScaling
		{
			get
			{
				return Input.touchCount == 2;
			}
		}

		public static bool IsSpacing
		{
			get
			{
				return Input.touchCount == 3;
			}
		}
		
		/// <summary>
		/// Average signed turn, in degrees, of each shared finger around the average touch point
		/// since last frame.
		/// </summary>
		public static float DragRotationDelta(Vector2 lastDragPosition, Touch[] lastTouches)
		{
			if (lastTouches == null) return 0.0f;
			if (TouchCount == 0) return 0.0f;
			if (!IsRotating) return 0.0f;
			
			Vector2 currentDragPosition = DragPosition;
			
			Touch[] currentTouches = Touches;
			
			List<Touch> currentSortedTouches = new List<Touch>();
			List<Touch> lastSortedTouches = new List<Touch>();
			
			// Only fingers present in both frames are paired, so a lifted or newly placed finger
			// adds nothing to either average.
			for (int i = 0; i < currentTouches.Length; i++)
			{
				for (int j = 0; j < lastTouches.Length; j++)
				{					
					if (currentTouches[i].fingerId == lastTouches[j].fingerId)
					{						
						currentSortedTouches.Add(currentTouches[i]);
						lastSortedTouches.Add(lastTouches[j]);
						break;
					}
				}
			}
			
			// Each pair shares one fingerId, so sorting both lists by it keeps index i on the same
			// finger.
			currentSortedTouches.Sort((tA, tB) => { return tA.fingerId - tB.fingerId; });
			lastSortedTouches.Sort((tA, tB) => { return tA.fingerId - tB.fingerId; });
			
			float averageB = 0;
			
			for (int i = 0; i < currentSortedTouches.Count; i++)
			{
				Vector2 vectorA = lastSortedTouches[i].position - lastDragPosition;
				Vector2 vectorB = currentSortedTouches[i].position - currentDragPosition;

				// The z Euler angle comes back between 0 and 360, so a small turn one way reads
				// near 350, and the loops below fold it to about -10.
				Vector3 angleTo = Quaternion.FromToRotation(vectorA, vectorB).eulerAngles;
				
				// Rotation delta
				float currentDelta = angleTo.z;
				
				// Fit  rotation back to between -180 and 180
				while (currentDelta > 180) currentDelta -= 360.0f;
				while (currentDelta < -180) currentDelta += 360.0f;
				
				// Add together to average
				averageB += currentDelta;
			}

			averageB /= currentSortedTouches.Count;
			
			return averageB;
		}
		
		/// <summary>
		/// Change in the average distance of shared fingers from the average touch point; it is
		/// negative when they close in. Two fingers going from 100 to 140 apart move from 50 to 70
		/// each, giving 20.
		/// </summary>
		public static float DragSpacingDelta(Vector2 lastDragPosition, Touch[] lastTouches)
		{
			if (lastTouches == null) return 0.0f;
			if (TouchCount == 0) return 0.0f;
			if (!IsSpacing && !IsScaling) return 0.0f;
			
			Vector2 currentDragPosition = DragPosition;
			
			Touch[] currentTouches = Touches;
			
			List<Touch> currentSortedTouches = new List<Touch>();
			List<Touch> lastSortedTouches = new List<Touch>();
			
			for (int i = 0; i < currentTouches.Length; i++)
			{
				for (int j = 0; j < lastTouches.Length; j++)
				{					
					if (currentTouches[i].fingerId == lastTouches[j].fingerId)
					{						
						currentSortedTouches.Add(currentTouches[i]);
						lastSortedTouches.Add(lastTouches[j]);
						break;
					}
				}
			}
			
			currentSortedTouches.Sort((tA, tB) => { return tA.fingerId - tB.fingerId; });
			lastSortedTouches.Sort((tA, tB) => { return tA.fingerId - tB.fingerId; });
			
			float averageA = 0;
			float averageB = 0;
			
			for (int i = 0; i < currentSortedTouches.Count; i++)
			{
				averageA += Vector2.Distance(currentSortedTouches[i].position, currentDragPosition);
				averageB += Vector2.Distance(lastSortedTouches[i].position, lastDragPosition);
			}
			
			averageA /= currentSortedTouches.Count;
			averageB /= currentSortedTouches.Count;
			
			return averageA - averageB;
		}

		private class TouchComparer : IEqualityComparer<Touch>
		{
			public TouchComparer()
			{
			}
			
			public bool Equals(Touch x, Touch y)
			{
				return x.fingerId == y.fingerId;
			}
			
			public int GetHashCode(Touch obj)
			{
				return obj.GetHashCode();
			}
		}

		public static Vector2 GetDeltaPosition(Vector2 lastDragPosition)
		{
			Vector2 deltaPosition = Vector2.zero;
			
            // Averages each touch's deltaPosition, so deltas of (4, 0) and (2, 0) give (3, 0).
            for (int i = 0; i < Input.touchCount; i++)
            {
                deltaPosition += Input.GetTouch(i).deltaPosition;
            }

			deltaPosition /= Input.touchCount;
			
			return deltaPosition;
		}
	}
}
