/*
 * Tweets the angel share text and then fetches a wheel spin. A tweet click first makes sure there
 * is a logged-in user and that the app is initialised. It then logs into Twitter if needed and
 * posts. Its completion asks for a spin record, loads it into the wheel and moves to WellDone.
 * Back returns to the angel share screen.
 */
using System;
using Game.Data;
using Game.UI;
using Game.UI.Elements;
using PelviVio.Core.Extensions;
using PelviVio.Core.Linq;

namespace Game.Ar
{
  public class UIStateTweetAngel : UIState
  {
    public override void Enter()
    {
      GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
      GameUIEvents.TweetClicked += GameUIEventsOnTweetClicked;

      GameUIContainers.BackgroundAngel.SetActive(true);
      GameUIContainers.TweetAngel.SetActive(true);
    }

    public override void Exit()
    {
      GameUIContainers.BackgroundAngel.SetActive(false);
      GameUIContainers.TweetAngel.SetActive(false);

      GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
      GameUIEvents.TweetClicked -= GameUIEventsOnTweetClicked;
    }

    /// <summary>
    /// There are three cases. With no user or a logged-out user, Login runs first. A logged-in user
    /// whose app is not yet initialised goes through AppInit. Otherwise the handler goes straight
    /// on. Each path ends in UserLoggedInHandler.
    /// </summary>
    private void GameUIEventsOnTweetClicked( object sender, EventArgs eventArgs )
    {
      if( DataController.User == null || DataController.User.LoggedIn == false )
      {
        DataController.Login(() =>
        {
          if( DataController.User != null && DataController.User.LoggedIn == true )
          {
            DataController.AppInit(UserLoggedInHandler);
          }
          else
          {
            // The retry action captures the original sender and arguments, so a retry reruns this
            // handler from the login check.
            UIStateErrorConnection.RetryAction = () => GameUIEventsOnTweetClicked(sender, eventArgs);
            GameUIState.SetStateError(UIStatesError.Connection);
          }
        });
      }
      else if( DataController.Initialized == false )
      {
        DataController.AppInit(UserLoggedInHandler);
      }
      else
      {
        UserLoggedInHandler();
      }
    }

    private void UserLoggedInHandler()
    {
      if( SocialController.IsLoggedIntoTwitter == false )
      {
        SocialController.LoginTwitter(TwitterLoginHandler);
      }
      else
      {
        SocialController.PostTwitter(SocialController.ProcessedTwitterAngelShareText, TwitterPostHandler);
      }
    }

    private void TwitterLoginHandler( bool success )
    {
      if( success == true )
      {
        SocialController.PostTwitter(SocialController.ProcessedTwitterAngelShareText, TwitterPostHandler);
      }
      else
      {
        // A failed Twitter login skips posting but still continues to the spin request.
        TwitterPostHandler(true);
      }
    }

    /// <summary>
    /// The success flag is not read. The spin is requested from the last conversation choice and
    /// the current interaction id, whatever the post did.
    /// </summary>
    private void TwitterPostHandler( bool success )
    {
      DataController.GetSpin(UIStateConversationChoice.LastConversationChoice,
                             ConversationController.CurrentInteraction.interaction_id,
                             sr =>
                             {
                               Wheel.SetSpinRecord(sr);

                               GameUIState.SetStateMain(UIStatesMain.WellDone);
                             });
    }

    private void GameUIEventsOnBackClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateMain(UIStatesMain.ShareAngel);
    }
  }
}
