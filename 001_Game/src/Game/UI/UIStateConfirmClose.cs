using System;
using Game.UI.Elements;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// This class controls the confirmation of closing the ecard page ui
    /// game state.
    /// </summary>
    public class UIStateConfirmClose : UIState
    {
        public override void Enter()
        {
            GameUIEvents.NoClicked += GameUIEventsOnNoClicked;
            GameUIEvents.YesClicked += GameUIEventsOnYesClicked;
            // EcardMain stays visible behind the popup, so the e-card appears unchanged while the
            // player confirms.
            GameUIContainers.EcardMain.SetActive(true);
            GameUIContainers.EcardCloseWithoutSave.SetActive(true);
            
        }

        public override void Exit()
        {
            GameUIEvents.NoClicked -= GameUIEventsOnNoClicked;
            GameUIEvents.YesClicked -= GameUIEventsOnYesClicked;

            GameUIContainers.EcardMain.SetActive(false);
            GameUIContainers.EcardCloseWithoutSave.SetActive(false);
            
        }

        /// <summary>
        /// Raised when the user press the 'Yes' button in the confirm
        /// close ecard page popup.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void GameUIEventsOnYesClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateMain(UIStatesMain.Home);
        }

        /// <summary>
        /// Raised when the user press the 'No' button in the confirm
        /// close ecard page popup.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void GameUIEventsOnNoClicked(object sender, EventArgs eventArgs)
        {
            // This returns to whichever main state was active before the popup. It depends on
            // SetStateMain having recorded that state when this one was entered.
            GameUIState.SetStateMain(GameUIState.PreviousMainState);
        }
    }
}
