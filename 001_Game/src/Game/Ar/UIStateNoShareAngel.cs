/*
 * Asks, over the angel background, whether to skip sharing. Yes goes to the Search screen and No
 * returns to the angel share screen. Both handlers are hooked in Enter and removed in Exit, so the
 * buttons act only while this state is current.
 */
using System;
using PelviVio.Core;
using Game.Data;
using Game.UI;

namespace Game.Ar
{
    public class UIStateNoShareAngel : Game.UI.UIState
    {
        public override void Enter()
        {
            GameUIEvents.YesClicked += GameUIEventsOnYesClicked;
            GameUIEvents.NoClicked += GameUIEventsOnNoClicked;

            GameUIContainers.BackgroundAngel.SetActive(true);
            GameUIContainers.NoShare.SetActive(true);
        }

        public override void Exit()
        {
            GameUIContainers.BackgroundAngel.SetActive(false);
            GameUIContainers.NoShare.SetActive(false);

            GameUIEvents.YesClicked -= GameUIEventsOnYesClicked;
            GameUIEvents.NoClicked -= GameUIEventsOnNoClicked;
        }

        /// <summary>
        /// No sends the player back to ShareAngel rather than on to Search.
        /// </summary>
        private void GameUIEventsOnNoClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateMain(UIStatesMain.ShareAngel);
        }

        private void GameUIEventsOnYesClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateMain(UIStatesMain.Search);
        }
    }
}
