using UnityEngine;

namespace Game.UI.Elements
{
    /// <summary>
    /// The staff code entry of the redeem screen: the code typed into its input.
    /// </summary>
    public class RedeemCode : MonoBehaviour
    {
        private static RedeemCode _Instance;

        private UIInput _input;

        public static string Code
        {
            get { return _Instance._input.text.Trim(); }
            set { _Instance._input.text = value; }
        }

        private void Awake()
        {
            _Instance = this;
            _input = gameObject.GetComponentInChildren<UIInput>();
        }
    }
}
