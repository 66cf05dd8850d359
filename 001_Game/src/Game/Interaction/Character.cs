/*
 * Drives an animated character that adds itself to a static Angel or Devil list in Awake, so the
 * static Global methods can pass talk, emotion and target changes to every registered instance of
 * one type. An emotion change runs as a coroutine that records the request, times a spin over
 * SpinDuration while Update turns and dips the transform from the shared progress value, and
 * starts a delayed crossfade to the new clip. Requests that arrive mid-spin only update
 * NextEmotion, and the running loop picks them up when its pass ends. Target changes use the same
 * queued pattern but only advance a progress value and CurrentTarget. Talking plays on animation
 * layer 1 in Blend mode over the layer-0 emotion clips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Ar;
using PelviVio.Shared;
using UnityEngine;

namespace Game.Interaction
{
	[RequireComponent(typeof (Animation))]
	public class Character : RetroBehaviour
	{
		/// <summary>
		/// Per-type registries that Awake adds each instance to; the Global methods iterate the
		/// list that matches a CharacterType.
		/// </summary>
		private static readonly List<Character> _Devils;
		private static readonly List<Character> _Angels;

		[SerializeField] private CharacterType m_CharacterType;
		[SerializeField] private CharacterSpinProperties m_SpinProperties;

		[SerializeField] private CharacterAnimationNames m_AnimationNames;
		/// <summary>
		/// Scales the SpinPositionY curve into a height offset, e.g. a curve value of 0.5 lifts the
		/// character by 0.1 with the default 0.2.
		/// </summary>
		[SerializeField] private float m_SpinDipAmount = 0.2f;

		private Eyeball _eyes;
		private Vector3 _targetPosition;
		private Animation _animation;
		/// <summary>
		/// Fraction from 0 to 1 of the current spin, written each frame by SetEmotionCoroutine and
		/// read by Update; a snap sets it to 1.
		/// </summary>
		private float _emotionTransitionProgress;
		private float _targetTransitionProgress;
		private bool _snapEmotion;
		private bool _snapTarget;
		/// <summary>
		/// Copied from _spinDirection at the start of each spin pass, so a direction given by a
		/// later SetEmotion only applies to the next pass.
		/// </summary>
		private SpinDirection _currentSpinDirection;
		private SpinDirection _spinDirection;
		/// <summary>
		/// Starting world yaw minus 180, added back to every spin angle in Update.
		/// </summary>
		private float _angleOffset;

		public CharacterType CharacterType {get {return m_CharacterType;}}

		public CharacterAnimationNames AnimationNames {get {return m_AnimationNames;}}

		public CharacterSpinProperties SpinProperties {get {return m_SpinProperties;}}


		public CharacterEmotion CurrentEmotion { get; private set; }

		public CharacterEmotion NextEmotion { get; private set; }

		public CharacterTarget NextTarget { get; private set; }

		public CharacterTarget CurrentTarget { get; private set; }

		public bool IsSwitchingTarget { get; private set; }

		public bool IsSwitchingEmotion { get; private set; }

		public bool IsTransitioningIn { get; private set; }

		public bool IsTalking { get; private set; }


		static Character()
		{
			_Devils = new List<Character>();
			_Angels = new List<Character>();
		}

		private void Awake()
		{
			// The list is picked by m_CharacterType, whatever the GameObject is named.
			if (m_CharacterType == CharacterType.Angel)
			{
				_Angels.Add(this);
			}
			else
			{
				_Devils.Add(this);
			}

			// Base for the spin dip; while IsSwitchingEmotion is true, Update overwrites
			// localPosition from this value every frame.
			_targetPosition = this.transform.localPosition;

			_animation = GetComponent<Animation>();
			_angleOffset = transform.rotation.eulerAngles.y - 180f;

			_eyes = GetComponent<Eyeball>();

			// Layer 1 with Blend lets talking play over the layer-0 emotion clips instead of
			// replacing them; Awake needs the Talking clip assigned and present in the Animation
			// component.
			_animation[AnimationNames.Talking.name].layer = 1;
			_animation[AnimationNames.Talking.name].blendMode = AnimationBlendMode.Blend;

			// Emotion clips go on layer 0, and emotions with no assigned clip are skipped;
			// unmapped enum values fall back to the Contemplative clip.
			foreach (object emotion in Enum.GetValues(typeof (CharacterEmotion)))
			{
				var clip = AnimationNames.GetAnimationName((CharacterEmotion) emotion);
				if (clip == null)
				{
					continue;
				}

				_animation[clip.name].layer = 0;
			}
		}

		private void Start()
		{
			_eyes.lookTarget = ArController.ArCamera.transform;
		}

		private void Update()
		{
			if (IsTransitioningIn)
			{
				return;
			}

			if (IsSwitchingEmotion)
			{
				var pos = _targetPosition;
				pos.y += SpinProperties.SpinPositionY.Evaluate(_emotionTransitionProgress)*m_SpinDipAmount;

				// Worked example: starting yaw 200 gives an offset of 20; at a curve value of 0
				// the angle is (0 - 0.5) * 360 + 20 = -160, the same heading as 200.
				var rot = new Vector3(0, ((int) _currentSpinDirection)*SpinProperties.SpinRotationY.Evaluate(_emotionTransitionProgress) - 0.5f, 0)*360 + new Vector3(0, _angleOffset, 0);

				transform.localPosition = pos;
				transform.localRotation = Quaternion.Euler(rot);
			}
		}


		// Coroutines
		public void SetEmotion(CharacterEmotion emotion, SpinDirection spinDirection, bool snap)
		{
			// Snapping stops any running spin and plays the clip at once, with no spin, and the
			// emotion is current at once. StopCoroutine by name only stops coroutines that were
			// started by name.
			if (snap)
			{
				StopCoroutine("SetEmotionCoroutine");
				StopCoroutine("TransitionEmotionAnimation");
				_animation.Play(AnimationNames.GetAnimationName(emotion).name);
				_emotionTransitionProgress = 1f;
				CurrentEmotion = NextEmotion = emotion;
				// Clearing the flag is required because the stopped coroutine never reaches its
				// own reset, and SetEmotionCoroutine would otherwise exit at once on every later
				// request.
				IsSwitchingEmotion = false;
			}
			else
			{
				// Kept in a field because starting a coroutine by name passes just one argument.
				_spinDirection = spinDirection;
				StartCoroutine("SetEmotionCoroutine", emotion);
			}
		}

		public void SetTarget(CharacterTarget target, bool snap)
		{
			if (snap)
			{
				StopCoroutine("SetTargetCoroutine");
				CurrentTarget = NextTarget = target;
				// Reset here for the same reason as in the snap branch of SetEmotion.
				IsSwitchingTarget = false;
			}
			else
			{
				StartCoroutine("SetTargetCoroutine", target);
			}
		}

		public void BeginTalk()
		{
			// The guard keeps IsTalking and the clip unchanged on repeated calls, so the Global
			// versions can be called more than once.
			if (IsTalking)
			{
				return;
			}

			IsTalking = true;
			_animation.Play(AnimationNames.Talking.name);
		}

		public void EndTalk()
		{
			if (!IsTalking)
			{
				return;
			}

			IsTalking = false;
			_animation.Stop(AnimationNames.Talking.name);
		}


		public static void BeginTalkGlobal(CharacterType type)
		{
			// Any type other than Angel selects the Devil list, matching how Awake registers
			// instances.
			var list = type == CharacterType.Angel ? _Angels : _Devils;
			foreach (var character in list)
			{
				character.BeginTalk();
			}
		}

		public static void EndTalkGlobal(CharacterType type)
		{
			var list = type == CharacterType.Angel ? _Angels : _Devils;
			foreach (var character in list)
			{
				character.EndTalk();
			}
		}

		public static void SetEmotionGlobal(CharacterType type, CharacterEmotion emotion, SpinDirection spinDirection, bool snap)
		{
			var list = type == CharacterType.Angel ? _Angels : _Devils;
			foreach (var character in list)
			{
				character.SetEmotion(emotion, spinDirection, snap);
			}
		}

		public static void SetLookTargetGlobal(CharacterType type, CharacterTarget target, bool snap)
		{
			var list = type == CharacterType.Angel ? _Angels : _Devils;
			foreach (var character in list)
			{
				character.SetTarget(target, snap);
			}
		}


		/// <summary>
		/// Each call stores its emotion in NextEmotion first; if a spin is running it exits, and
		/// the running loop sees the newest request when its pass ends, so quick requests collapse
		/// to the latest one. A request equal to CurrentEmotion runs no pass and no spin.
		/// </summary>
		private IEnumerator SetEmotionCoroutine(CharacterEmotion emotion)
		{
			NextEmotion = emotion;
			if (IsSwitchingEmotion)
			{
				yield break;
			}

			IsSwitchingEmotion = true;
			// Example: a change to Contrary, then Beckoning during that spin: pass one sets
			// CurrentEmotion to Contrary, Beckoning still differs, so a second full pass runs.
			while (NextEmotion != CurrentEmotion)
			{
				var targetEmotion = NextEmotion;

				_currentSpinDirection = _spinDirection;

				// The crossfade runs alongside the timing loop below, and a new one starts for
				// each pass.
				StartCoroutine("TransitionEmotionAnimation", targetEmotion);
				float transitionStart = Time.time;
				while (Time.time - transitionStart < SpinProperties.SpinDuration)
				{
					// Min caps the fraction at 1; a SpinDuration of 0 skips this loop and leaves
					// the previous progress.
					_emotionTransitionProgress = Mathf.Min(SpinProperties.SpinDuration, Time.time - transitionStart) / SpinProperties.SpinDuration;
					yield return null;
				}

				// Commits the emotion captured at the start of this pass, not NextEmotion, so a
				// request made mid-spin stays pending for the next pass.
				CurrentEmotion = targetEmotion;
			}
			IsSwitchingEmotion = false;
		}

		/// <summary>
		/// Same queued pattern as SetEmotionCoroutine, without animation or transform changes.
		/// </summary>
		private IEnumerator SetTargetCoroutine(CharacterTarget target)
		{
			NextTarget = target;
			if (IsSwitchingTarget)
			{
				yield break;
			}

			IsSwitchingTarget = true;
			while (NextTarget != CurrentTarget)
			{
				var finalTarget = NextTarget;

				float transitionStart = Time.time;
				while (Time.time - transitionStart < SpinProperties.SpinDuration)
				{
					_targetTransitionProgress = Mathf.Min(SpinProperties.SpinDuration, Time.time - transitionStart) / SpinProperties.SpinDuration;
					yield return null;
				}

				CurrentTarget = finalTarget;
			}
			IsSwitchingTarget = false;
		}

		/// <summary>
		/// Waits AnimationFadeStartDelay, then fades so that it ends AnimationFadeEndAdvance before
		/// the spin ends: duration 1, delay 0.2 and advance 0.1 give a 0.7 s fade from 0.2 to 0.9.
		/// </summary>
		private IEnumerator TransitionEmotionAnimation(CharacterEmotion emotion)
		{
			float animStart = Time.time;
			while (Time.time - animStart < SpinProperties.AnimationFadeStartDelay)
			{
				yield return null;
			}
			
			_animation.CrossFade(AnimationNames.GetAnimationName(emotion).name, SpinProperties.SpinDuration - (SpinProperties.AnimationFadeStartDelay + SpinProperties.AnimationFadeEndAdvance));
		}
	}

	[Serializable]
	public class CharacterAnimationNames
	{
		[SerializeField] private AnimationClip m_Happy;
		[SerializeField] private AnimationClip m_Contemplative;
		[SerializeField] private AnimationClip m_Beckoning;
		[SerializeField] private AnimationClip m_Contrary;
		[SerializeField] private AnimationClip m_Dissapointed;
		[SerializeField] private AnimationClip m_Talking;

		public AnimationClip Talking {get {return m_Talking;}}
		public AnimationClip Dissapointed {get {return m_Dissapointed;}}
		public AnimationClip Contrary {get {return m_Contrary;}}
		public AnimationClip Beckoning {get {return m_Beckoning;}}
		public AnimationClip Contemplative {get {return m_Contemplative;}}
		public AnimationClip Happy {get {return m_Happy;}}


		/// <summary>
		/// Any emotion without its own case, including Contemplative, gets the Contemplative clip;
		/// no emotion maps to Talking.
		/// </summary>
		public AnimationClip GetAnimationName(CharacterEmotion emotion)
		{
			switch (emotion)
			{
				case CharacterEmotion.Dissapointed:
					return Dissapointed;
				case CharacterEmotion.Happy:
					return Happy;
				case CharacterEmotion.Beckoning:
					return Beckoning;
				case CharacterEmotion.Contrary:
					return Contrary;
				default:
					return Contemplative;
			}
		}
	}

	/// <summary>
	/// Inspector-tuned spin settings; both curves are sampled at progress 0 to 1, and the three
	/// floats are seconds compared against Time.time.
	/// </summary>
	[Serializable]
	public class CharacterSpinProperties
	{
		[SerializeField] private AnimationCurve m_SpinPositionY;
		[SerializeField] private AnimationCurve m_SpinRotationY;

		[SerializeField] private float m_SpinDuration;

		[SerializeField] private float m_AnimationFadeStartDelay;
		[SerializeField] private float m_AnimationFadeEndAdvance;

		public float AnimationFadeEndAdvance {get {return m_AnimationFadeEndAdvance;}}

		public float AnimationFadeStartDelay {get {return m_AnimationFadeStartDelay;}}

		public float SpinDuration {get {return m_SpinDuration;}}

		public AnimationCurve SpinRotationY {get {return m_SpinRotationY;}}
		public AnimationCurve SpinPositionY {get {return m_SpinPositionY;}}
	}
}
