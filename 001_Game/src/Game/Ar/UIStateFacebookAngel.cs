/*
 * Runs the Facebook share screen for the angel choice. Enter shows the angel background and
 * Facebook panel and hooks the back and post buttons, and Exit undoes both. A post click runs a
 * chain of callbacks: app login and app init if needed, then Facebook login if the session or
 * permissions are missing, then the post, then a spin fetch that loads the wheel and moves to the
 * WellDone screen. A failed app login leaves a retry on the connection error screen.
 */
using System;
using PelviVio.Core;
using Game.Data;
using Game.UI;

namespace Game.Ar
{
    public class UIStateFacebookAngel : Game.UI.UIState
    {
        public override void Enter()
        {
            // Handlers stay hooked only between Enter and Exit. An Enter without a matching Exit
            // would add each handler again, and the C# event would then run it twice per click.
            GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
            GameUIEvents.PostClicked += GameUIEventsOnPostClicked;

            GameUIContainers.BackgroundAngel.SetActive(true);
            GameUIContainers.FacebookAngel.SetActive(true);
        }

        public override void Exit()
        {
            GameUIContainers.BackgroundAngel.SetActive(false);
            GameUIContainers.FacebookAngel.SetActive(false);

            GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
            GameUIEvents.PostClicked -= GameUIEventsOnPostClicked;
        }

        private void GameUIEventsOnPostClicked(object sender, EventArgs eventArgs)
        {
            // All three branches end in UserLoggedInHandler. A user who is not logged in goes
            // through Login and then AppInit. A logged-in but uninitialised session goes through
            // AppInit only. A ready session calls it at once.
            if (DataController.User == null || !DataController.User.LoggedIn)
            {
                //Login
                DataController.Login(() =>
                    {
                        if (DataController.User != null && DataController.User.LoggedIn)
                        {
                            DataController.AppInit(UserLoggedInHandler);
                        }
                        else
                        {
                            // The retry closure keeps the original sender and arguments, so
                            // pressing retry on the connection error reruns this whole check from
                            // the top.
                            UIStateErrorConnection.RetryAction = () => GameUIEventsOnPostClicked(sender, eventArgs);
                            GameUIState.SetStateError(UIStatesError.Connection);
                        }
                    });
            }
            else if (!DataController.Initialized)
            {
                //App Init
                DataController.AppInit(UserLoggedInHandler);
            }
            else
            {
                UserLoggedInHandler();
            }     
        }

        private void UserLoggedInHandler()
        {
            if (!SocialController.IsLoggedIntoFacebook || !SocialController.HasFacebookPermissions)
            {
                SocialController.LoginFacebook(FacebookLoginHandler);
            }
            else
            {
                SocialController.PostFacebook(SocialController.ProcessedFacebookAngelShareText,
                    SocialController.FacebookBitlyLink, SocialController.FacebookBitlyLinkName, FacebookPostHandler);
            }
        }

        /// <summary>
        /// A refused Facebook login still calls FacebookPostHandler, so the player moves on to the
        /// spin fetch without posting.
        /// </summary>
        private void FacebookLoginHandler(bool success)
        {
            if (success)
            {
                SocialController.PostFacebook(SocialController.ProcessedFacebookAngelShareText,
                    SocialController.FacebookBitlyLink, SocialController.FacebookBitlyLinkName, FacebookPostHandler);
            }
            else
            {
                FacebookPostHandler(true);
            }

        }

        private void FacebookPostHandler(bool success)
        {
            // Whatever the post outcome, a spin is requested for the last conversation choice and
            // the current interaction id. The returned record is loaded into the wheel, and then
            // the main layer moves to WellDone.
            DataController.GetSpin(UIStateConversationChoice.LastConversationChoice,
                ConversationController.CurrentInteraction.interaction_id, (SpinRecord sr) =>
                {
                    //On refresh spin call
                    Game.UI.Elements.Wheel.SetSpinRecord(sr);

                    GameUIState.SetStateMain(UIStatesMain.WellDone);
                });
        }

        private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
        {
            // Back always returns to the angel share screen, not to a stored previous state.
            GameUIState.SetStateMain(UIStatesMain.ShareAngel);
        }
    }
}
