using System;
using System.Collections;
using UnityEngine;


namespace Periscope {
	/// <summary>
	/// Tween engine behind GrogOptions. Interpolate runs a tween as a coroutine on the owner's
	/// MonoBehaviour, handing the eased value (0 to 1) to a function each step.
	/// </summary>
	public static class Grog {
		
		public delegate void GrogCallback();
		// Easings take t by reference and write their result back, so a chain of combined easings
		// feeds each one's result into the next.
		public delegate float GrogTween(ref float t);
		public delegate float GrogTime();
		public delegate void GrogFunction(float t);
		public delegate object GrogWait();
		
		/// <summary>
		/// A new set of options each time.
		/// </summary>
		public static GrogOptions Options { get { return new GrogOptions(); } }
		
		public static Coroutine Interpolate(GameObject owner, GrogFunction function, float time, GrogOptions options) {
			options.time = time;
			return owner.GetComponent<MonoBehaviour>().StartCoroutine(DoInterpolate(function, options));
		}
		
		static IEnumerator DoInterpolate(GrogFunction function, GrogOptions options) {
			if(options.callbackStart != null) options.callbackStart();
			
			for(float waited = 0; waited < options.delay; waited += options.timeFunction())
				yield return options.wait();
			if(options.callbackDelay != null) options.callbackDelay();
			
			float elapsed = 0;
			while(true) {
				float t = options.time > 0 ? Mathf.Clamp01(elapsed / options.time) : 1f;
				float eased = t;
				eased = options.tween(ref eased);
				function(eased);
				if(options.extraInterpolate != null) options.extraInterpolate(eased);
				if(t >= 1f) break;
				yield return options.wait();
				elapsed += options.timeFunction();
			}
			
			for(float waited = 0; waited < options.delayEnd; waited += options.timeFunction())
				yield return options.wait();
			if(options.callbackEnd != null) options.callbackEnd();
		}
		
		// Time functions: how far a step moves the tween.
		public static float DefaultTimeDelta() { return Time.deltaTime; }
		public static float TimeFixedDelta() { return Time.fixedDeltaTime; }
		public static float TimeRealTimeDelta() { return RealTime.deltaTime; }
		
		// Wait functions: what each step yields.
		public static object WaitDelta() { return null; }
		public static object WaitLateDelta() { return new WaitForEndOfFrame(); }
		public static object WaitFixedDelta() { return new WaitForFixedUpdate(); }
		
		// Easing functions on t in 0..1.
		const float BackOvershoot = 1.70158f;
		const float Pi = (float)Math.PI;
		
		static float Pow(float x, float p) { return (float)Math.Pow(x, p); }
		
		public static float TweenLinear(ref float t) { return t; }
		public static float TweenSquare(ref float t) { return t = t * t; }
		public static float TweenCubic(ref float t) { return t = t * t * t; }
		public static float TweenQuad(ref float t) { return t = t * t * t * t; }
		public static float TweenSmoothStep(ref float t) { return t = t * t * (3f - 2f * t); }
		
		public static float TweenBackIn(ref float t) { return t = t * t * ((BackOvershoot + 1f) * t - BackOvershoot); }
		public static float TweenBackOut(ref float t) { float u = t - 1f; return t = u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f; }
		public static float TweenBackInOut(ref float t) {
			float s = BackOvershoot * 1.525f;
			return t = t < 0.5f
				? (2f * t) * (2f * t) * ((s + 1f) * 2f * t - s) / 2f
				: ((2f * t - 2f) * (2f * t - 2f) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
		}
		
		static float BounceOut(float t) {
			if(t < 1f / 2.75f) return 7.5625f * t * t;
			if(t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if(t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
		}
		public static float TweenBounceOut(ref float t) { return t = BounceOut(t); }
		public static float TweenBounceIn(ref float t) { return t = 1f - BounceOut(1f - t); }
		public static float TweenBounceInOut(ref float t) { return t = t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f; }
		
		public static float TweenCircIn(ref float t) { return t = 1f - (float)Math.Sqrt(1f - t * t); }
		public static float TweenCircOut(ref float t) { return t = (float)Math.Sqrt(1f - (t - 1f) * (t - 1f)); }
		public static float TweenCircInOut(ref float t) {
			return t = t < 0.5f
				? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
				: ((float)Math.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
		}
		
		public static float TweenCubicIn(ref float t) { return t = t * t * t; }
		public static float TweenCubicOut(ref float t) { return t = 1f - Pow(1f - t, 3f); }
		public static float TweenCubicInOut(ref float t) { return t = t < 0.5f ? 4f * t * t * t : 1f - Pow(2f - 2f * t, 3f) / 2f; }
		
		public static float TweenElasticIn(ref float t) {
			return t = t <= 0f ? 0f : t >= 1f ? 1f : -Pow(2f, 10f * t - 10f) * (float)Math.Sin((10f * t - 10.75f) * (2f * Pi / 3f));
		}
		public static float TweenElasticOut(ref float t) {
			return t = t <= 0f ? 0f : t >= 1f ? 1f : Pow(2f, -10f * t) * (float)Math.Sin((10f * t - 0.75f) * (2f * Pi / 3f)) + 1f;
		}
		public static float TweenElasticInOut(ref float t) {
			float c = 2f * Pi / 4.5f;
			return t = t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f
				? -(Pow(2f, 20f * t - 10f) * (float)Math.Sin((20f * t - 11.125f) * c)) / 2f
				: Pow(2f, -20f * t + 10f) * (float)Math.Sin((20f * t - 11.125f) * c) / 2f + 1f;
		}
		
		public static float TweenExpoIn(ref float t) { return t = t <= 0f ? 0f : Pow(2f, 10f * t - 10f); }
		public static float TweenExpoOut(ref float t) { return t = t >= 1f ? 1f : 1f - Pow(2f, -10f * t); }
		public static float TweenExpoInOut(ref float t) {
			return t = t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
		}
		
		public static float TweenQuadIn(ref float t) { return t = t * t; }
		public static float TweenQuadOut(ref float t) { return t = 1f - (1f - t) * (1f - t); }
		public static float TweenQuadInOut(ref float t) { return t = t < 0.5f ? 2f * t * t : 1f - Pow(2f - 2f * t, 2f) / 2f; }
		
		public static float TweenQuartIn(ref float t) { return t = t * t * t * t; }
		public static float TweenQuartOut(ref float t) { return t = 1f - Pow(1f - t, 4f); }
		public static float TweenQuartInOut(ref float t) { return t = t < 0.5f ? 8f * Pow(t, 4f) : 1f - Pow(2f - 2f * t, 4f) / 2f; }
		
		public static float TweenQuintIn(ref float t) { return t = Pow(t, 5f); }
		public static float TweenQuintOut(ref float t) { return t = 1f - Pow(1f - t, 5f); }
		public static float TweenQuintInOut(ref float t) { return t = t < 0.5f ? 16f * Pow(t, 5f) : 1f - Pow(2f - 2f * t, 5f) / 2f; }
		
		public static float TweenSineIn(ref float t) { return t = 1f - (float)Math.Cos(t * Pi / 2f); }
		public static float TweenSineOut(ref float t) { return t = (float)Math.Sin(t * Pi / 2f); }
		public static float TweenSineInOut(ref float t) { return t = -((float)Math.Cos(Pi * t) - 1f) / 2f; }
	}
}
