/*
 * Shows the invalid-spin panel on the error layer. Its only control is the back button, which
 * clears the error layer; Exit then hides the panel and unhooks the handler. UIStateRedeemCode
 * raises this error when the server rejects a redemption as invalid_spin.
 */
using System;
using PelviVio.Core;
using Game.UI.Elements;
using Game.Data;
using Game.Interaction;

namespace Game.UI
{
    public class UIStateErrorInvalidSpin : UIState
    {
        public static Action RetryAction { get; set; }

        public override void Enter()
        {
            GameUIContainers.InvalidSpin.SetActive(true);

            GameUIEvents.BackErrorClicked += GameUIEventsOnBackModalClicked;
        }
        
        public override void Exit()
        {
            GameUIContainers.InvalidSpin.SetActive(false);

            GameUIEvents.BackErrorClicked -= GameUIEventsOnBackModalClicked;
        }

        private void GameUIEventsOnBackModalClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateError(UIStatesError.None);
        }
    }
}
