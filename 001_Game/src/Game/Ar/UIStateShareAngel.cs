/*
 * Shows the angel result with a choice of sharing. Enter turns on the angel background and share
 * panel and listens for the Facebook, Twitter and No clicks. Each click moves the main state to
 * the matching angel screen. Exit hides both containers and removes the same three handlers.
 */
using System;
using Game.UI;
using Game.UI.Elements;

namespace Game.Ar
{
  public class UIStateShareAngel : UIState
  {
    public override void Enter()
    {
      // These handlers are removed again in Exit, so clicks reach this state only while it is the
      // active main state.
      GameUIEvents.FacebookClicked += GameUIEventsOnFacebookClicked;
      GameUIEvents.TwitterClicked += GameUIEventsOnTwitterClicked;
      GameUIEvents.NoClicked += GameUIEventsOnNoClicked;

      GameUIContainers.BackgroundAngel.SetActive(true);
      GameUIContainers.ShareAngel.SetActive(true);
    }

    public override void Exit()
    {
      GameUIContainers.BackgroundAngel.SetActive(false);
      GameUIContainers.ShareAngel.SetActive(false);

      GameUIEvents.FacebookClicked -= GameUIEventsOnFacebookClicked;
      GameUIEvents.TwitterClicked -= GameUIEventsOnTwitterClicked;
      GameUIEvents.NoClicked -= GameUIEventsOnNoClicked;
    }

    private void GameUIEventsOnNoClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.NoShareAngel);
    }

    private void GameUIEventsOnTwitterClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.TweetAngel);
    }

    private void GameUIEventsOnFacebookClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.FacebookAngel);
    }
  }
}
