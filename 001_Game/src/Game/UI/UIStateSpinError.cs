/*
 * Error modal for a failed spin. Its error back button sets the error channel to None, which hides
 * the modal through Exit and leaves the main state untouched.
 */
using System;

namespace Game.UI
{
  public class UIStateSpinError : UIState
  {
    public override void Enter()
    {
      GameUIContainers.SpinError.SetActive(true);

      GameUIEvents.BackErrorClicked += GameUIEventsOnBackModalClicked;
    }

    public override void Exit()
    {
      GameUIContainers.SpinError.SetActive(false);
      
      GameUIEvents.BackErrorClicked -= GameUIEventsOnBackModalClicked;
    }

    private void GameUIEventsOnBackModalClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateError(UIStatesError.None);
    }
  }
}
