using UnityEngine;

namespace Game.UI.Elements
{
    /// <summary>
    /// The e-card's Facebook panel: the message typed into its input, posted with the card.
    /// </summary>
    public class EcardFacebook : MonoBehaviour
    {
        private static EcardFacebook _Instance;

        private UIInput _input;

        public static string InputText { get { return _Instance._input.text; } }

        private void Awake()
        {
            _Instance = this;
            _input = gameObject.GetComponentInChildren<UIInput>();
        }
    }
}
