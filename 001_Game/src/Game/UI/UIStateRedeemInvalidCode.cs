/*
 * Shows the invalid-code message on the redeem channel. Back returns that channel to the code
 * entry screen, and the resulting Exit hides the message.
 */
using System;
using Game.UI.Elements;

namespace Game.UI
{
  public class UIStateRedeemInvalidCode : UIState
  {
    public override void Enter()
    {
      GameUIContainers.RedeemCodeError.SetActive(true);

      GameUIEvents.BackClicked += GameUIEventsOnBackModalClicked;
    }

    public override void Exit()
    {
      GameUIContainers.RedeemCodeError.SetActive(false);

      GameUIEvents.BackClicked -= GameUIEventsOnBackModalClicked;
    }

    private void GameUIEventsOnBackModalClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateRedeem(UIStatesRedeem.Code);
    }
  }
}
