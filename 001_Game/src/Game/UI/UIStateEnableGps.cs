/*
 * Handles the screen asking the player to turn on GPS, reached from the conversation choice when
 * the location service is not active. Retry does nothing while location is disabled; if the
 * service is not running, it shows a loading indicator and starts it, continuing in
 * ServiceStartedResultHandler. Once the service is running, both paths apply the same checks: away
 * from the hotel leads to PlayAtHotel, an interaction on cooldown leads to Cooldown, and otherwise
 * the Share state matches the choice stored by UIStateConversationChoice.
 */
using System;
using Game.Interaction;

namespace Game.UI
{
	public class UIStateEnableGps : UIState 
	{
		public override void Enter()
		{
			GameUIEvents.MainMenuClicked += GameUIEventsOnMainMenuClicked;
			GameUIEvents.RetryClicked += GameUIEventsOnRetryClicked;

			GameUIContainers.BackgroundRose.SetActive(true);
			GameUIContainers.EnableGps.SetActive(true);
		}

		public override void Exit()
		{
			GameUIContainers.BackgroundRose.SetActive(false);
			GameUIContainers.EnableGps.SetActive(false);
			
			GameUIEvents.MainMenuClicked -= GameUIEventsOnMainMenuClicked;
			GameUIEvents.RetryClicked -= GameUIEventsOnRetryClicked;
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
				GameUIState.SetStateMain(UIStatesMain.PlayAtHotel);
			}
			else if (Ar.ConversationController.CurrentInteraction.IsOnCooldown)
			{
				GameUIState.SetStateMain(UIStatesMain.Cooldown);
			}
			else
			{
				// Any stored choice other than Angel leads to ShareDevil.
				GameUIState.SetStateMain(Ar.UIStateConversationChoice.LastConversationChoice == CharacterType.Angel ? UIStatesMain.ShareAngel : UIStatesMain.ShareDevil);
			}
		}

		private void ServiceStartedResultHandler(bool success)
		{
			GameUIState.SetStateLoading(false);

			// On failure, only the loading indicator is removed and the screen stays up, so the
			// player can press Retry again.
			if (success)
			{
				if (!LocationController.IsAtHotel)
				{
					GameUIState.SetStateMain(UIStatesMain.PlayAtHotel);
				}
				else if (Ar.ConversationController.CurrentInteraction.IsOnCooldown)
				{
					GameUIState.SetStateMain(UIStatesMain.Cooldown);
				}
				else
				{
					GameUIState.SetStateMain(Ar.UIStateConversationChoice.LastConversationChoice == CharacterType.Angel ? UIStatesMain.ShareAngel : UIStatesMain.ShareDevil);
				}
			}
		}

		private void GameUIEventsOnMainMenuClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateMain(UIStatesMain.Home);
		}
	}
}
