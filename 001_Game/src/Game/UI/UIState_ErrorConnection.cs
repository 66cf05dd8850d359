/*
 * Two modal error states share the RetryClicked and BackErrorClicked events. A caller stores an
 * Action in the static RetryAction before switching to the error. Connection retry clears the
 * error and runs the action if one is set, while Back only clears the error. The GPS redeem error
 * checks location first: it does nothing while location is disabled, starts the service with a
 * loading indicator when inactive, passes its retry action to the location error when away from
 * the hotel, and otherwise clears the error and runs the action.
 */
using System;
using Game.Ar;

namespace Game.UI
{
	public class UIStateErrorConnection : UIState
	{
		public static Action RetryAction { get; set; }

		public override void Enter()
		{
			GameUIContainers.ConnectionError.SetActive(true);

			GameUIEvents.RetryClicked += GameUIEventsOnRetryClicked;
			GameUIEvents.BackErrorClicked += GameUIEventsOnBackModalClicked;
		}

		public override void Exit()
		{
			GameUIContainers.ConnectionError.SetActive(false);

			GameUIEvents.RetryClicked -= GameUIEventsOnRetryClicked;
			GameUIEvents.BackErrorClicked -= GameUIEventsOnBackModalClicked;
		}

		private void GameUIEventsOnRetryClicked(object sender, EventArgs eventArgs)
		{
			// The error is cleared before the action runs, so an action that sets a new error, as
			// the e-card posts do on failure, leaves that new error showing.
			GameUIState.SetStateError(UIStatesError.None);
			if (RetryAction != null)
			{
				RetryAction();
			}
		}

		private void GameUIEventsOnBackModalClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateError(UIStatesError.None);
		}
	}

	public class UIStateErrorGpsRedeem : UIState
	{
		public static Action RetryAction { get; set; }

		public override void Enter()
		{
			GameUIContainers.GpsErrorRedeem.SetActive(true);

			GameUIEvents.RetryClicked += GameUIEventsOnRetryClicked;
			GameUIEvents.BackErrorClicked += GameUIEventsOnBackModalClicked;
		}

		public override void Exit()
		{
			GameUIContainers.GpsErrorRedeem.SetActive(false);

			GameUIEvents.RetryClicked -= GameUIEventsOnRetryClicked;
			GameUIEvents.BackErrorClicked -= GameUIEventsOnBackModalClicked;
		}

		private void GameUIEventsOnRetryClicked(object sender, EventArgs eventArgs)
		{
			if (!LocationController.IsEnabled)
				return;

			if (!LocationController.IsActive)
			{
				Elements.LoadingThrobber.LoadingText = "STARTING LOCATION SERVICE...";
				GameUIState.SetStateLoading(true);
				LocationController.StartService(ServiceStartedResultHandler);
				return;
			}

			if (!LocationController.IsAtHotel)
			{
				// Hands the pending action to the location error state, so retrying there can
				// still complete the original request.
				UIStateErrorLocation.RetryAction = RetryAction;
				GameUIState.SetStateError(UIStatesError.Location);
			}
			else
			{
				GameUIState.SetStateError(UIStatesError.None);
				RetryAction();
			}
		}

		private void ServiceStartedResultHandler(bool success)
		{
			GameUIState.SetStateLoading(false);

			// Only a successful start away from the hotel leads to the location error; every other
			// outcome clears the error and runs RetryAction.
			if (success && !LocationController.IsAtHotel)
			{
				UIStateErrorLocation.RetryAction = RetryAction;
				GameUIState.SetStateError(UIStatesError.Location);
			}
			else
			{
				GameUIState.SetStateError(UIStatesError.None);
				RetryAction();
			}
		}

		private void GameUIEventsOnBackModalClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateError(UIStatesError.None);
		}
	}
}
