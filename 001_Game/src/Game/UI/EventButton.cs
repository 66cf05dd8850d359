using System;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// A tappable button. NGUI sends OnClick to the tapped object, and the button raises Clicked
    /// with itself as the sender, which GameUIEvents relays to its app-wide events.
    /// </summary>
    public class EventButton : MonoBehaviour
    {
        public event EventHandler Clicked;

        private void OnClick()
        {
            if (Clicked != null) Clicked(this, EventArgs.Empty);
        }
    }
}
