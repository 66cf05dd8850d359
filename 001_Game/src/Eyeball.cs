/*
 * Drives a set of eyes from one component. Each EyeReference wraps a transform and one material
 * slot on a renderer. Eyeball pushes shared settings (look target, colours, size, pupil size) into
 * every eye. In LateUpdate it picks a new random twitch offset whenever its timer runs out, then
 * calls each eye's Update. That Update aims the transform at the target or eases it back to rest,
 * adds twitch and Perlin drift, clamps each axis to range, and hands the transform's
 * world-to-local matrix to the material. Init writes the serialized values into the materials on
 * Start and again on every focus change.
 */
using System;
using System.Linq;
using UnityEngine;
using Periscope;

public class Eyeball : MonoBehaviour {


	/// <summary>
	/// Serialized backing for lookTarget; assigning through the property instead also copies the
	/// target into every eye.
	/// </summary>
	[SerializeField] Transform _lookTarget = null;
	
	public EyeReference[] eyes;

	public Color colour1;
	public Color colour2;
	/// <summary>
	/// Largest random twitch offset in degrees, drawn separately for x and y; at zero,
	/// EyeReference.Update adds no twitch.
	/// </summary>
	public float twitchEffect = 0.0f;
	/// <summary>
	/// Sets the gap between twitches to a random value between half this and all of it; with 2 the
	/// next twitch comes 1 to 2 seconds later.
	/// </summary>
	public float twitchRate = 2.0f;
	/// <summary>
	/// Drift amplitude in degrees per axis; driftSpeed scales Time.time where the noise is sampled,
	/// so larger values wander faster.
	/// </summary>
	public float driftEffect = 0.0f;
	public float driftSpeed = 2.0f;
	
	/// <summary>
	/// Current twitch offset as Euler angles, written by the interpolation callback in UpdateEyes
	/// and read by every eye.
	/// </summary>
	public Vector3 twitchAngle;
	/// <summary>
	/// Holds the time the next twitch may start, not the time of the last one.
	/// </summary>
	float lastTwitchTime;
	/// <summary>
	/// Random row of Perlin noise, so separate Eyeball instances drift differently.
	/// </summary>
	float driftPhase;


	public Transform lookTarget {
		get {
			return _lookTarget;
		}
		set {
			_lookTarget = value;
			for (int i = 0; i < eyes.Length; i++) {
				eyes[i].lookTarget = _lookTarget;
			}
		}
	}
	
	
	void Start() {
		InitEyes();
	}
	
	
	void InitEyes() {
		for (int i = 0; i < eyes.Length; i++) {
			eyes[i].Init();
		}
	}
	
	
	void OnEnable() {
		// Goes through the setter so the eyes receive the serialized target whenever the component
		// is enabled.
		lookTarget = _lookTarget;
		driftPhase = UnityEngine.Random.value * 10000.0f;
	}
	
	
	void OnDrawGizmos() {
		if (eyes != null) {
			for (int i = 0; i < eyes.Length; i++) {
				// worldToLocal inverted is localToWorld, so each ray shows the eye's forward axis
				// in the scene.
				Gizmos.matrix = eyes[i].matrix.inverse;
				Gizmos.DrawRay(Vector3.zero, Vector3.forward);
			}
		}
	}
	
	
	void OnApplicationFocus(bool focusState) {
		InitEyes();
	}
	
	
	public float eyeSize {
		get {
			float size = 0.0f;
			for (int i = 0; i < eyes.Length; i++) {
				size += eyes[i].size;
			}
			
			// With an empty eyes array this is 0f/0f, which gives NaN; pupilSize below works the
			// same way.
			return size / eyes.Length;
		}
		set {
			for (int i = 0; i < eyes.Length; i++) {
				eyes[i].size = value;
			}
		}
	}
	
	
	public float pupilSize {
		get {
			float size = 0.0f;
			for (int i = 0; i < eyes.Length; i++) {
				size += eyes[i].pupilSize;
			}
			
			return size / eyes.Length;
		}
		set {
			for (int i = 0; i < eyes.Length; i++) {
				eyes[i].pupilSize = value;
			}
		}
	}
	
	
	public void UpdateEyeBalls() {
		// Only runs outside play mode, to preview inspector values on the eyes.
		if (Application.isPlaying) return;
		
		for (int i = 0; i < eyes.Length; i++) {
			eyes[i].lookTarget = lookTarget;
			eyes[i].colour1 = colour1;
			eyes[i].colour2 = colour2;
			eyes[i].Update(this);
		}
	}
	
	
	public void UpdateEyes() {
		// Once the scheduled time passes, the old offset is kept and a new one is drawn.
		// Grog.Interpolate is then given a callback that sets twitchAngle to the Quaternion.Lerp
		// of the old and new rotations at t. Going through eulerAngles stores negative angles as
		// 0..360, so -3 becomes 357. The fold in EyeReference.Update brings it back.
		if (lastTwitchTime < Time.time) {
			Quaternion lastTwitchAngle = Quaternion.Euler(twitchAngle);
			Vector3 angle = Vector3.zero;
			angle.x = UnityEngine.Random.Range(-twitchEffect, twitchEffect);
			angle.y = UnityEngine.Random.Range(-twitchEffect, twitchEffect);
			Quaternion newTwitchAngle = Quaternion.Euler(angle);
			Grog.Interpolate(gameObject, delegate(float t) {
				twitchAngle = Quaternion.Lerp(lastTwitchAngle, newTwitchAngle, t).eulerAngles;
			}, 0.1f, Grog.Options.Delay(0.1f).TweenCircInOut());
			lastTwitchTime = Time.time + UnityEngine.Random.Range(twitchRate * 0.5f, twitchRate);
		}
		
		for (int i = 0; i < eyes.Length; i++) {
			eyes[i].Update(this);
		}
	}
	
	
	/// <summary>
	/// Aiming in LateUpdate runs after the frame's Update calls, so the eyes follow where the
	/// target has moved this frame.
	/// </summary>
	void LateUpdate() {
		UpdateEyes();
	}
	
	
	/// <summary>
	/// The parameter shadows the field, so this.twitchEffect is needed to reach the field.
	/// </summary>
	void Twitch(float twitchEffect) {
		this.twitchEffect = twitchEffect;
	}
	
	
	/// <summary>
	/// Serializable so an array of eyes can be edited in the inspector.
	/// </summary>
	[Serializable]
	public class EyeReference {
		
