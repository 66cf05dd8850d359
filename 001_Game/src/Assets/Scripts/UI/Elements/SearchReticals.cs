/*
 * Pulses four corner reticle transforms diagonally around the rest positions captured in Awake,
 * driven by a looping curve each frame. The bottom-left corner moves up and right, bottom-right
 * moves up and left, top-left moves down and right, and top-right moves down and left.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Elements 
{
    public class SearchReticals : MonoBehaviour
    {
        [SerializeField]
        private Transform m_BottomLeft;
        [SerializeField]
        private Transform m_BottomRight;
        [SerializeField]
        private Transform m_TopLeft;
        [SerializeField]
        private Transform m_TopRight;
        [SerializeField]
        private float m_PulseAmount = 20.0f;
        [SerializeField]
        private float m_PulseDuration = 1.0f;
        [SerializeField]
        private AnimationCurve m_PulseCurve;

        private Vector3 _bottomLeftSourcePosition;
        private Vector3 _bottomRightSourcePosition;
        private Vector3 _topLeftSourcePosition;
        private Vector3 _topRightSourcePosition;
        private Vector3 _pulseVector;

        /// <summary>
        /// Rest positions must be captured before Update first runs, because every frame's offset
        /// is added to them rather than to the current position.
        /// </summary>
        private void Awake()
        {
            _bottomLeftSourcePosition = m_BottomLeft.localPosition;
            _bottomRightSourcePosition = m_BottomRight.localPosition;
            _topLeftSourcePosition = m_TopLeft.localPosition;
            _topRightSourcePosition = m_TopRight.localPosition;
        }

        private void Update()
        {
            // PingPong of time over duration rises from 0 to 1 in m_PulseDuration seconds and
            // falls back, so one full pulse takes twice the duration.
            float weight = Mathf.PingPong(Time.time / m_PulseDuration, 1.0f);

            // With a curve value of 0.5 and the default amount of 20, this corner sits 10 units
            // right and 10 units up from rest.
            m_BottomLeft.localPosition = _bottomLeftSourcePosition + new Vector3(m_PulseAmount, m_PulseAmount, 0) * m_PulseCurve.Evaluate(weight);
            m_BottomRight.localPosition = _bottomRightSourcePosition + new Vector3(-m_PulseAmount, m_PulseAmount, 0) * m_PulseCurve.Evaluate(weight);
            m_TopLeft.localPosition = _topLeftSourcePosition + new Vector3(m_PulseAmount, -m_PulseAmount, 0) * m_PulseCurve.Evaluate(weight);
            m_TopRight.localPosition = _topRightSourcePosition + new Vector3(-m_PulseAmount, -m_PulseAmount, 0) * m_PulseCurve.Evaluate(weight);
            // Each corner gets NGUI's pixel-perfect adjustment after being moved.
            NGUITools.MakePixelPerfect(m_BottomLeft);
            NGUITools.MakePixelPerfect(m_BottomRight);
            NGUITools.MakePixelPerfect(m_TopLeft);
            NGUITools.MakePixelPerfect(m_TopRight);
        }
    }
}
