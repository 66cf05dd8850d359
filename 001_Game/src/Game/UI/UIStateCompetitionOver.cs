using System;
using Game.UI.Elements;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// This class controls the competition over ui game state.
    /// </summary>
    public class UIStateCompetitionOver : UIState
    {
        public override void Enter()
        {
            // Handlers are added in Enter and removed in Exit. Every Enter must be balanced by an
            // Exit, or one click would invoke the handler more than once.
            GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
            GameUIContainers.BackgroundRose.SetActive(true);
            GameUIContainers.CompetitionOver.SetActive(true);
        }

        public override void Exit()
        {
            GameUIContainers.BackgroundRose.SetActive(false);
            GameUIContainers.CompetitionOver.SetActive(false);
            GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
        }

        /// <summary>
        /// Raised by the UI button back.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
        {
            // Going back from this screen leads to Search, not Home.
            GameUIState.SetStateMain(UIStatesMain.Search);
        }
    }
}
