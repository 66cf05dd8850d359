/*
 * Drives the AR screen where the player picks angel or devil for a conversation, while it is the
 * active UI state. Enter subscribes handlers to static UI and tracking events and shows the AR
 * containers; Exit removes every subscription and hides them, so the handlers react only between
 * those two calls. When a marker other than the interaction marker is found, a yes/no prompt
 * appears and its handlers are added; CloseConversationCancel removes them again on yes, no, lost
 * tracking or Exit. Angel and devil clicks record the choice in a static property and then route
 * through competition, GPS and location checks.
 */
using System;
using Game.Interaction;
using Game.UI;

namespace Game.Ar
{
	public class UIStateConversationChoice : UIState
	{
		/// <summary>
		/// Static so it outlives this state instance; UIStateEnableGps reads it after GPS is turned
		/// on to choose between ShareAngel and ShareDevil.
		/// </summary>
		public static CharacterType LastConversationChoice { get; private set; }

		public override void Enter()
		{
			GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
			GameUIEvents.CameraClicked += GameUIEventsOnCameraClicked;
			GameUIEvents.HelpClicked += GameUIEventsOnHelpClicked;
			
			GameUIEvents.AngelChoiceClicked += GameUIEventsOnAngelChoiceClicked;
			GameUIEvents.DevilChoiceClicked += GameUIEventsOnDevilChoiceClicked;
			GameUIEvents.BackConvoClicked += GameUIEventsOnBackConvoClicked;
			
			ArTrackable.InstanceLost += ArTrackableOnInstanceLost;
			ArTrackable.InstanceFound += ArTrackableOnInstanceFound;

			GameUIContainers.ARMain.SetActive(true);
			GameUIContainers.ARChoice.SetActive(true);
			GameUIContainers.PhotoTakenNotification.SetActive(true);
			GameUIContainers.ConversationPips.SetActive(true);
			// The searching overlay starts visible only when no marker is currently tracked, which
			// this check treats as a marker id of -1.
			GameUIContainers.ConversationSearching.SetActive(ArTrackable.CurrentMarkerId == -1);
		}

		public override void Exit()
		{
			GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
			GameUIEvents.CameraClicked -= GameUIEventsOnCameraClicked;
			GameUIEvents.HelpClicked -= GameUIEventsOnHelpClicked;
			
			GameUIEvents.AngelChoiceClicked -= GameUIEventsOnAngelChoiceClicked;
			GameUIEvents.DevilChoiceClicked -= GameUIEventsOnDevilChoiceClicked;
			GameUIEvents.BackConvoClicked -= GameUIEventsOnBackConvoClicked;
			
			ArTrackable.InstanceLost -= ArTrackableOnInstanceLost;
			ArTrackable.InstanceFound -= ArTrackableOnInstanceFound;
			// Hides the yes/no prompt and drops its Yes/No handlers in case the state is left
			// while the prompt is open; removing a handler that was never added has no effect on a
			// C# event.
			CloseConversationCancel();

			GameUIContainers.ARMain.SetActive(false);
			GameUIContainers.ARChoice.SetActive(false);
			GameUIContainers.PhotoTakenNotification.SetActive(false);
			GameUIContainers.ConversationSearching.SetActive(false);
			GameUIContainers.ConversationPips.SetActive(false);
		}

		private void GameUIEventsOnBackConvoClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateMain(UIStatesMain.Conversation);
		}

		/// <summary>
		/// Finding the marker already chosen for the interaction only hides the search overlay; any
		/// other marker asks whether to switch to it.
		/// </summary>
		private void ArTrackableOnInstanceFound(MarkerBehaviour marker)
		{
			if (marker.Marker.MarkerID == ArTrackable.InteractionMarkerId)
			{
				GameUIContainers.ConversationSearching.SetActive(false);
			}
			else
			{
				GameUIContainers.ConversationCancel.SetActive(true);
				// These subscriptions are undone in CloseConversationCancel, which the yes, no,
				// lost-tracking and Exit paths all call.
				GameUIEvents.YesClicked += GameUIEventsOnYesClicked;
				GameUIEvents.NoClicked += GameUIEventsOnNoClicked;
			}
		}

