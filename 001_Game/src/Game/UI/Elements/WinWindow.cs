/*
 * Holds the won prize for a win window and sets its congratulations label to the social win text
 * built from that prize. Both are reached through static properties that find the scene instance
 * lazily.
 */
using Game.Data;

using UnityEngine;

namespace Game.UI.Elements 
{
    public class WinWindow : MonoBehaviour
    {
        [SerializeField]
        private UILabel m_CongratulationsLabel;

        private PrizeInfoRecord _prizeInfoRecord;

        private void Awake()
        {
            _Instance = this;
        }

        #region Public Interface

        private static WinWindow _Instance;

        public static WinWindow Instance
        {
            get
            {
                // Falls back to a scene search when Awake has not yet registered an instance.
                if(_Instance == null) { _Instance = FindObjectOfType(typeof(WinWindow)) as WinWindow; }

                return _Instance;
            }
        }

        public static PrizeInfoRecord PrizeInfoRecord
        {
            get
            {
                return Instance._prizeInfoRecord;
            }
            set
            {
                Instance._prizeInfoRecord = value;
                // Reads the record back through the property, which returns the value just stored.
                Instance.m_CongratulationsLabel.text = SocialController.ProcessedFacebookWinText(PrizeInfoRecord);
            }
        }

        #endregion
    }
}
