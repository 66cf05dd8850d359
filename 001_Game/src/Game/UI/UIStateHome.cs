/*
 * Drives the home screen. On entry it starts the location service early, clears any ecard photo
 * and dress items, shows the home panel and hooks the play, redeem and ecard buttons. Each button
 * restarts the ecard saved notification and moves the main layer to its screen. Entry also checks
 * the app session, logging in and initialising as needed. A failed login raises the connection
 * error with CheckLogin as its retry.
 */
using System;
using UnityEngine;
using PelviVio.Core;
using Game.UI.Elements;
using Game.Data;
using Game.Interaction;

namespace Game.UI
{
    public class UIStateHome : UIState
    {
        /// <summary>
        /// Set only when a login fails, so later returns to home do not repeat the check on their
        /// own, and a retry comes only from the connection error screen. After a successful login
        /// it stays false, and each Enter reruns CheckLogin, which does nothing once the user is
        /// logged in and initialised.
        /// </summary>
        private bool _attemptedLogin;

        public override void Enter()
        {
            //Start GPS on home, so that is ready for when user goes to play
            LocationController.StartService(null);

            // Both nulls clear any ecard photo left from an earlier visit.
            EcardWindow.SetCurrentPhoto(null,null);

            EcardDressItem.ClearCardDressItems();

            GameUIEvents.PlayClicked += GameUIEventsOnPlayClicked;
            GameUIEvents.RedeemClicked += GameUIEventsOnRedeemClicked;
            GameUIEvents.EcardClicked += GameUIEventsOnEcardClicked;

            GameUIContainers.Home.SetActive(true);

            if (!_attemptedLogin)
            {
                CheckLogin();
            }
        }

        public override void Exit()
        {
            GameUIContainers.Home.SetActive(false);

            GameUIEvents.PlayClicked -= GameUIEventsOnPlayClicked;
            GameUIEvents.RedeemClicked -= GameUIEventsOnRedeemClicked;
            GameUIEvents.EcardClicked -= GameUIEventsOnEcardClicked;
        }

        private void CheckLogin()
        {
            // Not logged in goes through Login then AppInit, and logged in but uninitialised goes
            // through AppInit alone. A ready session needs nothing.
            if (DataController.User == null || !DataController.User.LoggedIn)
            {
                //Login
                DataController.Login(() =>
                    {
                        if (DataController.User != null && DataController.User.LoggedIn)
                        {
                            DataController.AppInit();
                        }
                        else
                        {
                            _attemptedLogin = true;
                            // The retry is CheckLogin itself, so pressing retry repeats the full
                            // login and init check.
                            UIStateErrorConnection.RetryAction = CheckLogin;
                            GameUIState.SetStateError(UIStatesError.Connection);
                        }
                    });
            }
            else if (!DataController.Initialized)
            {
                //App Init
                DataController.AppInit();
            }
        }

        private void GameUIEventsOnEcardClicked(object sender, EventArgs eventArgs)
        {
            // Switching the notification off and then on makes Unity run its disable and enable
            // handling again, so it restarts even if it was already active.
            GameUIContainers.EcardSavedNotification.SetActive(false);
            GameUIContainers.EcardSavedNotification.SetActive(true);

            GameUIState.SetStateMain(UIStatesMain.EcardChoosePhoto);
        }

        private void GameUIEventsOnRedeemClicked(object sender, EventArgs eventArgs)
        {
            GameUIContainers.EcardSavedNotification.SetActive(false);
            GameUIContainers.EcardSavedNotification.SetActive(true);

            GameUIState.SetStateMain(UIStatesMain.Redeem);
        }

        private void GameUIEventsOnPlayClicked(object sender, EventArgs eventArgs)
        {
            GameUIContainers.EcardSavedNotification.SetActive(false);
            GameUIContainers.EcardSavedNotification.SetActive(true);

            GameUIState.SetStateMain(UIStatesMain.Search);
        }
    }
}