		private void GameUIEventsOnNoClicked(object sender, EventArgs eventArgs)
		{
			CloseConversationCancel();
		}

		private void GameUIEventsOnYesClicked(object sender, EventArgs eventArgs)
		{
			// Yes adopts the marker now in view as the interaction marker, then returns to the
			// Conversation main state.
			ArTrackable.SetInteractionMarker(ArTrackable.CurrentMarker);
			GameUIContainers.ConversationSearching.SetActive(false);
			
			CloseConversationCancel();
			GameUIState.SetStateMain(UIStatesMain.Conversation);
		}

		private void CloseConversationCancel()
		{
			GameUIEvents.YesClicked -= GameUIEventsOnYesClicked;
			GameUIEvents.NoClicked -= GameUIEventsOnNoClicked;
			
			GameUIContainers.ConversationCancel.SetActive(false);
		}

		/// <summary>
		/// Losing tracking shows the search overlay with the texture for the interaction marker the
		/// player must find again, and dismisses any open switch prompt.
		/// </summary>
		private void ArTrackableOnInstanceLost(MarkerBehaviour marker)
		{
			GameUIContainers.ConversationSearching.SetActive(true);
			UI.Elements.CoasterSearch.SetTexture(ArTrackable.InteractionMarkerId);
			if (GameUIContainers.ConversationCancel.activeSelf)
			{
				GameUIContainers.ConversationCancel.SetActive(false);
				CloseConversationCancel();
			}
		}

		private void GameUIEventsOnHelpClicked(object sender, EventArgs e)
		{
			GameUIState.SetStateHelp(UIStatesHelp.SearchPage1);
		}

		private void GameUIEventsOnCameraClicked(object sender, EventArgs e)
		{
			Gui.ScreenShotController.TakeScreenshot();
		}

		private void GameUIEventsOnBackClicked(object sender, EventArgs e)
		{
			GameUIState.SetStateMain(UIStatesMain.Home);
		}
		
		private void GameUIEventsOnDevilChoiceClicked(object sender, EventArgs eventArgs)
		{
			// Clears the interaction marker before routing, as the angel handler also does.
			ArTrackable.SetInteractionMarker(null);
			LastConversationChoice = CharacterType.Devil;
			// Checks run in order: a past competition end date goes to CompetitionOver, else an
			// inactive location service goes to EnableGps, else being away from the hotel goes to
			// PlayAtHotel. For example, with the competition still running and GPS off, the player
			// lands on EnableGps.
			if (Data.ConfigRecord.CompetitionEndDate < DateTime.Now)
			{
				GameUIState.SetStateMain(UIStatesMain.CompetitionOver);
			}
			else if (!LocationController.IsActive)
			{
				GameUIState.SetStateMain(UIStatesMain.EnableGps);
			}
			else if (!LocationController.IsAtHotel)
			{
				GameUIState.SetStateMain(UIStatesMain.PlayAtHotel);
			}
			else
			{
				// Only when every gate passes does the devil choice lead to ShareDevil, unless
				// the interaction is on cooldown.
				GameUIState.SetStateMain(ConversationController.CurrentInteraction.IsOnCooldown ? UIStatesMain.Cooldown : UIStatesMain.ShareDevil);
			}
		}

		private void GameUIEventsOnAngelChoiceClicked(object sender, EventArgs eventArgs)
		{
			// Same routing as the devil handler; only the recorded choice and the final Share
			// state differ.
			ArTrackable.SetInteractionMarker(null);
			LastConversationChoice = CharacterType.Angel;
			
			if (Data.ConfigRecord.CompetitionEndDate < DateTime.Now)
			{
				GameUIState.SetStateMain(UIStatesMain.CompetitionOver);
			}
			else if (!LocationController.IsActive)
			{
				GameUIState.SetStateMain(UIStatesMain.EnableGps);
			}
			else if (!LocationController.IsAtHotel)
			{
				GameUIState.SetStateMain(UIStatesMain.PlayAtHotel);
			}
			else
			{
				// The angel choice leads to ShareAngel where the devil choice leads to ShareDevil.
				GameUIState.SetStateMain(ConversationController.CurrentInteraction.IsOnCooldown ? UIStatesMain.Cooldown : UIStatesMain.ShareAngel);
			}
		}
	}
}
