/*
 * On each enable, fills this label with social win text for the prize in the redeem screen's spin
 * record, and leaves the text unchanged when no record is set.
 */
using Game.Data;
using UnityEngine;

namespace Game.UI.Elements 
{
    [RequireComponent(typeof(UILabel))]
    public class TweetWinDataLabel : MonoBehaviour 
    {
        private UILabel _label;

        private void Awake()
        {
            _label = GetComponent<UILabel>();
        }

        void OnEnable()
        {
            if(SureRedeem.SpinRecord != null)
            {
                _label.text = SocialController.ProcessedTwitterWinText(SureRedeem.SpinRecord.PrizeInfo);
            }
        }
    }
}
