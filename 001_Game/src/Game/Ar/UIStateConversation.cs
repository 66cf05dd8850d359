using System;
using Game.Gui;
using Game.UI;
using Game.UI.Elements;
using UnityEngine;

namespace Game.Ar 
{
    /// <summary>
    /// This class controls the conversation state environment.
    /// </summary>
    public class UIStateConversation : Game.UI.UIState
    {
        public override void Enter()
        {
            Game.UI.GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
            Game.UI.GameUIEvents.CameraClicked += GameUIEventsOnCameraClicked;
            Game.UI.GameUIEvents.HelpClicked += GameUIEventsOnHelpClicked;
            Game.UI.GameUIEvents.NextClicked += GameUIEventsOnNextClicked;
            Game.UI.GameUIEvents.BackConvoClicked += GameUIEventsOnBackConvoClicked;
            ArTrackable.InstanceLost += ArTrackableOnInstanceLost;
            ArTrackable.InstanceFound += ArTrackableOnInstanceFound;
            GameUIContainers.ARMain.SetActive(true);
            GameUIContainers.Conversation.SetActive(true);
            GameUIContainers.PhotoTakenNotification.SetActive(true);
            // The searching overlay is shown only when no marker is being tracked, with -1 meaning
            // none.
            GameUIContainers.ConversationSearching.SetActive(ArTrackable.CurrentMarkerId == -1);
            GameUIContainers.ConversationPips.SetActive(true);

            // This is set on every entry to the conversation, not only the first one.
            PelviVio.Data.Data.SetBool("found_trackable", true);
        }

        public override void Exit()
        {
            Game.UI.GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
            Game.UI.GameUIEvents.CameraClicked -= GameUIEventsOnCameraClicked;
            Game.UI.GameUIEvents.HelpClicked -= GameUIEventsOnHelpClicked;
            Game.UI.GameUIEvents.NextClicked -= GameUIEventsOnNextClicked;
            Game.UI.GameUIEvents.BackConvoClicked -= GameUIEventsOnBackConvoClicked;
            ArTrackable.InstanceLost -= ArTrackableOnInstanceLost;
            ArTrackable.InstanceFound -= ArTrackableOnInstanceFound;
            // An open confirmation closes with the state, its Yes/No handlers removed.
            CloseConversationCancel();

            GameUIContainers.ARMain.SetActive(false);
            GameUIContainers.Conversation.SetActive(false);
            GameUIContainers.ConversationSearching.SetActive(false);
            GameUIContainers.PhotoTakenNotification.SetActive(false);
            GameUIContainers.ConversationPips.SetActive(false);
        }

        /// <summary>
        /// Raised when the user presses the 'Back Convo'.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void GameUIEventsOnBackConvoClicked(object sender, EventArgs eventArgs)
        {
            ConversationController.PreviousDialogItem();
        }

        /// <summary>
        /// Raised when the ar theme trackable is found.
        /// </summary>
        /// <param name="marker">The found marker.</param>
        private void ArTrackableOnInstanceFound(MarkerBehaviour marker)
        {
            // The interaction marker continues the conversation, any other marker asks the player for confirmation
            if (marker.Marker.MarkerID == ArTrackable.InteractionMarkerId)
            {
                // Finding the conversation's own marker simply clears the searching overlay.
                GameUIContainers.ConversationSearching.SetActive(false);
            }
            else
            {
                GameUIContainers.ConversationCancel.SetActive(true);
                // The Yes/No handlers are subscribed each time a different marker is found, with
                // no guard. Two such finds without a close would add them twice, so one click
                // would run twice.
                GameUIEvents.YesClicked += GameUIEventsOnYesClicked;
                GameUIEvents.NoClicked += GameUIEventsOnNoClicked;
            }
        }

        /// <summary>
        /// Raised when the user press the 'No' button in the conversation
        /// cancel confirmation.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void GameUIEventsOnNoClicked(object sender, EventArgs eventArgs)
        {
            CloseConversationCancel();
        }

        /// <summary>
        /// Raised when the user press the 'Yes' button in the conversation 
        /// cancel confirmation.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void GameUIEventsOnYesClicked(object sender, EventArgs eventArgs)
        {
            // Answering Yes makes the newly found marker the one this conversation continues on.
            ArTrackable.SetInteractionMarker(ArTrackable.CurrentMarker);
            GameUIContainers.ConversationSearching.SetActive(false);
            CloseConversationCancel();         
        }

        /// <summary>
        /// Closes the conversation cancel confirmation.
        /// </summary>
        private void CloseConversationCancel()
        {
            GameUIEvents.YesClicked -= GameUIEventsOnYesClicked;
            GameUIEvents.NoClicked -= GameUIEventsOnNoClicked;
            GameUIContainers.ConversationCancel.SetActive(false);
        }

        /// <summary>
        /// Raised when an ar theme trackable instance lost.
        /// </summary>
        /// <param name="marker">The lost marker.</param>
        private void ArTrackableOnInstanceLost(MarkerBehaviour marker)
        {
            GameUIContainers.ConversationSearching.SetActive(true);
            // The search hint is pointed at the interaction marker, so the player is guided back
            // to the marker the conversation belongs to, not the last one seen.
            CoasterSearch.SetTexture(ArTrackable.InteractionMarkerId);
            // If the marker is lost while the confirm popup is open, the popup is closed and its
            // Yes/No handlers are removed, so a later click cannot act on a marker that is gone.
            if (GameUIContainers.ConversationCancel.activeSelf)
            {
                GameUIContainers.ConversationCancel.SetActive(false);
                CloseConversationCancel();
            }
        }

        /// <summary>
        /// Raised when the user press the 'Next Convo' button.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void GameUIEventsOnNextClicked(object sender, EventArgs eventArgs)
        {
            ConversationController.NextDialogItem();
        }

        /// <summary>
        /// Raised when the user press the 'Help' button.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="e">Event arguments.</param>
        private void GameUIEventsOnHelpClicked(object sender, EventArgs e)
        {
            GameUIState.SetStateHelp(UIStatesHelp.SearchPage1);
        }

        /// <summary>
        /// Raised when the user press the 'Camera' button.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="e">Event arguments.</param>
        private void GameUIEventsOnCameraClicked(object sender, EventArgs e)
        {
            ScreenShotController.TakeScreenshot();
        }

        /// <summary>
        /// Raised when the user press the 'Back' button.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="e">Event arguments.</param>
        private void GameUIEventsOnBackClicked(object sender, EventArgs e)
        {
            GameUIState.SetStateMain(UIStatesMain.Home);
        }
    }
}
