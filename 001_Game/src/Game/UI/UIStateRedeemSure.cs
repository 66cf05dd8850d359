/*
 * Confirmation modal for redeeming a prize, shown on the redeem channel. Confirming moves that
 * channel to the code screen. The modal back button closes the flow.
 */
using System;

namespace Game.UI
{
  public class UIStateRedeemSure : UIState
  {
    public override void Enter()
    {
      GameUIContainers.SureRedeem.SetActive(true);

      GameUIEvents.BackModalClicked += GameUIEventsOnBackClicked;
      GameUIEvents.VoucherRedeemedClicked += GameUIEventsOnVoucherRedeemedClicked;
    }

    public override void Exit()
    {
      GameUIContainers.SureRedeem.SetActive(false);

      GameUIEvents.BackModalClicked -= GameUIEventsOnBackClicked;
      GameUIEvents.VoucherRedeemedClicked -= GameUIEventsOnVoucherRedeemedClicked;
    }

    private void GameUIEventsOnVoucherRedeemedClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateRedeem(UIStatesRedeem.Code);
    }

    private void GameUIEventsOnBackClicked( object sender, EventArgs eventArgs )
    {
      // The main and redeem states are separate channels, so closing needs both calls: the main
      // state goes back to the one recorded as previous, and the redeem channel is cleared.
      GameUIState.SetStateMain(GameUIState.PreviousMainState);
      GameUIState.SetStateRedeem(UIStatesRedeem.None);
    }
  }
}
