/*
 * Live AR search screen. It shows the AR, searching, photo notification and hint containers and
 * waits for a tracked marker. A found marker is stored as the interaction marker and the main
 * state moves to Conversation. Camera takes a screenshot and stays here. Help opens help page 1 on
 * the separate help channel. Back goes Home.
 */
using System;
using Game.Ar;
using Game.Gui;

namespace Game.UI
{
  public class UIStateSearch : UIState
  {
    public override void Enter()
    {
      GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
      GameUIEvents.CameraClicked += GameUIEventsOnCameraClicked;
      GameUIEvents.HelpClicked += GameUIEventsOnHelpClicked;

      // The marker event is hooked like the clicks and removed in Exit, so a marker found after
      // leaving does not switch states.
      ArTrackable.InstanceFound += ArTrackableOnInstanceFound;

      GameUIContainers.ARMain.SetActive(true);
      GameUIContainers.Searching.SetActive(true);
      GameUIContainers.PhotoTakenNotification.SetActive(true);
      GameUIContainers.SearchingHint.SetActive(true);
    }

    public override void Exit()
    {
      GameUIContainers.ARMain.SetActive(false);
      GameUIContainers.Searching.SetActive(false);
      GameUIContainers.PhotoTakenNotification.SetActive(false);
      GameUIContainers.SearchingHint.SetActive(false);

      GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
      GameUIEvents.CameraClicked -= GameUIEventsOnCameraClicked;
      GameUIEvents.HelpClicked -= GameUIEventsOnHelpClicked;

      ArTrackable.InstanceFound -= ArTrackableOnInstanceFound;
    }

    private void ArTrackableOnInstanceFound( MarkerBehaviour marker )
    {
      ArTrackable.SetInteractionMarker(marker);
      GameUIState.SetStateMain(UIStatesMain.Conversation);
    }

    private void GameUIEventsOnHelpClicked( object sender, EventArgs eventArgs )
    {
      // Only the help channel changes here, so the search main state is left as it is.
      GameUIState.SetStateHelp(UIStatesHelp.SearchPage1);
    }

    private void GameUIEventsOnCameraClicked( object sender, EventArgs eventArgs )
    {
      ScreenShotController.TakeScreenshot();
    }

    private void GameUIEventsOnBackClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.Home);
    }
  }
}
