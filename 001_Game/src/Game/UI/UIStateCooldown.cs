/*
 * Shows the cooldown screen over the rose background while it is the active state, offering a
 * return to the Home state or to the Search state. Enter adds both click handlers and Exit removes
 * them, so the buttons respond only while this screen is showing.
 */
using System;

namespace Game.UI
{
	public class UIStateCooldown : UIState 
	{
		public override void Enter()
		{
			GameUIEvents.MainMenuClicked += GameUIEventsOnMainMenuClicked;
			GameUIEvents.FindAnotherTriggerClicked += GameUIEventsOnFindAnotherTriggerClicked;
			GameUIContainers.BackgroundRose.SetActive(true);
			GameUIContainers.Cooldown.SetActive(true);
		}

		public override void Exit()
		{
			GameUIContainers.BackgroundRose.SetActive(false);
			GameUIContainers.Cooldown.SetActive(false);
			
			GameUIEvents.MainMenuClicked -= GameUIEventsOnMainMenuClicked;
			GameUIEvents.FindAnotherTriggerClicked -= GameUIEventsOnFindAnotherTriggerClicked;
		}
		
		private void GameUIEventsOnFindAnotherTriggerClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateMain(UIStatesMain.Search);
		}

		private void GameUIEventsOnMainMenuClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateMain(UIStatesMain.Home);
		}
	}
}
