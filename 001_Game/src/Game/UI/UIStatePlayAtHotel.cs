/*
 * Shows the play-at-hotel panel and checks location again when the player taps retry. The checks
 * run in order. Location off or stopped goes to EnableGps, and away from the hotel leaves the
 * panel up. An interaction on cooldown goes to Cooldown, and otherwise the share screen for the
 * last conversation choice opens. Main menu goes Home.
 */
using System;
using PelviVio.Core;
using Game.UI.Elements;
using Game.Data;
using Game.Interaction;
using Game.Ar;

namespace Game.UI
{
    public class UIStatePlayAtHotel : UIState
    {
        public override void Enter()
        {
            GameUIEvents.MainMenuClicked += GameUIEventsOnMainMenuClicked;
            GameUIEvents.RetryClicked += GameUIEventsOnRetryClicked;

            GameUIContainers.BackgroundRose.SetActive(true);
            GameUIContainers.PlayAtHotel.SetActive(true);
        }

        public override void Exit()
        {
            GameUIContainers.BackgroundRose.SetActive(false);
            GameUIContainers.PlayAtHotel.SetActive(false);

            GameUIEvents.MainMenuClicked -= GameUIEventsOnMainMenuClicked;
            GameUIEvents.RetryClicked -= GameUIEventsOnRetryClicked;
        }

        private void GameUIEventsOnRetryClicked(object sender, EventArgs eventArgs)
        {
            // GPS problems come first, because the hotel check needs a running location service.
            if(!LocationController.IsEnabled || !LocationController.IsActive)
            {
                GameUIState.SetStateMain(UIStatesMain.EnableGps);
                return;
            }

            if (!LocationController.IsAtHotel)
            {
                return;
            }

            // Cooldown is checked only once the player is confirmed at the hotel.
            if (ConversationController.CurrentInteraction.IsOnCooldown)
            {
                GameUIState.SetStateMain(UIStatesMain.Cooldown);
                return;
            }

            // Angel maps to ShareAngel; any other choice, including the devil, maps to ShareDevil.
            GameUIState.SetStateMain((UIStateConversationChoice.LastConversationChoice == CharacterType.Angel) ? UIStatesMain.ShareAngel : UIStatesMain.ShareDevil);
        }

        private void GameUIEventsOnMainMenuClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateMain(UIStatesMain.Home);
        }
    }
}
