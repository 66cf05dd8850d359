using UnityEngine;

namespace Game.UI.Elements
{
    /// <summary>
    /// The loading overlay. Callers set the text while the overlay is still hidden, so it is kept
    /// statically and put on the overlay's label whenever it is shown. The last text set stays
    /// until another is set.
    /// </summary>
    public class LoadingThrobber : MonoBehaviour
    {
        private static string _loadingText = string.Empty;
        private static LoadingThrobber _Instance;

        private UILabel _label;

        public static string LoadingText
        {
            get { return _loadingText; }
            set
            {
                _loadingText = value;
                if (_Instance != null) _Instance.ShowText();
            }
        }

        private void Awake()
        {
            _Instance = this;
            _label = gameObject.GetComponentInChildren<UILabel>();
        }

        private void OnEnable()
        {
            ShowText();
        }

        private void ShowText()
        {
            _label.text = _loadingText;
        }
    }
}
