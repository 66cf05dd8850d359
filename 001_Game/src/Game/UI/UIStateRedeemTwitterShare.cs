/*
 * Tweets the prize just claimed, then closes the redeem flow. The tweet click runs the same chain
 * as the share screens: user login, app initialisation, Twitter login, then the post. The post
 * text is built from the prize in SureRedeem.SpinRecord, which the Win state fills on Claim Now.
 * Back moves the redeem channel to the Enjoy screen instead.
 */
using System;
using Game.UI.Elements;

namespace Game.UI
{
  public class UIStateRedeemTwitterShare : UIState
  {
    public override void Enter()
    {
      GameUIEvents.BackClicked += GameUIEventsOnBackClicked;
      GameUIEvents.TweetClicked += GameUIEventsOnTweetClicked;

      GameUIContainers.WinShareTweet.SetActive(true);
    }

    public override void Exit()
    {
      GameUIEvents.BackClicked -= GameUIEventsOnBackClicked;
      GameUIEvents.TweetClicked -= GameUIEventsOnTweetClicked;

      GameUIContainers.WinShareTweet.SetActive(false);
    }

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
            // When login fails, a retry that repeats this handler with the same arguments is
            // stored and the connection error is shown.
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
        // SureRedeem.SpinRecord must already be set, since the tweet text is built from its prize
        // info.
        SocialController.PostTwitter(SocialController.ProcessedTwitterWinText(SureRedeem.SpinRecord.PrizeInfo), TwitterPostHandler);
      }
    }

    private void TwitterLoginHandler( bool success )
    {
      if( success == true )
      {
        SocialController.PostTwitter(SocialController.ProcessedTwitterWinText(SureRedeem.SpinRecord.PrizeInfo), TwitterPostHandler);
      }
      else
      {
        // A failed Twitter login skips posting and closes the flow just as a finished post would.
        TwitterPostHandler(false);
      }
    }

    private void TwitterPostHandler( bool success )
    {
      // The post outcome is ignored. A previous state of Win maps to WinIdle, and any other
      // previous state is restored as it is; for example, Redeem returns to Redeem.
      GameUIState.SetStateMain(GameUIState.PreviousMainState == UIStatesMain.Win ? UIStatesMain.WinIdle : GameUIState.PreviousMainState);
      GameUIState.SetStateRedeem(UIStatesRedeem.None);
    }

    private void GameUIEventsOnBackClicked( object sender, EventArgs eventArgs )
    {
      GameUIState.SetStateRedeem(UIStatesRedeem.Enjoy);
    }
  }
}
