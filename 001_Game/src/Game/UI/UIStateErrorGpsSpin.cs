/*
 * Shows the GPS error panel and lets the player retry once location works. RetryAction is a static
 * slot filled by the screen that raised the error; UIStateErrorLocation copies its own action into
 * it. A retry checks, in order, that location is enabled, that the service is running (starting it
 * behind a loading throbber if not) and that the player is at the hotel, and then it runs the
 * stored action.
 */
using System;
using PelviVio.Core;
using Game.UI.Elements;
using Game.Data;
using Game.Interaction;

namespace Game.UI
{
    public class UIStateErrorGpsSpin : UIState
    {
        /// <summary>
        /// Static, so it holds whatever action was last assigned by any caller until it is
        /// replaced.
        /// </summary>
        public static Action RetryAction { get; set; }

        public override void Enter()
        {
            GameUIContainers.GpsErrorSpin.SetActive(true);

            GameUIEvents.RetryClicked += GameUIEventsOnRetryClicked;
            GameUIEvents.BackErrorClicked += GameUIEventsOnBackModalClicked;
        }
        
        public override void Exit()
        {
            GameUIContainers.GpsErrorSpin.SetActive(false);

            GameUIEvents.RetryClicked -= GameUIEventsOnRetryClicked;
            GameUIEvents.BackErrorClicked -= GameUIEventsOnBackModalClicked;
        }

        private void GameUIEventsOnRetryClicked(object sender, EventArgs eventArgs)
        {
            // With location disabled the click does nothing and the panel stays up.
            if (!LocationController.IsEnabled)
            {
                return;
            }

            if (!LocationController.IsActive)
            {
                LoadingThrobber.LoadingText = "STARTING LOCATION SERVICE...";
                GameUIState.SetStateLoading(true);
                LocationController.StartService(ServiceStartedResultHandler);
                return;
            }

            if (!LocationController.IsAtHotel)
            {
                GameUIState.SetStateError(UIStatesError.Location);
                return;
            }
           
            // The error layer is cleared before the retry runs, so the retried action can raise a
            // new error of its own without it being wiped straight after.
            GameUIState.SetStateError(UIStatesError.None);
            RetryAction();
        }

        private void ServiceStartedResultHandler(bool success)
        {
            // The throbber set in the retry handler comes down as soon as the service reports
            // back.
            GameUIState.SetStateLoading(false);

            // Only a service that started and reports the player away from the hotel leads to the
            // location error. Any other result clears the error layer and runs the stored retry.
            if (success && !LocationController.IsAtHotel)
            {
                GameUIState.SetStateError(UIStatesError.Location);
                return;
            }
           
            GameUIState.SetStateError(UIStatesError.None);
            RetryAction();
        }

        private void GameUIEventsOnBackModalClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateError(UIStatesError.None);
        }
    }
}
