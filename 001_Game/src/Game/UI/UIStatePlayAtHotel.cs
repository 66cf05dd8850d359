using System;
using pelvivio.Core;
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
            GameUIEvents.RetryClicked += GameUIEventsOnFindAnotherTriggerClicked;

            GameUIContainers.BackgroundRose.SetActive(true);
            GameUIContainers.PlayAtHotel.SetActive(true);
        }

        public override void Exit()
        {
            GameUIContainers.BackgroundRose.SetActive(false);
            GameUIContainers.PlayAtHotel.SetActive(false);

            GameUIEvents.MainMenuClicked -= GameUIEventsOnMainMenuClicked;
            GameUIEvents.RetryClicked -= GameUIEventsOnFindAnotherTriggerClicked;
        }

        private void GameUIEventsOnFindAnotherTriggerClicked(object sender, EventArgs eventArgs)
        {
            if(!LocationController.IsEnabled || !LocationController.IsActive)
            {
                GameUIState.SetStateMain(UIStatesMain.EnableGps);
                return;
            }

            if (!LocationController.IsAtHotel)
            {
                return;
            }

            if (ConversationController.CurrentInteraction.IsOnCooldown)
            {
                GameUIState.SetStateMain(UIStatesMain.Cooldown);
                return;
            }

            GameUIState.SetStateMain((UIStateConversationChoice.LastConversationChoice == CharacterType.Angel) ? UIStatesMain.ShareAngel : UIStatesMain.ShareDevil);
        }

        private void GameUIEventsOnMainMenuClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateMain(UIStatesMain.Home);
        }
    }
}
