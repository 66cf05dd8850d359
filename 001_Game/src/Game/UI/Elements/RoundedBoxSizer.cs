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
				// Widens the box by the screen width beyond a 1366-pixel half reference, keeping
				// the authored margin; a full-width box uses a 2732 reference.
				_roundedBox.size.x = UIUtility.ScreenPixelWidth * 0.5f - (1366 - _roundedBox.size.x);	
			}
			else
			{
				_roundedBox.size.x = UIUtility.ScreenPixelWidth - (2732 - _roundedBox.size.x);	
			}
        }
    }
}
