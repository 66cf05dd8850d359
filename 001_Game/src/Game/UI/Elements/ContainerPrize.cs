/*
 * Drives one prize tile's images and labels from a SpinRecord and reports clicks through the
 * static Clicked event. Awake turns everything on except the play label. SetSpinRecord then picks
 * one visual state: no record shows the redeemed image with only the play label, Spinnable shows
 * the spin image and label, Redeemable shows the closed image with the prize name, and Redeemed
 * shows the redeemed image with name, date and time. Clicks are reported only while a record is
 * set.
 */
using Game.Data;

namespace Game.UI.Elements
{
	public class ContainerPrize : UnityEngine.MonoBehaviour
	{
	    #region Variables
		
		/// <summary>
		/// Static, so a subscriber hears clicks from every ContainerPrize and receives the clicked
		/// one as the argument.
		/// </summary>
		public static event ContainerPrizeEventHandler Clicked;
		/// <summary>
		/// Set only through SetSpinRecord; null means the tile shows the play state and ignores
		/// clicks.
		/// </summary>
		public SpinRecord SpinRecord { get; private set; }
		
    	[UnityEngine.SerializeField] private UnityEngine.GameObject m_ImageClosed;
    	[UnityEngine.SerializeField] private UnityEngine.GameObject m_ImageRedeemed;
    	[UnityEngine.SerializeField] private UnityEngine.GameObject m_ImageSpin;
    	
    	[UnityEngine.SerializeField] private UILabel m_LabelPrizeName;
    	[UnityEngine.SerializeField] private UILabel m_LabelRedeemDate;
    	[UnityEngine.SerializeField] private UILabel m_LabelRedeemed;
    	[UnityEngine.SerializeField] private UILabel m_LabelRedeemedTime;
    	[UnityEngine.SerializeField] private UILabel m_LabelSpin;
		[UnityEngine.SerializeField] private UILabel m_LabelPlay;
		
		// ----------------------------------------------
		
		#endregion
		
		#region Unity Hooks
		
		private void Awake()
		{
			m_ImageClosed.SetActive(true);
			m_ImageRedeemed.SetActive(true);
			m_ImageSpin.SetActive(true);
			
			m_LabelPrizeName.gameObject.SetActive(true);
			m_LabelRedeemDate.gameObject.SetActive(true);
			m_LabelRedeemed.gameObject.SetActive(true);
			m_LabelRedeemedTime.gameObject.SetActive(true);
			m_LabelSpin.gameObject.SetActive(true);
			m_LabelPlay.gameObject.SetActive(false);
		}
		
		private void OnClick()
		{
			// With no record the tile is in its empty state, so the click is dropped instead of
			// raised.
			if (SpinRecord == null) return;
			
			// The null check keeps the raise from throwing when nothing has subscribed.
			if (Clicked != null) Clicked(this);
    	}

		#endregion
		
		#region Operations

		public void SetSpinRecord(SpinRecord spinRecord)
		{
			if (spinRecord == null)
			{
				m_ImageClosed.SetActive(false);
            	m_ImageRedeemed.SetActive(true);
            	m_ImageSpin.SetActive(false);
            	
            	m_LabelPrizeName.gameObject.SetActive(false);
            	m_LabelRedeemDate.gameObject.SetActive(false);
            	m_LabelRedeemed.gameObject.SetActive(false);
            	m_LabelRedeemedTime.gameObject.SetActive(false);
            	m_LabelSpin.gameObject.SetActive(false);
				m_LabelPlay.gameObject.SetActive(true);
				
				SpinRecord = null;
				
				return;
			}

			SpinRecord = spinRecord;

			// A status outside these three cases leaves every object as the previous call or Awake
			// set it, while SpinRecord is still updated.
			switch(SpinRecord.Status)
			{
				case SpinStatus.Spinnable:
	            	m_ImageClosed.SetActive(false);
	            	m_ImageRedeemed.SetActive(false);
	            	m_ImageSpin.SetActive(true);
	            	
	            	m_LabelPrizeName.gameObject.SetActive(false);
	            	m_LabelRedeemDate.gameObject.SetActive(false);
	            	m_LabelRedeemed.gameObject.SetActive(false);
	            	m_LabelRedeemedTime.gameObject.SetActive(false);
	            	m_LabelSpin.gameObject.SetActive(true);
					m_LabelPlay.gameObject.SetActive(false);
	                break;
	                
	            case SpinStatus.Redeemable:
	            	m_ImageClosed.SetActive(true);
	            	m_ImageRedeemed.SetActive(false);
	            	m_ImageSpin.SetActive(false);
	            	
	            	m_LabelPrizeName.gameObject.SetActive(true);
	            	m_LabelRedeemDate.gameObject.SetActive(false);
	            	m_LabelRedeemed.gameObject.SetActive(false);
	            	m_LabelRedeemedTime.gameObject.SetActive(false);
	            	m_LabelSpin.gameObject.SetActive(false);
					m_LabelPlay.gameObject.SetActive(false);
					
					m_LabelPrizeName.text = spinRecord.PrizeInfo.name;
	                break;
	                
	            case SpinStatus.Redeemed:
	                m_ImageClosed.SetActive(false);
	            	m_ImageRedeemed.SetActive(true);
	            	m_ImageSpin.SetActive(false);
	            	
	            	m_LabelPrizeName.gameObject.SetActive(true);
	            	m_LabelRedeemDate.gameObject.SetActive(true);
	            	m_LabelRedeemed.gameObject.SetActive(true);
	            	m_LabelRedeemedTime.gameObject.SetActive(true);
	            	m_LabelSpin.gameObject.SetActive(false);
					m_LabelPlay.gameObject.SetActive(false);
					
					m_LabelPrizeName.text = spinRecord.PrizeInfo.name;

					var redeemTime = spinRecord.RedeemTime;
					// The "#00" format pads to two digits, so 9:05 shows as "09:05".
					m_LabelRedeemedTime.text = redeemTime.Hour.ToString("#00") + ":" + redeemTime.Minute.ToString("#00");
					
					// The invariant culture with "dd/M/yyyy" gives the day padded to two digits,
					// the month unpadded and a four-digit year, with slashes whatever the device
					// locale.
					m_LabelRedeemDate.text = spinRecord.RedeemTime.Date.ToString("dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
	                break;
			}

    	}
    	
    	// ----------------------------------------------

    	#endregion
	}
}
