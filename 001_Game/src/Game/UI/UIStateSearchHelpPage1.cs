/*
 * First page of the searching tutorial, shown on the help channel. Next moves to page 2. Close
 * sets the help channel to None, whose Exit here hides the page.
 */
using System;

namespace Game.UI
{
  public class UIStateSearchHelpPage1 : UIState
  {
    public override void Enter()
    {
      GameUIEvents.CloseModalClicked += GameUIEventsOnCloseClicked;
      GameUIEvents.NextModalClicked += GameUIEventsOnNextClicked;

      GameUIContainers.SearchingTutorialPage1.SetActive(true);
    }

    public override void Exit()
    {
      GameUIEvents.CloseModalClicked -= GameUIEventsOnCloseClicked;
      GameUIEvents.NextModalClicked -= GameUIEventsOnNextClicked;

      GameUIContainers.SearchingTutorialPage1.SetActive(false);
    }

    private void GameUIEventsOnNextClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateHelp(UIStatesHelp.SearchPage2);
    }

    private void GameUIEventsOnCloseClicked( object sender, EventArgs eventArgs )
    {
      // Closing touches only the help channel, not the main state.
      GameUIState.SetStateHelp(UIStatesHelp.None);
    }
  }
}
