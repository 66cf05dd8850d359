/*
 * Shows the location error panel and reruns the stored action once the player is at the hotel.
 * Callers such as UIStateRedeem and UIStateRedeemCode put a closure in the static RetryAction
 * before they raise this error. Back clears the error layer without retrying.
 */
using System;
using PelviVio.Core;
using Game.UI.Elements;
using Game.Data;
using Game.Interaction;

namespace Game.UI
{
    public class UIStateErrorLocation : UIState
    {
        public static Action RetryAction { get; set; }

        public override void Enter()
        {
            GameUIContainers.LocationError.SetActive(true);

            GameUIEvents.RetryClicked += GameUIEventsOnRetryClicked;
            GameUIEvents.BackErrorClicked += GameUIEventsOnBackModalClicked;
        }
        
        public override void Exit()
        {
            GameUIContainers.LocationError.SetActive(false);

            GameUIEvents.RetryClicked -= GameUIEventsOnRetryClicked;
            GameUIEvents.BackErrorClicked -= GameUIEventsOnBackModalClicked;
        }

        private void GameUIEventsOnRetryClicked(object sender, EventArgs eventArgs)
        {
            // If location is off or the service has stopped, the retry action is copied to the GPS
            // error screen before switching, so the retry survives the hand-over.
            if(!LocationController.IsEnabled || !LocationController.IsActive)
            {
                UIStateErrorGpsSpin.RetryAction = RetryAction;
                GameUIState.SetStateError(UIStatesError.GpsSpin);
                return;
            }
           
            // While the player is still away from the hotel, the click is ignored and the panel
            // stays.
            if (!LocationController.IsAtHotel)
            {
                return;
            }
            // The error is cleared first so the retried action can raise a fresh error if it fails
            // again.
            GameUIState.SetStateError(UIStatesError.None);

            RetryAction();
        }

        private void GameUIEventsOnBackModalClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateError(UIStatesError.None);
        }
    }
}
