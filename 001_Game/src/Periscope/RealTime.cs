/*
 * Keeps an unscaled per-frame delta time. It is measured from Time.realtimeSinceStartup, or fixed
 * at 1/captureFramerate while frame capture is set. A static property exposes it and creates a
 * persistent GameObject with this component on first use.
 */
using UnityEngine;

/// Updated from Time.realtimeSinceStartup 
/// to be accessible from threads
namespace Periscope {
	public class RealTime : MonoBehaviour {
		
		static RealTime instance;
		
		float lastTime;
		float _deltaTime = 0.0f;
		public static float deltaTime {
			get {
				if (instance == null) {
					// Adding the component to a new active object runs OnEnable right away, which
					// sets instance before the next line reads it.
					DontDestroyOnLoad(new GameObject("RealTime", typeof(RealTime)));
				}
				
				return instance._deltaTime;
			}
		}
		
		void OnEnable() {
			instance = this;
			// Gives a plausible first value of one sixtieth of a second until the first Update
			// measures a real frame.
			_deltaTime = 1.0f / 60.0f;
			lastTime = Time.realtimeSinceStartup;
		}
		
		void Update() {
			if (Time.captureFramerate == 0) {
				_deltaTime = Time.realtimeSinceStartup - lastTime;
				lastTime = Time.realtimeSinceStartup;
			} else {
				// With captureFramerate 30 each frame reports 1/30, about 0.0333 seconds, whatever
				// the real elapsed time.
				_deltaTime = 1.0f / Time.captureFramerate;
			}
		}
	}
}
