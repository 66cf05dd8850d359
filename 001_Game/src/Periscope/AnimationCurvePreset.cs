/*
 * Builds two-key keyframe arrays at times 0 and 1 for an AnimationCurve: either one value held
 * constant, or a start value and an end value.
 */
using UnityEngine;


namespace Periscope {
	public class AnimationCurvePreset {
		
		// function to help create the animation curves in code
		public static Keyframe[] Constant(float value) {
			Keyframe[] keyframes = new Keyframe[2];
			keyframes[0] = new Keyframe(0, value);
			keyframes[1] = new Keyframe(1, value);
			return keyframes;
		}
		
		public static Keyframe[] Linear(float startValue, float endValue) {
			Keyframe[] keyframes = new Keyframe[2];
			keyframes[0] = new Keyframe(0, startValue);
			keyframes[1] = new Keyframe(1, endValue);
			return keyframes;
		}
		
	}
}
