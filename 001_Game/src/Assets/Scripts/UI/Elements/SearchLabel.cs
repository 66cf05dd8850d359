/*
 * Animates a "SEARCHING" label with one, two or three trailing dots, adding a dot every
 * m_PipTickDelay seconds and wrapping back to one dot after three.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Elements 
{
    public class SearchLabel : MonoBehaviour
    {
        [SerializeField]
        private UILabel m_Label;
        [SerializeField]
        private float m_PipTickDelay = 1.0f;

        private int _pipCount;
        private float _lastPipTickTime;

        /// <summary>
        /// Resets the timer and dot count on each enable, so every showing starts at one dot and
        /// waits a full delay before the next.
        /// </summary>
        void OnEnable()
        {
            _lastPipTickTime = Time.time;
            _pipCount = 1;
            this.UpdateLabel();
        }

        private void Update()
        {
            if (Time.time - _lastPipTickTime < m_PipTickDelay) { return; }

            _lastPipTickTime = Time.time;
            _pipCount++;

            // Keeps _pipCount within 1 to 3, so one switch case always matches.
            if (_pipCount > 3) { _pipCount = 1; }

            UpdateLabel();
        }

        private void UpdateLabel()
        {
            var s = "SEARCHING";
            switch (_pipCount)
            {
                case 1:
                    s += ".";
                    break;
                case 2:
                    s += "..";
                    break;
                case 3:
                    s += "...";
                    break;
            }
            m_Label.text = s;
        }
    }
}
