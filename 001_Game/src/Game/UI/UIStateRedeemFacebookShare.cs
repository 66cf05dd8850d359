/*
 * Posts the redeemed prize to Facebook from the redeem layer. A post click first makes sure the
 * app session is logged in and initialised. It then logs into Facebook if the session or
 * permissions are missing and posts text built from the prize info of SureRedeem.SpinRecord.
 * Whatever happens with Facebook, the flow ends by restoring the previous main screen and closing
 * the redeem layer. Back returns to the Enjoy step.
 */
using System;
using PelviVio.Core;
using Game.UI.Elements;
using Game.Data;
using Game.Interaction;

namespace Game.UI
{
    public class UIStateRedeemFacebookShare : UIState
    {
        public override void Enter()
        {
            GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
            GameUIEvents.PostClicked += GameUIEventsOnPostClicked;

            GameUIContainers.WinShareFacebook.SetActive(true);
        }

        public override void Exit()
        {
            GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
            GameUIEvents.PostClicked -= GameUIEventsOnPostClicked;

            GameUIContainers.WinShareFacebook.SetActive(false);
        }

        private void GameUIEventsOnPostClicked(object sender, EventArgs eventArgs)
        {
            // Not logged in goes through Login then AppInit, logged in but uninitialised goes
            // through AppInit, and a ready session goes straight to UserLoggedInHandler.
            if(DataController.User == null || !DataController.User.LoggedIn)
            {
                //Login
                DataController.Login(() =>
                    {
                        if(DataController.User != null && DataController.User.LoggedIn)
                        {
                            DataController.AppInit(UserLoggedInHandler);
                        }
                        else
                        {
                            // The closure keeps the original arguments, so retrying from the
                            // connection error repeats the whole check.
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
                // The text is built per prize, so SureRedeem.SpinRecord must still hold the record
                // being redeemed.
                SocialController.PostFacebook(SocialController.ProcessedFacebookWinText(SureRedeem.SpinRecord.PrizeInfo),
                    SocialController.FacebookBitlyLink, SocialController.FacebookBitlyLinkName, FacebookPostHandler);
            }
        }

        private void FacebookLoginHandler(bool success)
        {
            if (success)
            {
                SocialController.PostFacebook(SocialController.ProcessedFacebookWinText(SureRedeem.SpinRecord.PrizeInfo),
                    SocialController.FacebookBitlyLink, SocialController.FacebookBitlyLinkName, FacebookPostHandler);
            }
            else
            {
                // A refused Facebook login skips the post but still leaves the share step through
                // the same exit.
                FacebookPostHandler(true);
            }

        }

        private void FacebookPostHandler(bool success)
        {
            // A previous Win main state becomes WinIdle and other states are restored as they
            // were; for example, Redeem stays Redeem.
            GameUIState.SetStateMain((GameUIState.PreviousMainState == UIStatesMain.Win) ? UIStatesMain.WinIdle : GameUIState.PreviousMainState);
            GameUIState.SetStateRedeem(UIStatesRedeem.None);
        }

        private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
        {
            // Back keeps the main layer and just steps the redeem layer back to Enjoy.
            GameUIState.SetStateRedeem(UIStatesRedeem.Enjoy);
        }
    }
}
