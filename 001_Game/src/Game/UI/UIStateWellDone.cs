/*
 * Screen offering the main menu, the terms, or a spin. A spin click checks that location services
 * are active and that the player is at the hotel before entering the spin state. A failed check
 * shows the matching error with this same check as its retry action.
 */
using System;

namespace Game.UI
{
  public class UIStateWellDone : UIState
  {
    public override void Enter()
    {
      GameUIEvents.MainMenuClicked += GameUIEventsOnMainMenuClicked;
      GameUIEvents.SpinClicked += GameUIEventsOnSpinClicked;
      GameUIEvents.TermsHereClicked += GameUIEventsOnTermsHereClicked;

      GameUIContainers.BackgroundRose.SetActive(true);
      GameUIContainers.WellDone.SetActive(true);
    }

    public override void Exit()
    {
      GameUIContainers.BackgroundRose.SetActive(false);
      GameUIContainers.WellDone.SetActive(false);

      GameUIEvents.MainMenuClicked -= GameUIEventsOnMainMenuClicked;
      GameUIEvents.SpinClicked -= GameUIEventsOnSpinClicked;
      GameUIEvents.TermsHereClicked -= GameUIEventsOnTermsHereClicked;
    }

    private void GameUIEventsOnTermsHereClicked( object sender, EventArgs eventArgs )
    {
      DataController.OpenTermsOfService();
    }

    private void GameUIEventsOnSpinClicked( object sender, EventArgs eventArgs )
    {
      TryDoSpin();
    }

    /// <summary>
    /// The checks run in order: GPS first, then hotel location. A retry runs both again from the
    /// top, so fixing GPS while away from the hotel leads next to the location error.
    /// </summary>
    private void TryDoSpin()
    {
      if( LocationController.IsActive == false )
      {
        UIStateErrorGpsRedeem.RetryAction = TryDoSpin;
        GameUIState.SetStateError(UIStatesError.GpsRedeem);
      }
      else if( LocationController.IsAtHotel == false )
      {
        UIStateErrorLocation.RetryAction = TryDoSpin;
        GameUIState.SetStateError(UIStatesError.Location);
      }
      else
      {
        GameUIState.SetStateMain(UIStatesMain.Spin);
      }
    }

    private void GameUIEventsOnMainMenuClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.Home);
    }
  }
}
