/*
 * Splash screen. Its Next click reads the stored agreed_to_terms flag, which defaults to false. It
 * goes Home when the flag is set and to the terms screen otherwise, so the terms appear until they
 * are accepted once.
 */
using System;
using PelviVio.Data;

namespace Game.UI
{
  public class UIStateSplash : UIState
  {
    public override void Enter()
    {
      GameUIContainers.Splash.SetActive(true);

      GameUIEvents.NextClicked += GameUIEventsOnNextClicked;
    }

    public override void Exit()
    {
      GameUIContainers.Splash.SetActive(false);

      GameUIEvents.NextClicked -= GameUIEventsOnNextClicked;
    }

    private void GameUIEventsOnNextClicked( object sender, EventArgs eventArgs )
    {
      bool agreedToTerms = PelviVio.Data.Data.GetBool("agreed_to_terms", false);
      GameUIState.SetStateMain(agreedToTerms ? UIStatesMain.Home : UIStatesMain.TermsAndConditions);
    }
  }
}
