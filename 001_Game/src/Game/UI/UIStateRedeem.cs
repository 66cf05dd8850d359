/*
 * Runs the prize list screen. Enter shows the redeem window, the rose background and the back
 * button, and hooks back and prize clicks. A spinnable prize goes through GPS and hotel checks,
 * and each failure leaves a closure that clicks the same prize again on its error screen. Once the
 * checks pass, it requests the spin and opens the wheel. A redeemable prize is handed to
 * SureRedeem, and the redeem layer opens its confirm step over the idle redeem view.
 */
using System;
using UnityEngine;
using PelviVio.Core;
using Game.UI.Elements;
using Game.Data;
using Game.Interaction;

namespace Game.UI
{
    public class UIStateRedeem : UIState
    {
        public override void Enter()
        {
            GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
            ContainerPrize.Clicked += ContainerPrizeOnClicked;

            GameUIContainers.RedeemWindow.SetActive(true);
            GameUIContainers.BackgroundRose.SetActive(true);

            RedeemWindow.BackButton.SetActive(true);
        }

        public override void Exit()
        {
            GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
            ContainerPrize.Clicked -= ContainerPrizeOnClicked;

            GameUIContainers.RedeemWindow.SetActive(false);
            GameUIContainers.BackgroundRose.SetActive(false);
        }

        /// <summary>
        /// Shows the back button only while the redeem layer holds UIStateNone, and hides it while
        /// any redeem step is open.
        /// </summary>
        private void GameUIStateOnRedeemStateChanged(UIState previousState, UIState currentState)
        {
            if (currentState is UIStateNone)
            {
                RedeemWindow.BackButton.SetActive(true);
            }
            else
            {
                RedeemWindow.BackButton.SetActive(false);
            }
        }


        private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
        {
            GameUIState.SetStateMain(UIStatesMain.Home);
        }


        private void ContainerPrizeOnClicked(ContainerPrize prize)
        {
            // Statuses other than Spinnable and Redeemable match no case, so the click does
            // nothing.
            switch (prize.SpinRecord.Status)
            {
                case SpinStatus.Spinnable:

                    if(!LocationController.IsActive)
                    {
                        // The closure reruns this whole handler, so a retry after the GPS error
                        // checks the location again as well.
                        UIStateErrorGpsRedeem.RetryAction = () => ContainerPrizeOnClicked(prize);
                        GameUIState.SetStateError(UIStatesError.GpsRedeem);
                        return;
                    }
                    //Check Location and continue; location error will return here once permission resolved
                    if (!LocationController.IsAtHotel)
                    {
                        UIStateErrorLocation.RetryAction = () => ContainerPrizeOnClicked(prize);
                        GameUIState.SetStateError(UIStatesError.Location);
                        return;
                    }

                    TryGetSpin(prize);

                    break;

                case SpinStatus.Redeemable:

                    // The record must be set before the redeem layer opens, because the code and
                    // share steps read SureRedeem.SpinRecord.
                    SureRedeem.SpinRecord = prize.SpinRecord;
                    // RedeemIdle keeps the window visible without its back button while the Sure
                    // step sits on the redeem layer.
                    GameUIState.SetStateMain(UIStatesMain.RedeemIdle);
                    GameUIState.SetStateRedeem(UIStatesRedeem.Sure);

                    break;
            }
        }

        private void TryGetSpin(ContainerPrize prize)
        {
            DataController.GetSpin(prize.SpinRecord, (SpinRecord sr) =>
            {
                // A null record means the request failed. The connection error gets a retry that
                // repeats only the fetch, because location was already checked.
                if (sr == null)
                {
                    UIStateErrorConnection.RetryAction = () => TryGetSpin(prize);
                    GameUIState.SetStateError(UIStatesError.Connection);
                    return;
                }

                Elements.Wheel.SetSpinRecord(sr);

                GameUIState.SetStateMain(UIStatesMain.Spin);
            });
        }
    }
}
