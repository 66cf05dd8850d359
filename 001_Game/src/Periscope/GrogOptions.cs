/*
 * A mutable set of options for a Grog interpolation, built by chained calls that each change a
 * field and return the same object. A fresh object has no delay, a linear tween, world space,
 * Grog.DefaultTimeDelta timing and Grog.WaitDelta waiting. The Tween* methods and the callback
 * methods add to multicast delegates rather than replacing them. The FixedTime, RealTime and Wait*
 * methods replace their delegate outright.
 */
using UnityEngine;


namespace Periscope {
	public class GrogOptions {
		
		// TimeField
		public float delay;
		/// <summary>
		/// Not set in the constructor, so it keeps the default 0 until DelayEnd is called.
		/// </summary>
		public float delayEnd;
		public float time;
		
		// Callback Fields
		public Grog.GrogCallback callbackDelay;
		public Grog.GrogCallback callbackEnd;
		public Grog.GrogCallback callbackStart;
		
		/// <summary>
		/// Tween* calls append to the invocation list after the default TweenLinear, in call order.
		/// After TweenCircInOut on a fresh object the list is TweenLinear then TweenCircInOut.
		/// ClearTween resets it to TweenLinear alone.
		/// </summary>
		public Grog.GrogTween tween;
		public Grog.GrogTime timeFunction;
		public Grog.GrogFunction extraInterpolate;
		public Grog.GrogWait wait;
		public Space space;
		
		/// <summary>
		/// Name for this interpolation. Stop(string) and Skip(string) store a separate name next to
		/// their flag, and the parameterless forms set only the flag.
		/// </summary>
		public string identifier;
		public bool stop;
		public string skipIdentifier;
		public bool skip;
		public string stopIdentifier;
		
		// Animation Curve Implementations
		public AnimationCurve curve;
		
		public GrogOptions() {
			delay = 0;
			time = 0;
			
			// Set default Options for user callbacks
			callbackDelay = null;
			callbackEnd = null;
			callbackStart = null;
			
			// Set default tween options (Linear in - Linear out)
			tween = new Grog.GrogTween(Grog.TweenLinear);
			
			stop = false;
			stopIdentifier = null;
			
			skip = false;
			skipIdentifier = null;
			
			space = Space.World;
			
			timeFunction = Grog.DefaultTimeDelta;
			
			wait = new Grog.GrogWait(Grog.WaitDelta);
			
			extraInterpolate = null;
		}
		
		// Fluent Interface
		public GrogOptions Delay(float delay) {
			this.delay = delay;
			return this;
		}
		
		public GrogOptions DelayEnd(float delayEnd) {
			this.delayEnd = delayEnd;
			return this;
		}
		
		public GrogOptions CallbackDelay(Grog.GrogCallback callback) {
			this.callbackDelay += callback;
			return this;
		}
		
		public GrogOptions CallbackEnd(Grog.GrogCallback callback) {
			this.callbackEnd += callback;
			return this;
		}
		
		public GrogOptions CallbackStart(Grog.GrogCallback callback) {
			this.callbackStart += callback;
			return this;
		}
		
		public GrogOptions ExtraInterpolate(Grog.GrogFunction juice) {
			this.extraInterpolate += juice;
			return this;
		}
		
		public GrogOptions Identifier(string identifier) {
			this.identifier = identifier;
			return this;
		}
		
		public GrogOptions Stop() {
			this.stop = true;
			return this;
		}
				
		public GrogOptions Stop(string identifier) {
			this.stop = true;
			this.stopIdentifier = identifier;
			return this;
		}
		
		public GrogOptions Skip() {
			this.skip = true;
			return this;
		}
		
		public GrogOptions Skip(string identifier) {
			this.skip = true;
			this.skipIdentifier = identifier;
			return this;
		}
		
		[System.Obsolete("Use Tween Convenience Functions")]
		public GrogOptions Tween(Grog.GrogTween tween) {
			this.tween = tween;
			return this;
		}

		/// <summary>
		/// Only logs a message and leaves every option unchanged.
		/// </summary>
		public GrogOptions Tween(string animationCurve) {
			Debug.Log("Not Applicable Yet");
			return this;
		}

		
		/// <summary>
		/// FixedTime and RealTime each replace timeFunction, so whichever is called last is used.
		/// </summary>
		public GrogOptions FixedTime() {
			timeFunction = new Grog.GrogTime(Grog.TimeFixedDelta);
			return this;
		}
		
		public GrogOptions RealTime() {
			timeFunction = new Grog.GrogTime(Grog.TimeRealTimeDelta);
			return this;
		}
		
		public GrogOptions ClearTween() {
			this.tween = new Grog.GrogTween(Grog.TweenLinear);
			return this;
		}
		
		public GrogOptions TweenLinear() {
			this.tween += new Grog.GrogTween(Grog.TweenLinear);
			return this;
		}
		
		public GrogOptions TweenSquare() {
			this.tween += new Grog.GrogTween(Grog.TweenSquare);
			return this;
		}
		
		public GrogOptions TweenCubic() {
			this.tween += new Grog.GrogTween(Grog.TweenCubic);
			return this;
		}
		
		public GrogOptions TweenQuad() {
			this.tween += new Grog.GrogTween(Grog.TweenQuad);
			return this;
		}
		
		
		// Basic Smooth Start/End Transition
		public GrogOptions TweenSmoothStep() {
			this.tween += new Grog.GrogTween(Grog.TweenSmoothStep);
			return this;
		}
		
		
		public GrogOptions TweenBackIn() {
			this.tween += new Grog.GrogTween(Grog.TweenBackIn);
			return this;
		}
		
