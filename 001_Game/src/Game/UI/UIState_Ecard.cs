/*
 * Groups the states of the e-card flow: choosing a photo, dressing it, saving or sharing, posting
 * to Facebook or Twitter, and two help pages. Each state adds its click handlers and shows its
 * containers in Enter and reverses both in Exit, so only the active state reacts to shared events
 * such as BackClicked. Photo selection goes through the Etcetera Android plugin, whose static
 * events are added per request and removed on success or cancel. Sharing first ensures a
 * logged-in, initialised data user, then a social login, then posts the last saved e-card image,
 * sending failures to the connection error state with a retry action.
 */
using System;
using Game.Gui;
using Game.UI.Elements;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The dress-up screen; Back asks for confirmation of closing rather than leaving directly, and
	/// Next moves on to save or share.
	/// </summary>
	public class UIStateEcardBuild : UIState
	{
		public override void Enter()
		{
			GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
			GameUIEvents.NextClicked += GameUIEventsOnNextClicked;
			GameUIEvents.HelpClicked += GameUIEventsOnHelpClicked;

			GameUIContainers.EcardMain.SetActive(true);
			GameUIContainers.EcardBackNext.SetActive(true);
			GameUIContainers.EcardDressItems.SetActive(true);
		}

		public override void Exit()
		{
			GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
			GameUIEvents.NextClicked -= GameUIEventsOnNextClicked;
			GameUIEvents.HelpClicked -= GameUIEventsOnHelpClicked;

			GameUIContainers.EcardMain.SetActive(false);
			GameUIContainers.EcardBackNext.SetActive(false);
			GameUIContainers.EcardDressItems.SetActive(false);
		}

		private void GameUIEventsOnHelpClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateHelp(UIStatesHelp.EcardPage1);
		}

		private void GameUIEventsOnNextClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateMain(UIStatesMain.EcardSaveOrShare);
		}

		private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateMain(UIStatesMain.EcardConfirmClose);
		}
	}

	public class UIStateEcardChoosePhoto : UIState
	{
		public override void Enter()
		{
			GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
			GameUIEvents.GalleryClicked += GameUIEventsOnGalleryClicked;
			GameUIEvents.TakePhotoClicked += GameUIEventsOnTakePhotoClicked;

			// Clears the dress items from any earlier card each time photo choice starts, so a new
			// card begins bare.
			EcardDressItem.ClearCardDressItems();
			GameUIContainers.EcardMain.SetActive(true);
			GameUIContainers.EcardChoosePhoto.SetActive(true);
		}

		public override void Exit()
		{
			GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
			GameUIEvents.GalleryClicked -= GameUIEventsOnGalleryClicked;
			GameUIEvents.TakePhotoClicked -= GameUIEventsOnTakePhotoClicked;

			GameUIContainers.EcardMain.SetActive(false);
			GameUIContainers.EcardChoosePhoto.SetActive(false);
		}

		private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateMain(UIStatesMain.Home);
		}

		private void GameUIEventsOnTakePhotoClicked(object sender, EventArgs eventArgs)
		{
			// The plugin events are static and are added on each tap; the success and cancel
			// handlers remove both, so each request's handlers fire for that request only.
			EtceteraAndroidManager.photoChooserSucceededEvent += PhotoPickerSuccessHandler;
			EtceteraAndroidManager.photoChooserCancelledEvent += PhotoPickerFailureHandler;
			try
			{
				EtceteraAndroid.promptToTakePhoto(0, 0, "image.jpg");
			}
			catch (Exception)
			{
				// If the prompt throws, the cancel handler runs directly so the handlers just
				// added do not stay attached.
				PhotoPickerFailureHandler();
			}
		}

		private void GameUIEventsOnGalleryClicked(object sender, EventArgs eventArgs)
		{
			EtceteraAndroidManager.albumChooserSucceededEvent += AlbumPickerSuccessHandler;
			EtceteraAndroidManager.albumChooserCancelledEvent += AlbumPickerFailureHandler;
			try
			{
				EtceteraAndroid.promptForPictureFromAlbum(0, 0, "image.jpg");
			}
			catch (Exception)
			{
				AlbumPickerFailureHandler();
			}
		}

		private void PhotoPickerSuccessHandler(string path, Texture2D image)
		{
			EtceteraAndroidManager.photoChooserSucceededEvent -= PhotoPickerSuccessHandler;
			EtceteraAndroidManager.photoChooserCancelledEvent -= PhotoPickerFailureHandler;
			
			// The scale brings the image height to 768 pixels: a 1536-pixel-tall image gives 0.5,
			// and a 384-pixel one gives 2.
			var scale = 768f / image.height;
			EtceteraAndroid.scaleImageAtPath(path, scale);
			
			// Reloads the texture from the file after scaling, so the texture holds the scaled
			// image that is stored with its path in EcardWindow.
			image.LoadImage(System.IO.File.ReadAllBytes(path));
			EcardWindow.SetCurrentPhoto(path, image);
			GameUIState.SetStateMain(UIStatesMain.EcardBuild);
		}
		
		/// <summary>
		/// Same steps as the camera path, using the album events.
		/// </summary>
		private void AlbumPickerSuccessHandler(string path, Texture2D image)
		{
			EtceteraAndroidManager.albumChooserSucceededEvent -= AlbumPickerSuccessHandler;
			EtceteraAndroidManager.albumChooserCancelledEvent -= AlbumPickerFailureHandler;
			
			var scale = 768f / image.height;
			EtceteraAndroid.scaleImageAtPath(path, scale);
			
			image.LoadImage(System.IO.File.ReadAllBytes(path));
			EcardWindow.SetCurrentPhoto(path, image);
			GameUIState.SetStateMain(UIStatesMain.EcardBuild);
		}

		/// <summary>
		/// Cancelling only detaches the handlers; the state stays on photo choice.
		/// </summary>
		private void PhotoPickerFailureHandler()
		{
			EtceteraAndroidManager.photoChooserSucceededEvent -= PhotoPickerSuccessHandler;
			EtceteraAndroidManager.photoChooserCancelledEvent -= PhotoPickerFailureHandler;
		}

		private void AlbumPickerFailureHandler()
		{
			EtceteraAndroidManager.albumChooserSucceededEvent -= AlbumPickerSuccessHandler;
			EtceteraAndroidManager.albumChooserCancelledEvent -= AlbumPickerFailureHandler;
		}
	}

	public class UIStateEcardFacebook : UIState
	{
		public override void Enter()
		{
			GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
			GameUIEvents.PostClicked += GameUIEventsOnPostClicked;
			GameUIContainers.EcardMain.SetActive(true);
			GameUIContainers.EcardFacebook.SetActive(true);
		}

		public override void Exit()
		{
			GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
			GameUIEvents.PostClicked -= GameUIEventsOnPostClicked;
			GameUIContainers.EcardMain.SetActive(false);
			GameUIContainers.EcardFacebook.SetActive(false);
		}

		/// <summary>
		/// Works in three stages, each skipped when already satisfied: log in to the data service,
		/// run AppInit if it is not initialised, then UserLoggedInHandler.
		/// </summary>
		private void GameUIEventsOnPostClicked(object sender, EventArgs eventArgs)
		{
			if (DataController.User == null || !DataController.User.LoggedIn)
			{
				DataController.Login(() =>
				{
					Debug.Log(string.Format("Value of DataController.User == null: {0}", DataController.User == null));
					Debug.Log(string.Format("Value of DataController.User.LoggedIn: {0}", DataController.User != null && DataController.User.LoggedIn));

					if (DataController.User != null && DataController.User.LoggedIn)
					{
						DataController.AppInit(UserLoggedInHandler);
					}
					else
					{
						// Retry reruns this whole click handler with the same arguments, so it
						// starts again from login.
						UIStateErrorConnection.RetryAction = () => GameUIEventsOnPostClicked(sender, eventArgs);
						GameUIState.SetStateError(UIStatesError.Connection);
					}
				});
			}
			else
			{
				if (!DataController.Initialized)
				{
					DataController.AppInit(UserLoggedInHandler);
				}
				else
				{
					UserLoggedInHandler();
				}
			}
		}

		private void UserLoggedInHandler()
		{
			// Requests a Facebook login if the user is not logged in or lacks permissions;
			// otherwise it goes straight to posting as if the login had succeeded.
			if (!SocialController.IsLoggedIntoFacebook || !SocialController.HasFacebookPermissions)
			{
				SocialController.LoginFacebook(FacebookLoginHandler);
			}
			else
			{
				FacebookLoginHandler(true);
			}
		}

		/// <summary>
		/// When the Facebook login fails, no state change is made and this screen stays open.
		/// </summary>
		private void FacebookLoginHandler(bool success)
		{
			if (success)
			{
				// Posts the text from the Facebook input with the image path last saved by
				// EcardWindow; success returns to save-or-share, and failure sets a retry that
				// posts again without a new login.
				SocialController.PostFacebook(EcardFacebook.InputText, EcardWindow.LastSavedPhotoPath, s =>
				{
					if (!s)
					{
						UIStateErrorConnection.RetryAction = () => FacebookLoginHandler(success);
						GameUIState.SetStateError(UIStatesError.Connection);
					}
					else
					{
						GameUIState.SetStateMain(UIStatesMain.EcardSaveOrShare);
					}
				});
			}
		}

		private void GameUIEventsOnBackClicked(object sender, EventArgs e)
		{
			GameUIState.SetStateMain(UIStatesMain.EcardSaveOrShare);
		}
	}

	public class UIStateEcardHelpPage1 : UIState
	{
		public override void Enter()
		{
			GameUIEvents.CloseModalClicked += GameUIEventsOnCloseClicked;
			// Next opens page 2, and Close ends help by setting the help state to None.
			GameUIEvents.NextModalClicked += GameUIEventsOnNextClicked;
			GameUIContainers.EcardTutorialPage1.SetActive(true);
		}

		public override void Exit()
		{
			GameUIEvents.CloseModalClicked -= GameUIEventsOnCloseClicked;
			GameUIEvents.NextModalClicked -= GameUIEventsOnNextClicked;
			GameUIContainers.EcardTutorialPage1.SetActive(false);
		}

		private void GameUIEventsOnNextClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateHelp(UIStatesHelp.EcardPage2);
		}

		private void GameUIEventsOnCloseClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateHelp(UIStatesHelp.None);
		}
	}

	public class UIStateEcardHelpPage2 : UIState
	{
		public override void Enter()
		{
			// Back returns to page 1, and Next ends help.
			GameUIEvents.BackModalClicked += GameUIEventsOnBackClicked;
			GameUIEvents.NextModalClicked += GameUIEventsOnNextClicked;
			GameUIContainers.EcardTutorialPage2.SetActive(true);
		}

		public override void Exit()
		{
			GameUIEvents.BackModalClicked -= GameUIEventsOnBackClicked;
			GameUIEvents.NextModalClicked -= GameUIEventsOnNextClicked;
			GameUIContainers.EcardTutorialPage2.SetActive(false);
		}

		private void GameUIEventsOnNextClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateHelp(UIStatesHelp.None);
		}

		private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateHelp(UIStatesHelp.EcardPage1);
		}
	}

	public class UIStateEcardSaveOrShare : UIState
	{
		/// <summary>
		/// Raised after Save and Close, whether or not the image was written to the gallery.
		/// </summary>
		public static event EventHandler<EventArgs> EcardSaved;

		public override void Enter()
		{
			GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
			GameUIEvents.HelpClicked += GameUIEventsOnHelpClicked;
			GameUIEvents.CloseClicked += GameUIEventsOnCloseClicked;
			GameUIEvents.SaveAndCloseClicked += GameUIEventsOnSaveAndCloseClicked;
			GameUIEvents.TweetClicked += GameUIEventsOnTweetClicked;
			GameUIEvents.ShareClicked += GameUIEventsOnShareClicked;

			GameUIContainers.EcardMain.SetActive(true);
			GameUIContainers.SaveOrShare.SetActive(true);
		}

		public override void Exit()
		{
			GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
			GameUIEvents.HelpClicked -= GameUIEventsOnHelpClicked;
			GameUIEvents.CloseClicked -= GameUIEventsOnCloseClicked;
			GameUIEvents.SaveAndCloseClicked -= GameUIEventsOnSaveAndCloseClicked;
			GameUIEvents.TweetClicked -= GameUIEventsOnTweetClicked;
			GameUIEvents.ShareClicked -= GameUIEventsOnShareClicked;

			GameUIContainers.EcardMain.SetActive(false);
			GameUIContainers.SaveOrShare.SetActive(false);
		}

		private void GameUIEventsOnHelpClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateHelp(UIStatesHelp.EcardPage1);
		}

		private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateMain(UIStatesMain.EcardBuild);
		}

		private void GameUIEventsOnShareClicked(object sender, EventArgs eventArgs)
		{
			// Runs before switching to the Facebook state, which posts
			// EcardWindow.LastSavedPhotoPath.
			EcardWindow.GetEcardTexturePath();

			GameUIState.SetStateMain(UIStatesMain.EcardFacebook);
		}

		private void GameUIEventsOnTweetClicked(object sender, EventArgs eventArgs)
		{
			EcardWindow.GetEcardTexturePath();

			GameUIState.SetStateMain(UIStatesMain.EcardTweet);
		}

		private void GameUIEventsOnSaveAndCloseClicked(object sender, EventArgs eventArgs)
		{
			// Only an edited card is written to the gallery; an unchanged card skips saving but
			// still raises EcardSaved and goes home.
			if (EcardWindow.ChangedFromOriginal)
			{
				var path = EcardWindow.GetEcardTexturePath();
				SaveCurrentImageToGallery(path);
			}

			if (EcardSaved != null) EcardSaved(this, new EventArgs());
			GameUIState.SetStateMain(UIStatesMain.Home);
		}

		private void GameUIEventsOnCloseClicked(object sender, EventArgs eventArgs)
		{
			// Closing an unchanged card goes straight home; an edited one asks for confirmation
			// first.
			if (!EcardWindow.ChangedFromOriginal)
			{
				GameUIState.SetStateMain(UIStatesMain.Home);
			}
			else
			{
				GameUIState.SetStateMain(UIStatesMain.EcardConfirmClose);
			}
		}

		private void SaveCurrentImageToGallery(string path)
		{
			EtceteraAndroid.saveImageToGallery(path, path);
		}
	}

	public class UIStateEcardTweet : UIState
	{
		public override void Enter()
		{
			GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
			GameUIEvents.TweetClicked += GameUIEventsOnTweetClicked;

			GameUIContainers.EcardMain.SetActive(true);
			GameUIContainers.EcardTweet.SetActive(true);
		}

		public override void Exit()
		{
			GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
			GameUIEvents.TweetClicked -= GameUIEventsOnTweetClicked;

			GameUIContainers.EcardMain.SetActive(false);
			GameUIContainers.EcardTweet.SetActive(false);
		}

		/// <summary>
		/// Same login and initialisation stages as the Facebook post; a retry restarts from the
		/// data login.
		/// </summary>
		private void GameUIEventsOnTweetClicked(object sender, EventArgs eventArgs)
		{
			if (DataController.User == null || !DataController.User.LoggedIn)
			{
				DataController.Login(() =>
				{
					if (DataController.User != null && DataController.User.LoggedIn)
					{
						DataController.AppInit(UserLoggedInHandler);
					}
					else
					{
						UIStateErrorConnection.RetryAction = () => GameUIEventsOnTweetClicked(sender, eventArgs);
						GameUIState.SetStateError(UIStatesError.Connection);
					}
				});
			}
			else
			{
				if (!DataController.Initialized)
				{
					DataController.AppInit(UserLoggedInHandler);
				}
				else
				{
					UserLoggedInHandler();
				}
			}
		}

		private void UserLoggedInHandler()
		{
			// Only the Twitter login status is checked here; unlike the Facebook path, there is no
			// permission check.
			if (!SocialController.IsLoggedIntoTwitter)
			{
				SocialController.LoginTwitter(TwitterLoginHandler);
			}
			else
			{
				TwitterLoginHandler(true);
			}
		}

		private void TwitterLoginHandler(bool success)
		{
			if (success)
			{
				SocialController.PostTwitter(EcardTwitter.InputText, EcardWindow.LastSavedPhotoPath, s =>
				{
					if (!s)
					{
						// The retry reuses success = true, so it posts again without logging in to
						// Twitter again.
						UIStateErrorConnection.RetryAction = () => TwitterLoginHandler(success);
						GameUIState.SetStateError(UIStatesError.Connection);
					}
					else
					{
						GameUIState.SetStateMain(UIStatesMain.EcardSaveOrShare);
					}
				});
			}
			else
			{
				// A failed Twitter login sets the retry to UserLoggedInHandler, so retrying
				// attempts the Twitter login again without repeating the data login.
				UIStateErrorConnection.RetryAction = UserLoggedInHandler;
				GameUIState.SetStateError(UIStatesError.Connection);
			}
		}

		private void GameUIEventsOnBackClicked(object sender, EventArgs eventArgs)
		{
			GameUIState.SetStateMain(UIStatesMain.EcardSaveOrShare);
		}
	}
}
