/*
 * Holds the spin record for a redeem screen and writes its congratulations text. Both are reached
 * through static properties that resolve the scene instance lazily.
 */
using Game.Data;

using UnityEngine;

namespace Game.UI.Elements 
{
    public class SureRedeem : MonoBehaviour 
    {
        [SerializeField]
        private UILabel m_CongratulationsLabel;

        private SpinRecord _spinRecord;

        private void Awake()
        {
            _Instance = this;
        }

        #region Public Interface

        private static SureRedeem _Instance;
        public static SureRedeem Instance
        {
            get
            {
                // Falls back to a scene search when Awake has not yet registered an instance.
                if(_Instance == null) { _Instance = FindObjectOfType(typeof(SureRedeem)) as SureRedeem; }

                return _Instance;
            }
        }

        public static SpinRecord SpinRecord
        {
            get
            {
                return Instance._spinRecord;
            }
            // The value must be non-null with PrizeInfo set, because the label text is built from
            // its prize description.
            set
            {
                Instance._spinRecord = value;
                Instance.m_CongratulationsLabel.text = string.Format("This voucher entitles the bearer to a '{0}' at Seaview Grand Hotel!", value.PrizeInfo.description);
            }
        }

        #endregion
    }
}
