using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Data;
using Game.Gui;
using Game.Interaction;
using Game.UI;
using Parse;
using PelviVio.Shared;
using Periscope;
using Social;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's non-screen jobs: location, the data controller's server calls, screenshots, the
    /// social texts and posts, and the tween engine.
    /// </summary>
    public class GameTests
    {
        sealed class TweenHost : MonoBehaviour { }

        const string JoburgDesk = "joburg-desk@hotel.example", CapeTownDesk = "capetown-desk@hotel.example";

        // A component as a scene holds it: its serialized fields are set before it wakes.
        static T Add<T>(params object[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var component = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
                typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .SetValue(component, fields[i + 1]);
            go.SetActive(true);
            return component;
        }

        static DebugOption Off(string name) { return new DebugOption(name, false); }

        // Fresh engine and servers with the three controllers. The hotels come from the config keys
        // the server data holds, or, with configHotels false, from the serialized points: Joburg at
        // (-26, 28), Cape Town at (-34, 18).
        static void Scene(bool configHotels = true)
        {
            StandInEngine.Reset();
            ParseServer.Reset();
            ParseServer.HoldReplies = false;
            SocialStandIn.Reset();
            Add<DataController>("m_DebugBuild", true, "m_ShowDebugMenuOnStart", Off("menu"), "m_DebugIsConnected", Off("connected"),
                "m_DebugFixedUser", Off("user"), "m_DebugUseStackmobDevelopmentDatabase", Off("db"),
                "m_TermsAndConditionsURLKey", "terms_and_conditions_url");
            string hotel = configHotels ? "location_" : "unset_";
            Add<LocationController>("m_DebugIsAtHotel", Off("hotel"), "m_DebugUseDebugEmail", Off("email"),
                "m_DebugUseDebugLocation", Off("location"), "m_DebugLocationTrackerActive", Off("tracker"),
                "m_EmailSourceKey", "email_source", "m_EmailSubjectKey", "email_subject",
                "m_JalvalinHotelJoburg", new GeoPoint(-26, 28), "m_JoburgEmailAddressKey", "email_joburg",
                "m_JalvalinHotelCapeTown", new GeoPoint(-34, 18), "m_CapeTownEmailAddressKey", "email_cape_town",
                "m_LocationDistanceKey", "location_distance",
                "m_LocationCapeTownLatitudeKey", hotel + "cape_town_latitude", "m_LocationCapeTownLongitudeKey", hotel + "cape_town_longitude",
                "m_LocationJoburgLatitudeKey", hotel + "joburg_latitude", "m_LocationJoburgLongitudeKey", hotel + "joburg_longitude");
            Add<SocialController>("m_FacebookAngelShareTextKey", "facebook_angel_share_text", "m_FacebookDevilShareTextKey", "facebook_devil_share_text",
                "m_TwitterAngelShareTextKey", "twitter_angel_share_text", "m_TwitterDevilShareTextKey", "twitter_devil_share_text",
                "m_FacebookWinTextKey", "facebook_win_text", "m_TwitterWinTextKey", "twitter_win_text",
                "m_FacebookBitlyLinkKey", "facebook_bitly_link", "m_FacebookBitlyLinkNameKey", "facebook_bitly_link_name");
        }

        // Logs in and fetches the application data, as Home does.
        static void Online()
        {
            DataController.Login(() => DataController.AppInit());
            Assert.True(StandInEngine.RunUntilIdle());
            Assert.True(DataController.Initialized);
        }

        static void GpsAt(double latitude, double longitude)
        {
            StandInEngine.SetLocation((float)latitude, (float)longitude);
            LocationController.StartService(null);
            StandInEngine.RunUntilIdle();
        }

        static SpinRecord Call(Func<Action<SpinRecord>, Coroutine> request)
        {
            SpinRecord result = null;
            request(sr => result = sr);
            StandInEngine.RunUntilIdle(20f);
            return result;
        }

        static SpinRecord NewSpin()
        {
            return Call(cb => DataController.GetSpin(CharacterType.Angel, InteractionRecord.GetInteractions().First().interaction_id, cb));
        }

        [Fact]
        public void Haversine_distance_from_the_hotel_point_decides_the_hotel()
        {
            Scene(configHotels: false);
            GpsAt(-26.002, 28);   // 222 m north of the Joburg point, within the default 300 m
            Assert.True(LocationController.IsAtJoburgHotel);
            GpsAt(-26.003, 28);   // 334 m
            Assert.False(LocationController.IsAtJoburgHotel);
        }

        [Fact]
        public void IsAtHotel_uses_the_configured_hotels_and_distance()
        {
            Scene();
            Online();                   // Cape Town hotel at (-33.9249, 18.4241), 300 m
            GpsAt(-33.9229, 18.4241);   // 222 m away
            Assert.True(LocationController.IsAtCapeTownHotel);
            Assert.True(LocationController.IsAtHotel);
            GpsAt(-33.9249, 18.43);     // 545 m away
            Assert.False(LocationController.IsAtHotel);
        }

        [Fact]
        public void EnteredHotel_and_ExitedHotel_fire_once_per_crossing()
        {
            Scene(configHotels: false);
            PelviVio.Data.Data.SetBool("agreed_to_terms", true);
            int entered = 0, exited = 0;
            Action onEntered = () => entered++, onExited = () => exited++;
            LocationController.EnteredHotel += onEntered;
            LocationController.ExitedHotel += onExited;
            try
            {
                GpsAt(-26.01, 28);
                StandInEngine.Run(1f);
                Assert.Equal((0, 0), (entered, exited));
                StandInEngine.SetLocation(-26f, 28f);
                StandInEngine.Run(1f);
                Assert.Equal((1, 0), (entered, exited));
                StandInEngine.SetLocation(-26.01f, 28f);
                StandInEngine.Run(1f);
                StandInEngine.SetLocation(-26f, 28f);
                StandInEngine.Run(1f);
                Assert.Equal((2, 1), (entered, exited));
            }
            finally
            {
                LocationController.EnteredHotel -= onEntered;
                LocationController.ExitedHotel -= onExited;
            }
        }

        [Fact]
        public void SendEmailNotification_mails_the_desk_of_the_hotel_the_player_is_at()
        {
            Scene();
            Online();
            var spin = new SpinRecord { prize_info = PrizeInfoRecord.GetPrizeInfos().First(p => p.name == "Cocktail").prize_info_id };
            GpsAt(-26.1076, 28.0567);
            LocationController.SendEmailNotification(spin);
            GpsAt(-33.9249, 18.4241);
            LocationController.SendEmailNotification(spin);
            StandInEngine.RunUntilIdle();
            Assert.Equal(2, ParseServer.Mails.Count);
            Assert.Contains(JoburgDesk, ParseServer.Mails[0]);
            Assert.Contains(CapeTownDesk, ParseServer.Mails[1]);
            Assert.Contains("A Cocktail WAS REDEEMED", ParseServer.Mails[1]);
        }

        [Fact]
        public void Login_carries_on_when_the_user_already_exists()
        {
            Scene();
            DataController.Login();
            StandInEngine.RunUntilIdle();
            DataController.Login();
            StandInEngine.RunUntilIdle();
            Assert.Contains(StandInEngine.Log, line => line.Contains("User already existed"));
            Assert.Equal(2, StandInEngine.Log.Count(line => line.Contains("Login complete")));
            Assert.True(DataController.User.LoggedIn);
        }

        [Fact]
        public void AppInit_stores_the_rows_and_sends_back_its_time()
        {
            Scene();
            Online();
            Assert.Equal("4321", ConfigRecord.GetConfig("staff_redeem_code").value);
            Assert.Contains(PrizeInfoRecord.GetPrizeInfos(), p => p.name == "Spa Treatment");
            long stored = PelviVio.Data.Data.GetLong("last_init_time", 0L);
            Assert.True(stored > 0);
            DataController.AppInit();
            StandInEngine.RunUntilIdle();
            Assert.Contains(StandInEngine.Log, line => line.Contains("AppInit(lastInitTime:" + stored + ")"));
        }

        [Fact]
        public void GetSpin_by_interaction_gives_a_new_spin_and_by_record_the_same_one()
        {
            Scene();
            Online();
            var spin = NewSpin();
            Assert.Equal(SpinStatus.Spinnable, spin.Status);
            Assert.NotEmpty(spin.Prizes);
            var again = Call(cb => DataController.GetSpin(spin, cb));
            Assert.Equal(spin.spin_id, again.spin_id);
        }

        [Fact]
        public void DoSpin_picks_one_of_the_spins_prizes()
        {
            Scene();
            Online();
            var spin = NewSpin();
            var spun = Call(cb => DataController.DoSpin(spin, cb));
            Assert.Equal(SpinStatus.Redeemable, spun.Status);
            Assert.Contains(spun.prize_info, spin.prizes);
        }

        [Fact]
        public void RedeemPrize_redeems_once_and_then_reports_invalid_spin()
        {
            Scene();
            Online();
            var spin = Call(cb => DataController.DoSpin(NewSpin(), cb));
            Assert.Equal(SpinStatus.Redeemed, Call(cb => DataController.RedeemPrize(spin, cb)).Status);
            Assert.Null(Call(cb => DataController.RedeemPrize(spin, cb)));
            Assert.Equal("invalid_spin", DataController.LastError);
        }

        [Fact]
        public void SendMail_goes_to_the_outbox()
        {
            Scene();
            Online();
            string text = "Test mail " + Guid.NewGuid();
            DataController.SendMail("desk@hotel.example", "Subject", "app@hotel.example", text);
            StandInEngine.RunUntilIdle();
            Assert.Contains(text, File.ReadAllText(Path.Combine(Application.persistentDataPath, "outbox.txt")));
        }

        [Fact]
        public void A_request_without_reply_times_out_with_null()
        {
            Scene();
            Online();
            ParseServer.HoldReplies = true;
            bool called = false;
            SpinRecord result = new SpinRecord();
            DataController.GetSpin(CharacterType.Devil, InteractionRecord.GetInteractions().First().interaction_id,
                sr => { called = true; result = sr; });
            StandInEngine.Run(14f);
            Assert.False(called);
            StandInEngine.Run(2f);
            Assert.True(called);
            Assert.Null(result);
            ParseServer.HoldReplies = false;
        }

        [Fact]
        public void StartService_reports_running()
        {
            Scene();
            bool? started = null;
            LocationController.StartService(ok => started = ok);
            StandInEngine.RunUntilIdle(20f);
            Assert.True(started);
            Assert.True(LocationController.IsActive);
        }

        [Fact]
        public void StartService_gives_up_after_its_timeout()
        {
            Scene();
            StandInEngine.LocationHangs = true;
            bool? started = null;
            LocationController.StartService(ok => started = ok);
            StandInEngine.Run(14f);
            Assert.Null(started);
            StandInEngine.Run(2f);
            Assert.False(started);
        }

        [Fact]
        public void StartService_reports_a_failed_service()
        {
            Scene();
            StandInEngine.LocationFails = true;
            bool? started = null;
            LocationController.StartService(ok => started = ok);
            StandInEngine.RunUntilIdle(20f);
            Assert.False(started);
            Assert.False(LocationController.IsActive);
        }

        [Fact]
        public void TakeScreenshot_saves_the_capture_to_the_gallery()
        {
            StandInEngine.Reset();
            var root = Add<UIRoot>();
            Add<GameUIElements>("m_MainPanel", Add<UIPanel>());
            Add<ScreenShotController>();
            bool taken = false;
            EventHandler<EventArgs> onTaken = (s, e) => taken = true;
            ScreenShotController.ScreenShotTaken += onTaken;
            ScreenShotController.TakeScreenshot();
            StandInEngine.RunUntilIdle();
            ScreenShotController.ScreenShotTaken -= onTaken;
            Assert.True(taken);
            Assert.True(root.gameObject.activeSelf);
            Assert.Contains(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "gallery")),
                file => Path.GetFileName(file).StartsWith("FireAndIce_"));
        }

        [Fact]
        public void Processed_texts_fill_the_server_templates()
        {
            Scene();
            Online();
            var prize = PrizeInfoRecord.GetPrizeInfos().First(p => p.name == "Cocktail");
            Assert.Equal("I just won a Cocktail at the hotel!", SocialController.ProcessedFacebookWinText(prize));
            Assert.Equal("I just won a Cocktail at the hotel! https://hotel.example/play", SocialController.ProcessedTwitterWinText(prize));
            Assert.Equal("I sided with the devil at the hotel tonight. https://hotel.example/play", SocialController.ProcessedTwitterDevilShareText);
            Assert.Equal("https://hotel.example/play", SocialController.FacebookBitlyLink);
        }

        [Fact]
        public void Posts_go_out_after_log_in()
        {
            Scene();
            Online();
            SocialController.LoginFacebook(ok => Assert.True(ok));
            SocialController.PostFacebook(SocialController.ProcessedFacebookAngelShareText, SocialController.FacebookBitlyLink,
                SocialController.FacebookBitlyLinkName, ok => Assert.True(ok));
            SocialController.LoginTwitter(ok => Assert.True(ok));
            SocialController.PostTwitter("My card", "/cards/card.png", ok => Assert.True(ok));
            Assert.True(SocialController.IsLoggedIntoFacebook && SocialController.HasFacebookPermissions && SocialController.IsLoggedIntoTwitter);
            Assert.Equal(2, SocialStandIn.Posts.Count);
            Assert.Equal(("Facebook", "https://hotel.example/play"), (SocialStandIn.Posts[0].Network, SocialStandIn.Posts[0].Link));
            Assert.Equal(("Twitter", "/cards/card.png"), (SocialStandIn.Posts[1].Network, SocialStandIn.Posts[1].ImagePath));
        }

        [Fact]
        public void GrogOptions_delay_and_easing_drive_the_tween()
        {
            StandInEngine.Reset();
            var host = new GameObject("host").AddComponent<TweenHost>();
            var values = new List<float>();
            bool ended = false;
            Grog.Interpolate(host.gameObject, t => values.Add(t), 1f,
                Grog.Options.Delay(0.5f).TweenQuadIn().CallbackEnd(() => ended = true));
            StandInEngine.Run(0.4f);
            Assert.Empty(values);
            StandInEngine.RunUntilIdle();
            Assert.True(ended);
            Assert.Equal(31, values.Count);             // 0 to 1 s in 1/30 s steps
            Assert.Equal(0.25f, values[15], 3);         // halfway through, eased by the square
            Assert.Equal(1f, values.Last());
        }
    }
}
