/*
 * Handles the staff code step of redeeming a prize. Next compares the entered code with the
 * staff_redeem_code config value, and a wrong code opens the invalid code step. A right code goes
 * straight to Enjoy for a record with a positive redeem_time. Otherwise it checks GPS and hotel
 * location and asks the server to redeem SureRedeem.SpinRecord. Back restores the previous main
 * screen and closes the redeem layer.
 */
using System;
using System.Linq;
using PelviVio.Core;
using UnityEngine;
using Game.Data;
using Game.UI.Elements;
using Game.Interaction;

namespace Game.UI
{
    public class UIStateRedeemCode : UIState
    {
        public override void Enter()
        {
            GameUIContainers.RedeemCode.SetActive(true);
            // Cleared on each entry so a code typed earlier is not carried over.
            RedeemCode.Code = string.Empty;

            GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
            GameUIEvents.NextClicked += GameUIEventsOnNextClicked;
        }

        public override void Exit()
        {
            GameUIContainers.RedeemCode.SetActive(false);

            GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
            GameUIEvents.NextClicked -= GameUIEventsOnNextClicked;   
        }

        private void GameUIEventsOnNextClicked(object sender, EventArgs eventArgs)
        {
            // The comparison is exact and case-sensitive against the config value.
            if (RedeemCode.Code == ConfigRecord.GetConfig("staff_redeem_code").value)
            {
                // A positive redeem_time skips the location checks and the server call.
                if(SureRedeem.SpinRecord.redeem_time > 0)
                {
                    GameUIState.SetStateRedeem(UIStatesRedeem.Enjoy);
                }
                else
                {
                    if (!LocationController.IsActive)
                    {
                        // The closure reruns this handler from the code comparison, so a retry
                        // after a GPS or location error repeats every check.
                        UIStateErrorGpsRedeem.RetryAction = () => GameUIEventsOnNextClicked(sender, eventArgs);
                        GameUIState.SetStateError(UIStatesError.GpsRedeem);
                        return;
                    }

                    if (!LocationController.IsAtHotel)
                    {
                        UIStateErrorLocation.RetryAction = () => GameUIEventsOnNextClicked(sender, eventArgs);
                        GameUIState.SetStateError(UIStatesError.Location);
                        return;
                    }

                    DataController.RedeemPrize(SureRedeem.SpinRecord, (SpinRecord sr) =>
                        {
                            // On success an email notification is sent for the returned record
                            // before Enjoy shows.
                            if (sr != null)
                            {
                                LocationController.SendEmailNotification(sr);
                                GameUIState.SetStateRedeem(UIStatesRedeem.Enjoy);
                            }
                            else if (DataController.LastError.ToLower() == "invalid_spin")
                            {
                                // For an invalid_spin error, the local record is switched to the
                                // prize info whose name is "unlucky" (compared in lower case) and
                                // then saved; First throws if no such prize info exists. The main
                                // layer then returns to Redeem, the redeem layer closes and the
                                // invalid spin error shows.
                                SureRedeem.SpinRecord.prize_info = PrizeInfoRecord.GetPrizeInfos().First(
                                    pi => pi.name.ToLower() == "unlucky").prize_info_id;
                                SpinRecord.SaveData();

                                GameUIState.SetStateMain(UIStatesMain.Redeem);
                                GameUIState.SetStateRedeem(UIStatesRedeem.None);
                                GameUIState.SetStateError(UIStatesError.InvalidSpin);
                            }
                            else
                            {
                                // Any other failure goes back to the prize list with a connection
                                // error, and no retry action is set here.
                                GameUIState.SetStateMain(UIStatesMain.Redeem);
                                GameUIState.SetStateRedeem(UIStatesRedeem.None);
                                GameUIState.SetStateError(UIStatesError.Connection);
                            }
                        });
                }

            }
            else
            {
                GameUIState.SetStateRedeem(UIStatesRedeem.InvalidCode);
            }
        }

        private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
        {
            // The main layer goes back to whatever screen was current before, and the redeem layer
            // is then closed.
            GameUIState.SetStateMain(GameUIState.PreviousMainState);
            GameUIState.SetStateRedeem(UIStatesRedeem.None);
        }
    }
}
