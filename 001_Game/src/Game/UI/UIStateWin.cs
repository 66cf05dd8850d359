/*
 * Win screen over the wheel. Claim Now copies the wheel's spin record into SureRedeem, switches
 * the main state to WinIdle and opens the redeem confirmation on the redeem channel. Bank moves
 * the main state to Redeem.
 */
using System;
using Game.Data;
using Game.UI.Elements;

namespace Game.UI
{
  public class UIStateWin : UIState
  {
    public override void Enter()
    {
      GameUIEvents.ClaimNowClicked += GameUIEventsOnClaimNowClicked;
      GameUIEvents.BankClicked += GameUIEventsOnBankClicked;

      GameUIContainers.BackgroundRose.SetActive(true);
      GameUIContainers.Wheel.SetActive(true);
      GameUIContainers.Win.SetActive(true);
    }

    public override void Exit()
    {
      GameUIEvents.ClaimNowClicked -= GameUIEventsOnClaimNowClicked;
      GameUIEvents.BankClicked -= GameUIEventsOnBankClicked;

      GameUIContainers.BackgroundRose.SetActive(false);
      GameUIContainers.Wheel.SetActive(false);
      GameUIContainers.Win.SetActive(false);
    }

    private void GameUIEventsOnBankClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.Redeem);
    }

    private void GameUIEventsOnClaimNowClicked( object sender, EventArgs eventArgs )
    {
      // Copied first because the redeem screens, such as the Twitter share, read the prize from
      // SureRedeem rather than from the wheel.
      SureRedeem.SpinRecord = Wheel.SpinRecord;

      GameUIState.SetStateMain(UIStatesMain.WinIdle);
      GameUIState.SetStateRedeem(UIStatesRedeem.Sure);
    }
  }
}
