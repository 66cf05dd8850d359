/*
 * Terms acceptance screen. Agree stores agreed_to_terms as true before going Home, and that stored
 * flag is what lets the splash screen skip this step on later runs. The terms link opens the terms
 * of service and stays on this screen.
 */
using System;
using PelviVio.Data;

namespace Game.UI
{
  public class UIStateTermsAndConditions : UIState
  {
    public override void Enter()
    {
      GameUIEvents.TermsHereClicked += GameUIEventsOnTermsHereClicked;
      GameUIEvents.AgreeClicked += GameUIEventsOnAgreeClicked;

      GameUIContainers.TermsAndConditions.SetActive(true);
    }

    public override void Exit()
    {
      GameUIEvents.TermsHereClicked -= GameUIEventsOnTermsHereClicked;
      GameUIEvents.AgreeClicked -= GameUIEventsOnAgreeClicked;

      GameUIContainers.TermsAndConditions.SetActive(false);
    }

    private void GameUIEventsOnAgreeClicked( object sender, EventArgs eventArgs )
    {
      PelviVio.Data.Data.SetBool("agreed_to_terms", true);
      GameUIState.SetStateMain(UIStatesMain.Home);
    }

    private void GameUIEventsOnTermsHereClicked( object sender, EventArgs eventArgs )
    {
      DataController.OpenTermsOfService();
    }
  }
}