		public GrogOptions TweenBackOut() {
			this.tween += new Grog.GrogTween(Grog.TweenBackOut);
			return this;
		}
		
		public GrogOptions TweenBackInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenBackInOut);
			return this;
		}
		
		public GrogOptions TweenBounceOut() {
			this.tween += new Grog.GrogTween(Grog.TweenBounceOut);
			return this;
		}
		
		public GrogOptions TweenBounceIn() {
			this.tween += new Grog.GrogTween(Grog.TweenBounceIn);
			return this;
		}
		
		public GrogOptions TweenBounceInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenBounceInOut);
			return this;
		}
		
		public GrogOptions TweenCircIn() {
			this.tween += new Grog.GrogTween(Grog.TweenCircIn);
			return this;
		}
		
		public GrogOptions TweenCircOut() {
			this.tween += new Grog.GrogTween(Grog.TweenCircOut);
			return this;
		}
		
		public GrogOptions TweenCircInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenCircInOut);
			return this;
		}
		
		public GrogOptions TweenCubicIn() {
			this.tween += new Grog.GrogTween(Grog.TweenCubicIn);
			return this;
		}
		
		public GrogOptions TweenCubicOut() {
			this.tween += new Grog.GrogTween(Grog.TweenCubicOut);
			return this;
		}
		
		public GrogOptions TweenCubicInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenCubicInOut);
			return this;
		}
		
		public GrogOptions TweenElasticIn() {
			this.tween += new Grog.GrogTween(Grog.TweenElasticIn);
			return this;
		}
		
		public GrogOptions TweenElasticOut() {
			this.tween += new Grog.GrogTween(Grog.TweenElasticOut);
			return this;
		}
		
		public GrogOptions TweenElasticInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenElasticInOut);
			return this;
		}
		
		public GrogOptions TweenExpoIn() {
			this.tween += new Grog.GrogTween(Grog.TweenExpoIn);
			return this;
		}
		
		public GrogOptions TweenExpoOut() {
			this.tween += new Grog.GrogTween(Grog.TweenExpoOut);
			return this;
		}
		
		public GrogOptions TweenExpoInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenExpoInOut);
			return this;
		}
		
		public GrogOptions TweenQuadIn() {
			this.tween += new Grog.GrogTween(Grog.TweenQuadIn);
			return this;
		}
		
		public GrogOptions TweenQuadOut() {
			this.tween += new Grog.GrogTween(Grog.TweenQuadOut);
			return this;
		}
		
		public GrogOptions TweenQuadInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenQuadInOut);
			return this;
		}
		
		public GrogOptions TweenQuartIn() {
			this.tween += new Grog.GrogTween(Grog.TweenQuartIn);
			return this;
		}
		
		public GrogOptions TweenQuartOut() {
			this.tween += new Grog.GrogTween(Grog.TweenQuartOut);
			return this;
		}
		
		public GrogOptions TweenQuartInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenQuartInOut);
			return this;
		}
		
		public GrogOptions TweenQuintIn() {
			this.tween += new Grog.GrogTween(Grog.TweenQuintIn);
			return this;
		}
		
		public GrogOptions TweenQuintOut() {
			this.tween += new Grog.GrogTween(Grog.TweenQuintOut);
			return this;
		}
		
		public GrogOptions TweenQuintInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenQuintInOut);
			return this;
		}
		
		public GrogOptions TweenSineIn() {
			this.tween += new Grog.GrogTween(Grog.TweenSineIn);
			return this;
		}
		
		public GrogOptions TweenSineOut() {
			this.tween += new Grog.GrogTween(Grog.TweenSineOut);
			return this;
		}
		
		public GrogOptions TweenSineInOut() {
			this.tween += new Grog.GrogTween(Grog.TweenSineInOut);
			return this;
		}
		
		/// <summary>
		/// Reads the curve field at call time, so every TweenCurve entry in the list uses the most
		/// recently assigned curve.
		/// </summary>
		float TweenCurve(ref float alphaValue) {
			return curve.Evaluate (alphaValue);
		}

		/// <summary>
		/// Calling this twice adds two TweenCurve entries, and both evaluate the second curve.
		/// </summary>
		public GrogOptions TweenAnimationCurve(AnimationCurve curve){
			this.tween += new Grog.GrogTween(TweenCurve);
			this.curve = curve;
			return this;
		}

		public GrogOptions UseSpace(Space space) {
			this.space = space;
			return this;
		}

		/// <summary>
		/// UseLocalSpace and UseWorldSpace are shorthands for UseSpace(Space.Self) and
		/// UseSpace(Space.World).
		/// </summary>
		public GrogOptions UseLocalSpace() {
			space = Space.Self;
			return this;
		}
		
		public GrogOptions UseWorldSpace() {
			space = Space.World;
			return this;
		}
		
		/// <summary>
		/// The Wait* methods each replace wait, so only the last call counts.
		/// </summary>
		public GrogOptions WaitDelta() {
			this.wait = new Grog.GrogWait(Grog.WaitDelta);
			return this;
		}
		
		public GrogOptions WaitLateDelta() {
			this.wait = new Grog.GrogWait(Grog.WaitLateDelta);
			return this;
		}
		
		public GrogOptions WaitFixedDelta() {
			this.wait = new Grog.GrogWait(Grog.WaitFixedDelta);
			return this;
		}
		
	}
}
