/*
 * Wheel spin screen. Enter records which main state came before and listens for Back and for the
 * wheel's begin and complete events. Back is unhooked while the wheel turns and hooked again when
 * it stops. A null prize raises the connection error. Otherwise the prize is stored for the win
 * window and the state moves to Lose or Win.
 */
using System;
using Game.Data;
using Game.UI.Elements;

namespace Game.UI
{
  public class UIStateSpin : UIState
  {
    /// <summary>
    /// Copied on entry, so the Back target reflects the state from before this spin even if the
    /// shared previous state changes later.
    /// </summary>
    private UIStatesMain _previousMain;

    public override void Enter()
    {
      _previousMain = GameUIState.PreviousMainState;

      GameUIEvents.BackClicked += GameUIEventsOnBackClicked;

      Wheel.SpinBegun += WheelOnSpinBegun;
      Wheel.SpinComplete += WheelOnSpinComplete;

      GameUIContainers.BackgroundRose.SetActive(true);
      GameUIContainers.Wheel.SetActive(true);
      GameUIContainers.Spin.SetActive(true);
    }

    public override void Exit()
    {
      GameUIContainers.BackgroundRose.SetActive(false);
      GameUIContainers.Wheel.SetActive(false);
      GameUIContainers.Spin.SetActive(false);

      GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;

      Wheel.SpinBegun -= WheelOnSpinBegun;
      Wheel.SpinComplete -= WheelOnSpinComplete;
    }

    private void GameUIEventsOnBackClicked( object sender, EventArgs eventArgs )
    {
      // Back goes to Redeem when the spin was reached from Redeem, and to WinIdle otherwise.
      GameUIState.SetStateMain(_previousMain == UIStatesMain.Redeem ? UIStatesMain.Redeem : UIStatesMain.WinIdle);
    }

    private void WheelOnSpinBegun()
    {
      GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
    }

    private void WheelOnSpinComplete( PrizeInfoRecord prize )
    {
      GameUIEvents.BackClicked += GameUIEventsOnBackClicked;

      if( prize == null )
      {
        GameUIState.SetStateError(UIStatesError.Connection);
      }
      else
      {
        WinWindow.PrizeInfoRecord = prize;
        // Lowercasing the name makes the unlucky match case-insensitive, so for example "Unlucky"
        // also leads to Lose.
        GameUIState.SetStateMain(prize.name.ToLower() == "unlucky" ? UIStatesMain.Lose : UIStatesMain.Win);
      }
    }
  }
}
