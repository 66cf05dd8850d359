/*
 * Runs a prize wheel: Awake lays out lights and labels in rings, and SetSpinRecord writes prize
 * names onto the labels. A press starts Drag, which turns the wheel with the finger; a release
 * hands over to Idle, which lets it coast to rest. A drag past m_SpinSensitivity degrees starts
 * the spin coroutine. That coroutine requests a result from DataController, keeps the wheel
 * turning until the answer arrives, then brakes so the winning label stops at the arrow and raises
 * SpinComplete. _lastRotation is the shared angular speed in degrees per second that all three
 * coroutines read and write.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Game.Data;

using PelviVio.Linq;

using UnityEngine;

namespace Game.UI.Elements 
{
    public class Wheel : MonoBehaviour
    {
        /// <summary>
        /// SpinBegun fires when the spin coroutine starts; SpinComplete receives the won prize, or
        /// null when the request returned no record.
        /// </summary>
        public static event Action SpinBegun;
        public static event SpinCompleteHandler SpinComplete;

        [SerializeField]
        private CircleMesh m_CircleMesh;
        [SerializeField]
        private AnimationCurve m_CircleGlowCurve;
        [SerializeField]
        private float m_CircleGlowDuration = 1.0f;
        [SerializeField]
        private Camera m_UICamera;
        [SerializeField]
        private GameObject m_RotatePoint;
        [SerializeField]
        private GameObject m_LightPrefab;
        [SerializeField]
        private GameObject m_LabelContainer;
        [SerializeField]
        private GameObject m_LabelPrefab;

        [SerializeField]
        private int m_LightCount = 48;
        [SerializeField]
        private int m_LabelCount = 24;

        [SerializeField]
        private float m_LightDistance = 1.0f;
        [SerializeField]
        private float m_LightSize = 0.0004f;

        [SerializeField]
        private Vector2 m_LabelOffset = Vector2.zero;

        /// <summary>
        /// Divides angles and speeds into times: 45 degrees of drag gives 2 seconds of coasting,
        /// and a spin speed of 10 gives about 0.44 seconds of braking.
        /// </summary>
        [SerializeField]
        private float m_AngleDeceleration = 22.5f;
        [SerializeField]
        private float m_SpinSensitivity = 35.0f;
        [SerializeField]
        private float m_SpinSpeed = 10.0f;
        /// <summary>
        /// Offset added to a label's angle to get the wheel rotation that brings that label to the
        /// arrow.
        /// </summary>
        [SerializeField]
        private float m_ArrowPoint = 308.5f;
        [SerializeField]
        private AnimationCurve m_DecelerationInterpolation;

        /// <summary>
        /// Set only in Awake, with no scene search, so static calls before Awake find null.
        /// </summary>
        private static Wheel _Instance;
        public static Wheel Instance
        {
            get
            {
                return _Instance;
            }
        }

        private SpinRecord _currentSpinRecord;

        public static SpinRecord SpinRecord
        {
            get
            {
                return Instance._currentSpinRecord;
            }
        }

        private List<GameObject> _lights;
        private List<UILabel> _labels;

        private float _lastRotation;
        private float _slowTime;

        private bool _isDoingSpin;

        private float _currentRingGlowTime;
        private float _glowAlpha;

        #region Public Interface

        /// <summary>
        /// Must run after Awake, since the labels list is created there.
        /// </summary>
        public static void SetSpinRecord(SpinRecord sr)
        {
            Instance.SetSpinRecordInstance(sr);
        }

        private void SetSpinRecordInstance(SpinRecord sr)
        {
            _currentSpinRecord = sr;

            PrizeInfoRecord[] random = sr.Prizes.Randomize().ToArray();

            // Labels beyond the prize count keep their previous text, and prizes beyond the label
            // count are not shown.
            for(int i = 0; i < _labels.Count && i < random.Length; i++)
            {
                _labels[i].text = random[i].name;
            }
        }

        #endregion

        private void Awake()
        {
            _Instance = this;

            _lights = new List<GameObject>();
            _labels = new List<UILabel>();

            _glowAlpha = m_CircleMesh.innerColor.a;

            //Lights
            float rotationIncrement = 360.0f / m_LightCount;
            // Lights start half a step in, so with 48 lights at 7.5-degree steps the first sits at
            // 3.75 degrees.
            float currentRotation = rotationIncrement * 0.5f;

            for(int i = 0; i < m_LightCount; i++)
            {
                GameObject light = Instantiate(m_LightPrefab, Vector3.zero, Quaternion.identity) as GameObject;

                light.transform.parent = transform;
                light.transform.localScale = new Vector3(m_LightSize, m_LightSize, m_LightSize);
                light.transform.localPosition = Quaternion.Euler(0, 0, currentRotation) * new Vector3(0, m_LightDistance, 0);

                _lights.Add(light);

                currentRotation += rotationIncrement;
            }

            // Labels start at 0 degrees with 360/count steps, 15 degrees for 24 labels; the
            // stop-angle search in the spin coroutine relies on this index-to-angle order.
            rotationIncrement = 360.0f / m_LabelCount;
            currentRotation = 0.0f;

            for(int i = 0; i < m_LabelCount; i++)
            {
                GameObject label = Instantiate(m_LabelPrefab, Vector3.zero, Quaternion.identity) as GameObject;

                label.transform.parent = m_LabelContainer.transform;
                label.transform.localScale = new Vector3(74, 55, 1);
                label.transform.localPosition = Quaternion.Euler(0, 0, currentRotation) * (Vector3)m_LabelOffset;
                // Each label is turned 90 degrees beyond the angle used to place it.
                label.transform.localRotation = Quaternion.Euler(0, 0, currentRotation + 90);

                _labels.Add(label.GetComponent<UILabel>());

                currentRotation += rotationIncrement;
            }
        }

        /// <summary>
        /// Presses are ignored while a spin is running. The coroutines are started by name so that
        /// StopCoroutine with the same name can stop them.
        /// </summary>
        void OnPress(bool isDown)
        {
            if(_isDoingSpin) { return; }

            if(isDown)
            {
                StopCoroutine("Idle");
                StartCoroutine("Drag");
            }
            else
            {
                StopCoroutine("Drag");
                StartCoroutine("Idle");
            }
        }

        void Update()
        {
            Color newColor = m_CircleMesh.innerColor;
            // The ping-pong value divided by the duration goes 0 to 1 to 0. The curve result
            // scales the alpha read in Awake, so the glow never exceeds the authored alpha.
            newColor.a = m_CircleGlowCurve.Evaluate(Mathf.PingPong(_currentRingGlowTime, m_CircleGlowDuration) / m_CircleGlowDuration) * _glowAlpha;
            m_CircleMesh.innerColor = newColor;
            m_CircleMesh.UpdateWheel();

            _currentRingGlowTime += Time.deltaTime;
        }

		/// <summary>
		/// Coasts after release: each frame pulls _lastRotation toward zero by a fraction that
		/// grows with elapsed time and reaches zero once _slowTime seconds have passed. At zero
		/// speed it only yields, and the lerp keeps the speed at zero.
		/// </summary>
		System.Collections.IEnumerator Idle()
		{
			float startTime = Time.time;

			while(true)
			{
				if(_lastRotation == 0 )
				{
					yield return null;
				}

				_lastRotation = Mathf.Lerp(_lastRotation, 0.0f, (Time.time - startTime) / _slowTime);

				transform.Rotate(0, 0, _lastRotation * Time.deltaTime);

				yield return null;
			}
		}

        /// <summary>
        /// Turns the wheel while held. Speed comes from the angle between the direction stored on
        /// m_RotatePoint at press time and the current touch direction, both taken from the wheel
        /// centre in its z plane.
        /// </summary>
        System.Collections.IEnumerator Drag()
        {
            Vector3 touchPosition = m_UICamera.ScreenToWorldPoint(InputUtil.GetPosition());
            touchPosition.z = transform.position.z;

            Vector3 startDirection = touchPosition - transform.position;
            startDirection.Normalize();

            m_RotatePoint.transform.up = startDirection;

            while(true)
            {
                touchPosition = m_UICamera.ScreenToWorldPoint(InputUtil.GetPosition());
                touchPosition.z = transform.position.z;

                Vector3 currentDirection = touchPosition - transform.position;
                currentDirection.Normalize();

                float angle = Vector3.Angle(m_RotatePoint.transform.up, currentDirection);

                _slowTime = angle / m_AngleDeceleration;

                // The z Euler angle comes back in 0 to 360; the wrap below maps, for example, 350
                // to -10, so the sign gives the turn direction.
                _lastRotation = Quaternion.FromToRotation(m_RotatePoint.transform.up, currentDirection).eulerAngles.z;

                if(_lastRotation > 180)
                {
                    _lastRotation -= 360;
                }

                // A drag beyond m_SpinSensitivity hands control to the spin coroutine, so
                // _lastRotation is nonzero there and its sign is defined.
                if(angle > m_SpinSensitivity)
                {
                    DoSpin();
                    break;
                }

                transform.Rotate(0, 0, _lastRotation * Time.deltaTime);

                yield return null;
            }
        }

        #region Spin

        private void DoSpin()
        {
            StartCoroutine(DoSpinCoroutine());
        }

        /// <summary>
        /// The request is sent first, and the wheel keeps moving while it is pending. The callback
        /// may set the result at any point before the wait loop checks it.
        /// </summary>
        private System.Collections.IEnumerator DoSpinCoroutine()
        {
            _isDoingSpin = true;

            if(SpinBegun != null) { SpinBegun(); }

            bool spinRequestComplete = false;

            PrizeInfoRecord prizeInfo = null;

            DataController.DoSpin(_currentSpinRecord, (sr) =>
            {
                spinRequestComplete = true;
                if(sr != null)
                {
                    _currentSpinRecord = sr;
                    prizeInfo = sr.PrizeInfo;
                }
                else
                {
                    prizeInfo = null;
                }
            });

            float startTime = Time.time;
            // For example, a drag speed of 40 gives 40/22.5, about 1.78 seconds, to blend toward
            // the spin speed of 10 in the same direction.
            float lerpDuration = Mathf.Abs(_lastRotation / m_AngleDeceleration);

            float sign = _lastRotation / Mathf.Abs(_lastRotation);
            float spinSpeed = m_SpinSpeed * sign;

            while(Math.Abs(_lastRotation - spinSpeed) > 0.001f)
            {
                _lastRotation = Mathf.Lerp(_lastRotation, spinSpeed, (Time.time - startTime) / lerpDuration);

                transform.Rotate(0, 0, _lastRotation * Time.deltaTime);

                yield return null;
            }

            // Holds the cruise speed until the data request has answered.
            while(!spinRequestComplete)
            {
                transform.Rotate(0, 0, _lastRotation * Time.deltaTime);
                yield return null;
            }

            float stopAngle = 360.0f;

            // With no prize the wheel is left turning at cruise speed and listeners get null.
            if(prizeInfo == null)
            {
                _isDoingSpin = false;

                if(SpinComplete != null) { SpinComplete(prizeInfo); }

                yield break;
            }

            // Picks randomly among labels showing the prize name, ignoring case; with none showing
            // it, the wheel stops at the first label's place.
            var prizeLabels = _labels.Where(l => l.text.ToLower() == prizeInfo.name.ToLower()).ToList();
            UILabel prizeLabel = prizeLabels.Count == 0 ? null : prizeLabels[UnityEngine.Random.Range(0, prizeLabels.Count())];

            // Steps back one label per index before the prize: with 24 labels and the prize at
            // index 3, the angle is 360 - 45 = 315, and 623.5 after the arrow offset.
            float rotationIncrement = 360.0f / _labels.Count;
            for(int i = 0; i < _labels.Count; i++)
            {
                if(_labels[i] == prizeLabel) { break; }

                stopAngle -= rotationIncrement;
            }

            stopAngle += m_ArrowPoint;

            float decelerationDuration = m_SpinSpeed / m_AngleDeceleration;
            // A linear slowdown from speed v over time T covers v*T/2 degrees, so braking starts
            // that far ahead of the stop angle. With the defaults that is 10*0.444/2, about 2.22
            // degrees; 623.5 becomes 621.28, which wraps to 261.28.
            float decelerationPoint = stopAngle - decelerationDuration * sign * 0.5f * m_SpinSpeed;

            while(decelerationPoint >= 360.0f) { decelerationPoint -= 360.0f; }

            while(decelerationPoint < 0.0f) { decelerationPoint += 360.0f; }

            // The 5-degree window is much wider than one frame's turn at cruise speed, about 0.17
            // degree at 10 degrees per second and 60 frames per second, so the wheel cannot skip
            // past it.
            while(transform.eulerAngles.z < decelerationPoint - 2.5f || transform.eulerAngles.z > decelerationPoint + 2.5f)
            {
                transform.Rotate(0, 0, _lastRotation * Time.deltaTime);

                yield return null;
            }

            startTime = Time.time;
            // Speed falls linearly from the cruise value to zero over decelerationDuration.
            while(Time.time - startTime < decelerationDuration)
            {
                transform.Rotate(0, 0, _lastRotation * Time.deltaTime * ( 1 - ((Time.time - startTime) / decelerationDuration)));

                yield return null;
            }

            _isDoingSpin = false;

            if(SpinComplete != null) { SpinComplete(prizeInfo); }
        }

        #endregion
    }
}