		public string name = string.Empty;
		public Transform transform;
		[SerializeField] Transform _lookTarget;
		public Transform lookTarget {
			get {
				return _lookTarget;
			}
			set {
				_lookTarget = value;
			}
		}
		
		public Renderer renderer;
		/// <summary>
		/// Which entry of renderer.materials this eye drives.
		/// </summary>
		public int index = 0;
		
		/// <summary>
		/// Largest absolute local angle per axis in degrees, applied after angles are folded into
		/// -180..180; a zero component locks that axis.
		/// </summary>
		public Vector3 range;
		
		Material _material;
		public Material material {
			get {
				if (_material == null) {
					// Fetched once and cached, so later setters write to the same material
					// instance.
					_material = renderer.materials[index];
				}
				return _material;
			}
		}
		
		[SerializeField] float _size = 1.0f;
		public float size {
			get {
				return _size;
			}
			set {
				// Negative sizes floor at 0, so -0.5 is stored as 0; pupilSize below clamps to
				// 0..1, so 1.4 becomes 1.
				_size = Mathf.Max(0.0f, value);
				material.SetFloat("EyeSize", _size);
			}
		}
		
		[SerializeField] float _pupilSize = 1.0f;
		public float pupilSize {
			get {
				return _pupilSize;
			}
			set {
				_pupilSize = Mathf.Clamp01(value);
				material.SetFloat("PupilSize", _pupilSize);
			}
		}
		
		[SerializeField] Color _colour1;
		public Color colour1 {
			get {
				return _colour1;
			}
			set {
				_colour1 = value;
				material.SetColor("_EyeColor1", _colour1);
			}
		}

		[SerializeField] Color _colour2;
		public Color colour2 {
			get {
				return _colour2;
			}
			set {
				_colour2 = value;
				material.SetColor("_EyeColor2", _colour2);
			}
		}
		
		public Matrix4x4 matrix {
			get {
				if (transform != null) {
					return transform.worldToLocalMatrix;
				} else {
					return Matrix4x4.identity;
				}
			}
		}
		
		/// <summary>
		/// Reassigns each serialized value through its setter, because only the setters write to
		/// the material.
		/// </summary>
		public void Init() {
			size = _size;
			pupilSize = _pupilSize;
			
			// Workaround to some weird bug where colour's only apply sometimes?
			colour1 = _colour1;
			colour2 = _colour2;
		}
		
		public void Update(Eyeball eyeball) {
		
			// Unity's bool conversion is false for a null or destroyed target, so that case takes
			// the resting branch.
			if (lookTarget) {
				transform.LookAt(lookTarget.position);
				
				// Apply Twitching

				if (eyeball.twitchEffect > 0.0f) {
					Vector3 angles = transform.localEulerAngles;
					angles += eyeball.twitchAngle;
					transform.localEulerAngles = angles;
				}
				
			} else {
				
				// Each call moves 80% of the remaining way toward the rest rotation, so the eye
				// settles within a few frames.
				transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.identity, 0.8f);
				
					if (eyeball.twitchEffect > 0.0f) {
					Vector3 angles = transform.localEulerAngles;
					angles += eyeball.twitchAngle;
					transform.localEulerAngles = angles;
				}
				
			}
			
			// Apply drift to increase organicity
		
			if (eyeball.driftEffect > 0.0f) {
				Vector3 driftAngles = transform.localEulerAngles;
				
				// PerlinNoise gives roughly 0..1, so each term is about -1..1 times driftEffect
				// degrees, centred on zero.
				driftAngles.x += (Mathf.PerlinNoise(Time.time * eyeball.driftSpeed, eyeball.driftPhase) * 2.0f - 1.0f)  * eyeball.driftEffect;
				driftAngles.y += (Mathf.PerlinNoise(eyeball.driftPhase, Time.time * eyeball.driftSpeed) * 2.0f - 1.0f) * eyeball.driftEffect;
				
				transform.localEulerAngles = driftAngles;
			}
			
			// Clamp Rotation
			
			Vector3 angle = transform.localEulerAngles;
			// localEulerAngles reports 0..360. Folding makes the clamp symmetric: x = 350 becomes
			// -10, and with range.x = 30 it stays -10. x = 300 becomes -60 and clamps to -30.
			if (angle.x > 180.0f) {
				angle.x -= 360.0f;
			}
			if (angle.y > 180.0f) {
				angle.y -= 360.0f;
			}
			if (angle.z > 180.0f) {
				angle.z -= 360.0f;
			}
			
			angle.x = Mathf.Clamp(angle.x, -range.x, range.x);
			angle.y = Mathf.Clamp(angle.y, -range.y, range.y);
			angle.z = Mathf.Clamp(angle.z, -range.z, range.z);
			
			transform.localEulerAngles = angle;
			
			
			// Pass eye matrix to shader
			material.SetMatrix("EyeMatrix", matrix);
		}
	}
}
