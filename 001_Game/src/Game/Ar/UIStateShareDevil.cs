/*
 * Devil twin of the angel share screen. Enter shows the devil background and share panel and hooks
 * the Facebook, Twitter and No clicks. Each click sends the main state to the devil variant of
 * that screen. Exit hides the panels and unhooks the handlers.
 */
using System;
using Game.UI;
using Game.UI.Elements;

namespace Game.Ar
{
  public class UIStateShareDevil : UIState
  {
    public override void Enter()
    {
      // Exit removes each handler added here, so a later click on a shared button cannot also fire
      // this state's handler.
      GameUIEvents.FacebookClicked += GameUIEventsOnFacebookClicked;
      GameUIEvents.TwitterClicked += GameUIEventsOnTwitterClicked;
      GameUIEvents.NoClicked += GameUIEventsOnNoClicked;

      GameUIContainers.BackgroundDevil.SetActive(true);
      GameUIContainers.ShareDevil.SetActive(true);
    }

    public override void Exit()
    {
      GameUIContainers.BackgroundDevil.SetActive(false);
      GameUIContainers.ShareDevil.SetActive(false);

      GameUIEvents.FacebookClicked -= GameUIEventsOnFacebookClicked;
      GameUIEvents.TwitterClicked -= GameUIEventsOnTwitterClicked;
      GameUIEvents.NoClicked -= GameUIEventsOnNoClicked;
    }

    private void GameUIEventsOnNoClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.NoShareDevil);
    }

    private void GameUIEventsOnTwitterClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.TweetDevil);
    }

    private void GameUIEventsOnFacebookClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.FacebookDevil);
    }
  }
}
