/*
 * Plays an interaction's dialog as a sequence of speech items and then hands over to the choice
 * screen. A single instance subscribes to ArTrackable.InteractionChanged, and a non-null marker's
 * ID selects the InteractionRecord. BeginInteraction fills the choice labels and pips, resets the
 * index to -1 and advances to the first item. NextDialogItem and PreviousDialogItem then step
 * through ConversationItems. Stepping past the last item sets both characters to beckon at the
 * user and switches the UI to ConversationChoice. A non-null interaction must be begun before
 * stepping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Data;
using Game.Interaction;
using Game.UI;
using Game.UI.Elements;
using UnityEngine;

namespace Game.Ar
{
	public class ConversationController : MonoBehaviour
	{
		private static ConversationController                             _Instance;
		private        InteractionRecord								  _currentInteraction;
		/// <summary>
		/// Static and flipped after every emotion is set, so the angel and devil always get
		/// opposite directions and each character alternates between items. Starting from Left,
		/// item one gives the angel Left and the devil Right, and item two gives the angel Right
		/// and the devil Left.
		/// </summary>
		private static SpinDirection									  _SpinDirection;
		private        int                                                _currentDialogItemIndex;

		/// <summary>
		/// True only while an interaction's first item loads, so only that item passes snap to the
		/// character calls; every NextDialogItem call clears it.
		/// </summary>
		private bool _snap;

		public static InteractionRecord CurrentInteraction { get { return _Instance._currentInteraction; } }

		private void Awake()
		{
			if ( _Instance != null )
			{
				Debug.LogWarning(string.Format("More than one instance of singleton type {0} exist in scene, destroying.", GetType()));
				// Destroys only this component; returning here keeps the duplicate from
				// subscribing to InteractionChanged.
				Destroy(this);
				return;
			}

			_Instance            = this;
			ArTrackable.InteractionChanged += ArTrackableOnInteractionChanged;
			_SpinDirection = SpinDirection.Left;
		}

		private void Start()
		{
			GameUIElements.ConversationBoxAngel.SetActive(false);
			GameUIElements.ConversationBoxDevil.SetActive(false);
		}

		public static void BeginInteraction( InteractionRecord interaction )
		{
			_Instance._currentInteraction = interaction;
			
			if ( interaction != null )
			{
				GameUIElements.ConversationAngelChoiceLabel.text        = interaction.AngelChoiceText.ToUpper();
				GameUIElements.ConversationDevilChoiceLabel.text        = interaction.DevilChoiceText.ToUpper();

				ConversationWindow.InitializePips(interaction.ConversationItems); 
				
				// Set to -1 so that the NextDialogItem call below lands on item 0.
				_Instance._currentDialogItemIndex = -1;
				_Instance._snap = true;
				NextDialogItem();
			}
		}

		public static void NextDialogItem()
		{
			// With no items, -1 + 1 < 0 is false, so an empty interaction goes straight to the
			// choice state.
			if (_Instance._currentDialogItemIndex + 1 < _Instance._currentInteraction.ConversationItems.Length)
			{
				_Instance._currentDialogItemIndex++;
				var dialogItem = _Instance._currentInteraction.ConversationItems[_Instance._currentDialogItemIndex];
				_Instance.LoadDialogItem(dialogItem, _Instance._snap);

				ConversationWindow.ActivatePip(_Instance._currentDialogItemIndex, _Instance._currentInteraction.ConversationItems[_Instance._currentDialogItemIndex].TalkingCharacter);
			}
			else
			{
				Character.EndTalkGlobal(CharacterType.Angel);
				Character.EndTalkGlobal(CharacterType.Devil);

				Character.SetEmotionGlobal(CharacterType.Angel, CharacterEmotion.Beckoning, _SpinDirection, false);
				_SpinDirection = _SpinDirection == SpinDirection.Left ? SpinDirection.Right : SpinDirection.Left;
				Character.SetEmotionGlobal(CharacterType.Devil, CharacterEmotion.Beckoning, _SpinDirection, false);
				
				Character.SetLookTargetGlobal(CharacterType.Angel, CharacterTarget.User, false);
				Character.SetLookTargetGlobal(CharacterType.Devil, CharacterTarget.User, false);
				
				GameUIState.SetStateMain(UIStatesMain.ConversationChoice);
			}

			_Instance._snap = false;
		}

		public static void PreviousDialogItem()
		{
			// At index 0 this does nothing; otherwise the pip of the item just left, at index + 1,
			// is turned off.
			if( _Instance._currentDialogItemIndex > 0)
			{
				_Instance._currentDialogItemIndex--;
				var dialogItem = _Instance._currentInteraction.ConversationItems[_Instance._currentDialogItemIndex];
				_Instance.LoadDialogItem( dialogItem, _Instance._snap);

				ConversationWindow.DeactivatePip(_Instance._currentDialogItemIndex + 1);
			}
		}

		/// <summary>
		/// Waits the given seconds of game time, checking each frame, and then advances one item.
		/// </summary>
		private IEnumerator NextDialogItemTimed( float time )
		{
			var startTime = Time.time;

			while ( Time.time - startTime < time )
			{
				yield return null;
			}

			NextDialogItem();
		}
		
		public void LoadDialogItem( DialogItemRecord item, bool snap )
		{
			if ( item != null )
			{
				// Any speaker value other than Angel is shown as the devil.
				switch ( item.TalkingCharacter )
				{
					case CharacterType.Angel:
						GameUIElements.ConversationLabel.text = "[59d2ff]ANGEL:[-] " + item.Text.ToUpper();
						
						GameUIElements.ConversationBoxAngel.SetActive(true);
						GameUIElements.ConversationBoxDevil.SetActive(false);

						Character.BeginTalkGlobal(CharacterType.Angel);
						Character.EndTalkGlobal(CharacterType.Devil);
					break;
					
					default:
						GameUIElements.ConversationLabel.text = "[ff5959]DEVIL:[-] " + item.Text.ToUpper();

						GameUIElements.ConversationBoxAngel.SetActive(false);
						GameUIElements.ConversationBoxDevil.SetActive(true);

						Character.BeginTalkGlobal(CharacterType.Devil);
						Character.EndTalkGlobal(CharacterType.Angel);
					break;
				}
				
				Character.SetEmotionGlobal(CharacterType.Angel, item.AngelEmotion, _SpinDirection, snap);
				_SpinDirection = _SpinDirection == SpinDirection.Left ? SpinDirection.Right : SpinDirection.Left;
				Character.SetEmotionGlobal(CharacterType.Devil, item.DevilEmotion, _SpinDirection, snap);
				
				Character.SetLookTargetGlobal(CharacterType.Angel, item.AngelTarget, snap);
				Character.SetLookTargetGlobal(CharacterType.Devil, item.DevilTarget, snap);

				GameUIElements.RebuildPanels();
			}
		}

		private void ArTrackableOnInteractionChanged( MarkerBehaviour marker )
		{
			if (marker == null)
			{
				return;
			}
			
			// Begin an interaction with this marker
			var interaction = InteractionRecord.GetInteraction(marker.Marker.MarkerID);
			
			BeginInteraction(interaction);
		}
	}
}
