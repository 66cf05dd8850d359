/*
 * Shows the losing result over the rose background, with the wheel still visible beside the lose
 * panel. Find another trigger goes back to Search and main menu goes Home. Both handlers are
 * subscribed in Enter and removed in Exit, so they respond only while this screen is current.
 */
using System;
using PelviVio.Core;
using Game.UI.Elements;
using Game.Data;
using Game.Interaction;

namespace Game.UI
{
    public class UIStateLose : UIState
    {
        public override void Enter()
        {
            GameUIEvents.MainMenuClicked += GameUIEventsOnMainMenuClicked;
            GameUIEvents.FindAnotherTriggerClicked += GameUIEventsOnFindAnotherTriggerClicked;

            GameUIContainers.BackgroundRose.SetActive(true);
            GameUIContainers.Wheel.SetActive(true);
            GameUIContainers.LoseSpin.SetActive(true);
        }

        public override void Exit()
        {
            // All three containers shown in Enter are hidden here, so the next screen starts
            // without the wheel.
            GameUIContainers.BackgroundRose.SetActive(false);
            GameUIContainers.Wheel.SetActive(false);
            GameUIContainers.LoseSpin.SetActive(false);

            GameUIEvents.MainMenuClicked -= GameUIEventsOnMainMenuClicked;
            GameUIEvents.FindAnotherTriggerClicked -= GameUIEventsOnFindAnotherTriggerClicked;
        }

        private void GameUIEventsOnFindAnotherTriggerClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateMain(UIStatesMain.Search);
        }

        private void GameUIEventsOnMainMenuClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateMain(UIStatesMain.Home);
        }
    }
}
