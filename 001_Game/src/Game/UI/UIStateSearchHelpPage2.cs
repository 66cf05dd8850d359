/*
 * Second tutorial page. The modal Back returns to page 1, and Next ends the tutorial by setting
 * the help channel to None. This page listens for no Close click.
 */
using System;

namespace Game.UI
{
  public class UIStateSearchHelpPage2 : UIState
  {
    public override void Enter()
    {
      GameUIEvents.BackModalClicked += GameUIEventsOnBackClicked;
      GameUIEvents.NextModalClicked += GameUIEventsOnNextClicked;

      GameUIContainers.SearchingTutorialPage2.SetActive(true);
    }

    public override void Exit()
    {
      GameUIEvents.BackModalClicked -= GameUIEventsOnBackClicked;
      GameUIEvents.NextModalClicked -= GameUIEventsOnNextClicked;

      GameUIContainers.SearchingTutorialPage2.SetActive(false);
    }

    private void GameUIEventsOnNextClicked( object sender, EventArgs eventArgs )
    {
      // Next is the last step here, so it closes help instead of advancing.
      GameUIState.SetStateHelp(UIStatesHelp.None);
    }

    private void GameUIEventsOnBackClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateHelp(UIStatesHelp.SearchPage1);
    }
  }
}
