using UnityEngine;

namespace Game.UI.Elements
{
    /// <summary>
    /// The e-card's Twitter panel: the message typed into its input, tweeted with the card.
    /// </summary>
    public class EcardTwitter : MonoBehaviour
    {
        private static EcardTwitter _Instance;

        private UIInput _input;

        public static string InputText { get { return _Instance._input.text; } }

        private void Awake()
        {
            _Instance = this;
            _input = gameObject.GetComponentInChildren<UIInput>();
        }
    }
}
