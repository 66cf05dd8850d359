using UnityEngine;

namespace Game.UI.Elements 
{
    [RequireComponent(typeof(RoundedBox))]
    public class RoundedBoxSizer : MonoBehaviour
    {
		[SerializeField]
		private bool m_HalfSize;
		
        private RoundedBox _roundedBox;

        void Start()
        {
            _roundedBox = GetComponent<RoundedBox>();

			if(m_HalfSize)
			{
				// Widens the box by the screen width beyond half the design width, keeping the
				// authored margin; a full-width box uses the whole design width.
				_roundedBox.size.x = UIUtility.ScreenPixelWidth * 0.5f - (UIUtility.DesignScreenPixelWidth * 0.5f - _roundedBox.size.x);	
			}
			else
			{
				_roundedBox.size.x = UIUtility.ScreenPixelWidth - (UIUtility.DesignScreenPixelWidth - _roundedBox.size.x);	
			}
        }
    }
}
