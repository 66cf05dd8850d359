/*
 * Turns clicks on buttons assigned in the Unity inspector into static events that any code can
 * subscribe to. In Awake, one private static handler per button list is attached to the Clicked
 * event of every button in that list. Each handler then re-raises its matching public static event
 * with the same sender and args, so listeners never need a reference to the buttons or to this
 * component. OnDestroy detaches the same handlers from the same lists, so each pair of wire and
 * unwire calls must stay matched. The events are static, so all instances of the component share
 * them, and subscriptions made by listeners are not cleared when an instance is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	namespace UI
	{
		/// <summary>
		/// Attaches and detaches handlers; holds no per-click state. If two instances list the same
		/// button, that button gets the handler twice, because += adds a duplicate delegate. A
		/// single click then raises the static event twice.
		/// </summary>
		public class GameUIEvents : MonoBehaviour
		{
			#region Events

			/// <summary>
			/// Each event is null until something subscribes. It is raised with the sender and
			/// EventArgs that the button's Clicked event passed, unchanged. Listeners should remove
			/// themselves when they go away, since a static event keeps every subscriber reachable.
			/// </summary>
			public static event EventHandler AgreeClicked;
			public static event EventHandler BackClicked;
			public static event EventHandler BackModalClicked;
			public static event EventHandler BankClicked;
			public static event EventHandler CameraClicked;
			public static event EventHandler ClaimNowClicked;
			public static event EventHandler CloseClicked;
			public static event EventHandler CloseModalClicked;
			public static event EventHandler EcardClicked;
			public static event EventHandler FacebookClicked;
			public static event EventHandler GalleryClicked;
			public static event EventHandler HelpClicked;
			public static event EventHandler TermsHereClicked;
			public static event EventHandler MainMenuClicked;
			public static event EventHandler NextClicked;
			public static event EventHandler NextModalClicked;
			public static event EventHandler NoClicked;
			public static event EventHandler PlayClicked;
			public static event EventHandler PostClicked;
			public static event EventHandler RedeemClicked;
			public static event EventHandler RetryClicked;
			public static event EventHandler SaveAndCloseClicked;
			public static event EventHandler ShareClicked;
			public static event EventHandler TwitterClicked;
			public static event EventHandler SpinClicked;
			public static event EventHandler TakePhotoClicked;
			public static event EventHandler TweetClicked;
			public static event EventHandler VoucherRedeemedClicked;
			public static event EventHandler YesClicked;
			public static event EventHandler AngelChoiceClicked;
			public static event EventHandler DevilChoiceClicked;
			public static event EventHandler FindAnotherTriggerClicked;
			public static event EventHandler BackConvoClicked;
			public static event EventHandler BackErrorClicked;
			
			#endregion
			
			#region Variables

			/// <summary>
			/// Each list may hold any number of buttons, and all of them route to the same static
			/// event. An empty list wires nothing. Null entries are logged and skipped. The list
			/// itself must be non-null, because foreach over a null list throws a
			/// NullReferenceException.
			/// </summary>
			[SerializeField]
			private List<EventButton> m_Agree;

			[SerializeField]
			private List<EventButton> m_Back;

			[SerializeField]
			private List<EventButton> m_BackModal;

			[SerializeField]
			private List<EventButton> m_Bank;

			[SerializeField]
			private List<EventButton> m_Camera;

			[SerializeField]
			private List<EventButton> m_ClaimNow;

			[SerializeField]
			private List<EventButton> m_Close;

			[SerializeField]
			private List<EventButton> m_CloseModal;

			[SerializeField]
			private List<EventButton> m_Ecard;

			[SerializeField]
			private List<EventButton> m_Facebook;

			[SerializeField]
			private List<EventButton> m_Gallery;

			[SerializeField]
			private List<EventButton> m_Help;

			[SerializeField]
			private List<EventButton> m_TermsHere;

			[SerializeField]
			private List<EventButton> m_MainMenu;

			[SerializeField]
			private List<EventButton> m_Next;

			[SerializeField]
			private List<EventButton> m_NextModal;

			[SerializeField]
			private List<EventButton> m_No;

			[SerializeField]
			private List<EventButton> m_Play;

			[SerializeField]
			private List<EventButton> m_Post;

			[SerializeField]
			private List<EventButton> m_Redeem;

			[SerializeField]
			private List<EventButton> m_Retry;

			[SerializeField]
			private List<EventButton> m_SaveAndClose;

			[SerializeField]
			private List<EventButton> m_Share;

			[SerializeField]
			private List<EventButton> m_Twitter;

			[SerializeField]
			private List<EventButton> m_Spin;

			[SerializeField]
			private List<EventButton> m_TakePhoto;

			[SerializeField]
			private List<EventButton> m_Tweet;

			[SerializeField]
			private List<EventButton> m_VoucherRedeemed;
			
			[SerializeField]
			private List<EventButton> m_Yes;

			/// <summary>
			/// This field name ends in Clicked, unlike its neighbours. It is the list of buttons,
			/// not the event: it feeds AngelChoiceHandler, which raises AngelChoiceClicked.
			/// </summary>
			[SerializeField]
			private List<EventButton> m_AngelChoiceClicked;

			/// <summary>
			/// As with the field above, this list of buttons feeds DevilChoiceHandler, which raises
			/// DevilChoiceClicked.
			/// </summary>
			[SerializeField]
			private List<EventButton> m_DevilChoiceClicked;

			[SerializeField]
			private List<EventButton> m_FindAnotherTrigger;

			[SerializeField]
			private List<EventButton> m_BackConvo;

			[SerializeField]
			private List<EventButton> m_BackError;

			#endregion

			#region Monobehaviour

			/// <summary>
			/// Runs once when Unity loads the component, so the buttons are wired before any Start
			/// or user input. The lists are independent, so the order of these calls does not
			/// matter. A button placed in two lists gets both handlers and raises both events on
			/// one click.
			/// </summary>
			private void Awake()
			{
				WireUpButtonEvent(m_Agree, AgreeHandler);
				WireUpButtonEvent(m_Back, BackHandler);
				WireUpButtonEvent(m_BackModal, BackModalHandler);
				WireUpButtonEvent(m_Bank, BankHandler);
				WireUpButtonEvent(m_Camera, CameraHandler);
				WireUpButtonEvent(m_ClaimNow, ClaimNowHandler);
				WireUpButtonEvent(m_Close, CloseHandler);
				WireUpButtonEvent(m_CloseModal, CloseModalHandler);
				WireUpButtonEvent(m_Ecard, EcardHandler);
				WireUpButtonEvent(m_Facebook, FacebookHandler);
				WireUpButtonEvent(m_Gallery, GalleryHandler);
				WireUpButtonEvent(m_Help, HelpHandler);
				WireUpButtonEvent(m_TermsHere, TermsHereHandler);
				WireUpButtonEvent(m_MainMenu, MainMenuHandler);
				WireUpButtonEvent(m_Next, NextHandler);
				WireUpButtonEvent(m_NextModal, NextModalHandler);
				WireUpButtonEvent(m_No, NoHandler);
				WireUpButtonEvent(m_Play, PlayHandler);
				WireUpButtonEvent(m_Post, PostHandler);
				WireUpButtonEvent(m_Redeem, RedeemHandler);
				WireUpButtonEvent(m_Retry, RetryHandler);
				WireUpButtonEvent(m_SaveAndClose, SaveAndCloseHandler);
				WireUpButtonEvent(m_Share, ShareHandler);
				WireUpButtonEvent(m_Twitter, TwitterHandler);
				WireUpButtonEvent(m_Spin, SpinHandler);
				WireUpButtonEvent(m_TakePhoto, TakePhotoHandler);
				WireUpButtonEvent(m_Tweet, TweetHandler);
				WireUpButtonEvent(m_VoucherRedeemed, VoucherRedeemedHandler);
				WireUpButtonEvent(m_Yes, YesHandler);
				WireUpButtonEvent(m_AngelChoiceClicked, AngelChoiceHandler);
				// DevilChoiceHandler raises DevilChoiceClicked. Renaming the method requires the
				// same change in OnDestroy so the unwire still matches.
				WireUpButtonEvent(m_DevilChoiceClicked, DevilChoiceHandler);
				WireUpButtonEvent(m_FindAnotherTrigger, FindAnotherTriggerHandler);
				WireUpButtonEvent(m_BackConvo, BackConvoHandler);
				WireUpButtonEvent(m_BackError, BackErrorHandler);
			}

			/// <summary>
			/// Mirrors Awake call for call, so buttons that outlive this object stop routing clicks
			/// to the static events. Removing a handler that was never added leaves the button's
			/// invocation list unchanged. A list changed between Awake and OnDestroy can therefore
			/// leave handlers attached to buttons that were added to it, without throwing an error.
			/// </summary>
			private void OnDestroy()
			{
				UnwireButtonEvent(m_Agree, AgreeHandler);
				UnwireButtonEvent(m_Back, BackHandler);
				UnwireButtonEvent(m_BackModal, BackModalHandler);
				UnwireButtonEvent(m_Bank, BankHandler);
				UnwireButtonEvent(m_Camera, CameraHandler);
				UnwireButtonEvent(m_ClaimNow, ClaimNowHandler);
				UnwireButtonEvent(m_Close, CloseHandler);
				UnwireButtonEvent(m_CloseModal, CloseModalHandler);
				UnwireButtonEvent(m_Ecard, EcardHandler);
				UnwireButtonEvent(m_Facebook, FacebookHandler);
				UnwireButtonEvent(m_Gallery, GalleryHandler);
				UnwireButtonEvent(m_Help, HelpHandler);
				UnwireButtonEvent(m_TermsHere, TermsHereHandler);
				UnwireButtonEvent(m_MainMenu, MainMenuHandler);
				UnwireButtonEvent(m_Next, NextHandler);
				UnwireButtonEvent(m_NextModal, NextModalHandler);
				UnwireButtonEvent(m_No, NoHandler);
				UnwireButtonEvent(m_Play, PlayHandler);
				UnwireButtonEvent(m_Post, PostHandler);
				UnwireButtonEvent(m_Redeem, RedeemHandler);
				UnwireButtonEvent(m_Retry, RetryHandler);
				UnwireButtonEvent(m_SaveAndClose, SaveAndCloseHandler);
				UnwireButtonEvent(m_Share, ShareHandler);
				UnwireButtonEvent(m_Twitter, TwitterHandler);
				UnwireButtonEvent(m_Spin, SpinHandler);
				UnwireButtonEvent(m_TakePhoto, TakePhotoHandler);
				UnwireButtonEvent(m_Tweet, TweetHandler);
				UnwireButtonEvent(m_VoucherRedeemed, VoucherRedeemedHandler);
				UnwireButtonEvent(m_Yes, YesHandler);
				UnwireButtonEvent(m_AngelChoiceClicked, AngelChoiceHandler);
				UnwireButtonEvent(m_DevilChoiceClicked, DevilChoiceHandler);
				UnwireButtonEvent(m_FindAnotherTrigger, FindAnotherTriggerHandler);
				UnwireButtonEvent(m_BackConvo, BackConvoHandler);
				UnwireButtonEvent(m_BackError, BackErrorHandler);
			}

			/// <summary>
			/// Subscribes the handler to every non-null button in the sequence. Each handler here
			/// is a static method group, so handler.Method.Name gives its method name for the log,
			/// for example AgreeHandler. Example: for a list of buttonA, null, buttonB, both
			/// buttons are subscribed and one error is logged. The loop does not stop at the null
			/// entry.
			/// </summary>
			private static void WireUpButtonEvent(IEnumerable<EventButton> buttons, EventHandler handler)
			{
				foreach (EventButton button in buttons)
				{
					if (button == null)
					{
						// Logs the problem and skips the entry, so one bad inspector slot does not
						// stop the remaining buttons from being wired.
						Debug.LogError(string.Format("Null event button passed for wire up of event {0}.", handler.Method.Name));
						continue;
					}
					
					button.Clicked += handler;
				}
			}
			
			/// <summary>
			/// Reverse of WireUpButtonEvent, with the same skip-and-log rule for null entries. A
			/// new delegate built from the same static method compares equal to the one added in
			/// Awake, so -= finds and removes one copy of it.
			/// </summary>
			private static void UnwireButtonEvent(IEnumerable<EventButton> buttons, EventHandler handler)
			{
				foreach (EventButton button in buttons)
				{
					if (button == null)
					{
						Debug.LogError(string.Format("Null event button passed for wire up of event {0}.", handler.Method.Name));
						continue;
					}

					// Removes only one occurrence. If the same button appears twice in one list,
					// each pass removes one of the two copies.
					button.Clicked -= handler;
				}
			}

			#endregion

			#region Event Handler

			/// <summary>
			/// Every handler below follows the same pattern. It checks for null first, because
			/// invoking an event with no subscribers throws a NullReferenceException. It then
			/// passes the original sender through, so a listener can tell which button in the list
			/// was clicked.
			/// </summary>
			private static void AgreeHandler(object sender, EventArgs args)
			{
				if (AgreeClicked != null) {
					AgreeClicked(sender, args);
				}
			}
			
			/// <summary>
			/// Back-style buttons are split across separate events (Back, BackModal, BackConvo,
			/// BackError). Listeners subscribe only to the one for their own screen, and a click on
			/// one does not raise the others.
			/// </summary>
			private static void BackHandler(object sender, EventArgs args)
			{
				if (BackClicked != null) {
					BackClicked(sender, args);
				}
			}
			
			private static void BackModalHandler(object sender, EventArgs args)
			{
				if (BackModalClicked != null) {
					BackModalClicked(sender, args);
				}
			}
			
			private static void BankHandler(object sender, EventArgs args)
			{
				if (BankClicked != null) {
					BankClicked(sender, args);
				}
			}
			
			private static void CameraHandler(object sender, EventArgs args)
			{
				if (CameraClicked != null) {
					CameraClicked(sender, args);
				}
			}

			private static void ClaimNowHandler(object sender, EventArgs args)
			{
				if (ClaimNowClicked != null) {
					ClaimNowClicked(sender, args);
				}
			}

			private static void CloseHandler(object sender, EventArgs args)
			{
				if (CloseClicked != null) {
					CloseClicked(sender, args);
				}
			}
			
			private static void CloseModalHandler(object sender, EventArgs args)
			{
				if (CloseModalClicked != null) {
					CloseModalClicked(sender, args);
				}
			}
			
			private static void EcardHandler(object sender, EventArgs args)
			{
				if (EcardClicked != null) {
					EcardClicked(sender, args);
				}
			}

			private static void FacebookHandler(object sender, EventArgs args)
			{
				if (FacebookClicked != null) {
					FacebookClicked(sender, args);
				}
			}

			private static void GalleryHandler(object sender, EventArgs args)
			{
				if (GalleryClicked != null) {
					GalleryClicked(sender, args);
				}
			}

			private static void HelpHandler(object sender, EventArgs args)
			{
				if (HelpClicked != null) {
					HelpClicked(sender, args);
				}
			}
			
			/// <summary>
			/// TermsHereHandler is wired from m_TermsHere and raises TermsHereClicked. The names
			/// follow the same pattern as the other entries, so a search on the base name finds all
			/// five parts.
			/// </summary>
			private static void TermsHereHandler(object sender, EventArgs args)
			{
				if (TermsHereClicked != null) {
					TermsHereClicked(sender, args);
				}
			}

			private static void MainMenuHandler(object sender, EventArgs args)
			{
				if (MainMenuClicked != null) {
					MainMenuClicked(sender, args);
				}
			}
			
			private static void NextHandler(object sender, EventArgs args)
			{
				if (NextClicked != null) {
					NextClicked(sender, args);
				}
			}
			
			private static void NextModalHandler(object sender, EventArgs args)
			{
				if (NextModalClicked != null) {
					NextModalClicked(sender, args);
				}
			}
			
			private static void NoHandler(object sender, EventArgs args)
			{
				if (NoClicked != null) {
					NoClicked(sender, args);
				}
			}
			
			private static void PlayHandler(object sender, EventArgs args)
			{
				if (PlayClicked != null) {
					PlayClicked(sender, args);
				}
			}
			
			private static void PostHandler(object sender, EventArgs args)
			{
				if (PostClicked != null) {
					PostClicked(sender, args);
				}
			}

			private static void RedeemHandler(object sender, EventArgs args)
			{
				if (RedeemClicked != null) {
					RedeemClicked(sender, args);
				}
			}

			private static void RetryHandler(object sender, EventArgs args)
			{
				if (RetryClicked != null) {
					RetryClicked(sender, args);
				}
			}
			
			private static void SaveAndCloseHandler(object sender, EventArgs args)
			{
				if (SaveAndCloseClicked != null) {
					SaveAndCloseClicked(sender, args);
				}
			}
			
			private static void ShareHandler(object sender, EventArgs args)
			{
				if (ShareClicked != null) {
					ShareClicked(sender, args);
				}
			}
			
			private static void TwitterHandler(object sender, EventArgs args)
			{
				if (TwitterClicked != null) {
					TwitterClicked(sender, args);
				}
			}

			private static void SpinHandler(object sender, EventArgs args)
			{
				if (SpinClicked != null) {
					SpinClicked(sender, args);
				}
			}

			private static void TakePhotoHandler(object sender, EventArgs args)
			{
				if (TakePhotoClicked != null) {
					TakePhotoClicked(sender, args);
				}
			}

			private static void TweetHandler(object sender, EventArgs args)
			{
				if (TweetClicked != null) {
					TweetClicked(sender, args);
				}
			}

			/// <summary>
			/// The event name ends in Clicked like the rest, and the field m_VoucherRedeemed feeds
			/// it.
			/// </summary>
			private static void VoucherRedeemedHandler(object sender, EventArgs args)
			{
				if (VoucherRedeemedClicked != null) {
					VoucherRedeemedClicked(sender, args);
				}
			}
			
			private static void YesHandler(object sender, EventArgs args)
			{
				if (YesClicked != null) {
					YesClicked(sender, args);
				}
			}

			/// <summary>
			/// Wired from m_AngelChoiceClicked and paired with DevilChoiceHandler below. The two
			/// raise separate events, so a listener wanting both choices must subscribe to each.
			/// </summary>
			private static void AngelChoiceHandler(object sender, EventArgs args)
			{
				if (AngelChoiceClicked != null) {
					AngelChoiceClicked(sender, args);
				}
			}

			private static void DevilChoiceHandler(object sender, EventArgs args)
			{
				if (DevilChoiceClicked != null) {
					DevilChoiceClicked(sender, args);
				}
			}

			private static void FindAnotherTriggerHandler(object sender, EventArgs args)
			{
				if (FindAnotherTriggerClicked != null) {
					FindAnotherTriggerClicked(sender, args);
				}
			}
			
			private static void BackConvoHandler(object sender, EventArgs args)
			{
				if (BackConvoClicked != null) {
					BackConvoClicked(sender, args);
				}
			}
			
			/// <summary>
			/// Last handler in the set. Adding a new button type means adding all five parts
			/// together: the static event, the serialized list, a handler in this pattern, and
			/// matching calls in both Awake and OnDestroy. If the OnDestroy call is left out, the
			/// button keeps raising the static event after this object is destroyed.
			/// </summary>
			private static void BackErrorHandler(object sender, EventArgs args)
			{
				if (BackErrorClicked != null) {
					BackErrorClicked(sender, args);
				}
			}

			#endregion
		}
	}
}
