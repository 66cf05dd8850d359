/*
 * Shows the enjoy panel after redeeming, with buttons to share on Facebook or Twitter, go home or
 * go back. The share buttons only switch the redeem layer to their share step and leave the main
 * layer as it is. Main menu and back both close the redeem layer.
 */
using System;
using PelviVio.Core;

namespace Game.UI
{
    public class UIStateRedeemEnjoyShare : UIState
    {
        public override void Enter()
        {
            GameUIContainers.EnjoyShare.SetActive(true);
            GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
            GameUIEvents.FacebookClicked += GameUIEventsOnFacebookClicked;
            GameUIEvents.TwitterClicked += GameUIEventsOnTwitterClicked;
            GameUIEvents.MainMenuClicked += GameUIEventsOnMainMenuClicked;
        }

        public override void Exit()
        {
            GameUIContainers.EnjoyShare.SetActive(false);
            GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
            GameUIEvents.FacebookClicked -= GameUIEventsOnFacebookClicked;
            GameUIEvents.TwitterClicked -= GameUIEventsOnTwitterClicked;
            GameUIEvents.MainMenuClicked -= GameUIEventsOnMainMenuClicked;

        }

        private void GameUIEventsOnTwitterClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateRedeem(UIStatesRedeem.TwitterShare);
        }

        private void GameUIEventsOnFacebookClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateRedeem(UIStatesRedeem.FacebookShare);
        }

        private void GameUIEventsOnMainMenuClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateMain(UIStatesMain.Home);
            GameUIState.SetStateRedeem(UIStatesRedeem.None);
        }

        /// <summary>
        /// The redeem layer closes first and then the main layer returns to where it was, with Win
        /// mapped to WinIdle. For example, coming from Win lands on WinIdle, while coming from
        /// Redeem lands on Redeem.
        /// </summary>
        private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateRedeem(UIStatesRedeem.None);
            GameUIState.SetStateMain((GameUIState.PreviousMainState == UIStatesMain.Win) ? UIStatesMain.WinIdle : GameUIState.PreviousMainState);
        }
    }
}
