/*
 * Drives the game's scene through TestScene and StandInEngine and checks its non-screen jobs:
 * hotel detection from positions, logins and spin requests against ParseServer, mail, screenshots,
 * social texts and posts, and Grog tweens. Each test starts a scene, usually moves it to the home
 * screen with Home, then feeds it commands such as "at lat lon", "wait n", "gps on" or "tap Name"
 * through Do. Requests run as engine work, so their callbacks fire only once the engine is run.
 * Dispose ends the scene after every test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Game.Data;
using Game.Gui;
using Game.Interaction;
using Game.UI;
using Newtonsoft.Json.Linq;
using Parse;
using Periscope;
using Social;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's non-screen jobs on the player's scene: location, the data controller's server
    /// calls, screenshots, the social texts and posts, and the tween engine.
    /// </summary>
    public class GameTests : IDisposable
    {
        public void Dispose()
        {
            TestScene.End();
        }

        /// <summary>
        /// Runs a callback-style DataController request, lets the engine run until idle within 20 s
        /// of engine time, and returns what the callback received, or null if it never fired.
        /// </summary>
        static SpinRecord Call(Func<Action<SpinRecord>, Coroutine> request)
        {
            SpinRecord result = null;
            request(sr => result = sr);
            StandInEngine.RunUntilIdle(20f);
            return result;
        }

        // A config the server changes after the scene took its values from the seed.
        static void ServerConfig(string key, string value)
        {
            // Builds a Config object carrying the id of the existing row with that key, so saving
            // it writes the new value onto that row; First throws if the seed has no such key.
            var row = ParseObject.Create("Config");
            row.ObjectId = ParseObject.GetQuery("Config").FindAsync().Result.First(c => c.Get<string>("key") == key).ObjectId;
            row.Add("value", value);
            new[] { row }.SaveAllAsync().Wait();
        }

        [Fact]
        public void Haversine_distance_from_the_hotel_point_decides_the_hotel()
        {
            var t = TestScene.Start();   // before app_init: the scene's Joburg point and the 300 m default
            // A null callback: only the position updates that follow matter here.
            LocationController.StartService(null);
            t.Do("at -26.1096 28.0567");   // 222 m south of it
            Assert.True(LocationController.IsAtJoburgHotel);
            t.Do("at -26.1106 28.0567");   // 334 m
            Assert.False(LocationController.IsAtJoburgHotel);
        }

        [Fact]
        public void IsAtHotel_uses_the_configured_hotels_and_distance()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // '.' groups digits there
            try
            {
                // The server values below are read while the culture is de-DE, so a
                // culture-dependent parse would misread 18.43.
                var t = TestScene.Start();
                ServerConfig("location_cape_town_longitude", "18.43");   // 545 m east of the scene's point
                ServerConfig("location_distance", "250");
                // Home with a position goes to the home screen with the player already there.
                t.Home("at -33.9229 18.43");   // 222 m from the configured hotel
                Assert.True(LocationController.IsAtCapeTownHotel);
                Assert.True(LocationController.IsAtHotel);
                t.Do("at -33.9225 18.43");     // 267 m
                Assert.False(LocationController.IsAtHotel);
                // The scene's own point is now 545 m from the configured hotel, beyond the 250 m
                // limit.
                t.Do("at -33.9249 18.4241");   // the scene's point
                Assert.False(LocationController.IsAtHotel);
            }
            finally
            {
                // CurrentCulture is process-wide state, so it goes back even when an assertion
                // fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EnteredHotel_and_ExitedHotel_fire_once_per_crossing()
        {
            // The player starts away from any hotel, at 0 0.
            var t = TestScene.Start().Home("at 0 0");
            int entered = 0, exited = 0;
            Action onEntered = () => entered++, onExited = () => exited++;
            LocationController.EnteredHotel += onEntered;
            LocationController.ExitedHotel += onExited;
            // Standing still for a second fires neither event.
            t.Do("wait 1");
            Assert.Equal((0, 0), (entered, exited));
            t.Do(t.AtHotel, "wait 1");
            Assert.Equal((1, 0), (entered, exited));
            // Leaving fires ExitedHotel once and coming back fires EnteredHotel again, for two
            // entries and one exit in all.
            t.Do("at 0 0", "wait 1", t.AtHotel, "wait 1");
            Assert.Equal((2, 1), (entered, exited));
            LocationController.EnteredHotel -= onEntered;
            LocationController.ExitedHotel -= onExited;
        }

        [Fact]
        public void SendEmailNotification_mails_the_desk_of_the_hotel_the_player_is_at()
        {
            var t = TestScene.Start().Home();
            // A spin whose prize is the Cocktail, so the mail can name it.
            var spin = new SpinRecord { prize_info = PrizeInfoRecord.GetPrizeInfos().First(p => p.name == "Cocktail").prize_info_id };
            // The first mail goes out from where Home leaves the player, which the assertions tie
            // to the Joburg desk; the second goes out after moving to the Cape Town point.
            LocationController.SendEmailNotification(spin);
            t.Do("at -33.9249 18.4241");
            LocationController.SendEmailNotification(spin);
            // Mails go out as engine work, so the engine runs until idle before they are counted.
            StandInEngine.RunUntilIdle();
            Assert.Equal(2, ParseServer.Mails.Count);
            Assert.Contains("joburg-desk@hotel.example", ParseServer.Mails[0]);
            Assert.Contains("capetown-desk@hotel.example", ParseServer.Mails[1]);
            Assert.Contains("A Cocktail WAS REDEEMED", ParseServer.Mails[1]);
        }

        [Fact]
        public void Login_carries_on_when_the_user_already_exists()
        {
            TestScene.Start().Home();
            // Two Login complete lines means this second Login also completed after sign-up found
            // the user already there.
            DataController.Login();
            StandInEngine.RunUntilIdle();
            Assert.Contains(StandInEngine.Log, line => line.Contains("User already existed"));
            Assert.Equal(2, StandInEngine.Log.Count(line => line.Contains("Login complete")));
            Assert.True(DataController.User.LoggedIn);
        }

        [Theory]
        [InlineData(null)]      // a broken user row: sign-up and log-in both fail on the server
        [InlineData("other")]   // the device's user signed up with another password
        public void A_failed_login_ends_on_the_connection_error_with_its_reason(string password)
        {
            // The seeded User row always has an id; username and password are set only in the
            // wrong-password case.
            var user = new JObject { { "objectId", "User000001" } };
            if (password != null)
            {
                user["username"] = UserRecord.ConstructForDevice().username;
                user["password"] = password;
            }
            // The seed lambda replaces the User table with this one row before the scene starts.
            var t = TestScene.Start(seed: d => d["User"] = new JArray(user)).Home();
            // The failure ends on the connection error, with the loading throbber gone and a
            // reason left in LastError.
            Assert.Equal(UIStatesError.Connection, t.Error);
            Assert.False(t.Shown("LoadingThrobber"));
            Assert.NotEmpty(DataController.LastError);
        }

        [Fact]
        public void AppInit_stores_the_rows_and_sends_back_its_time()
        {
            TestScene.Start().Home();
            Assert.Equal("4321", ConfigRecord.GetConfig("staff_redeem_code").value);
            Assert.Contains(PrizeInfoRecord.GetPrizeInfos(), p => p.name == "Spa Treatment");
            // AppInit stores its time under last_init_time; the next AppInit must send that value
            // back, which the log line checks.
            long stored = PelviVio.Data.Data.GetLong("last_init_time", 0L);
            Assert.True(stored > 0);
            DataController.AppInit();
            StandInEngine.RunUntilIdle();
            Assert.Contains(StandInEngine.Log, line => line.Contains("AppInit(lastInitTime:" + stored + ")"));
        }

        [Fact]
        public void GetSpin_by_interaction_gives_a_new_spin_and_by_record_the_same_one()
        {
            TestScene.Start().Home();
            // Asking by character and interaction id creates a fresh spin that can still be spun
            // and carries its candidate prizes.
            var spin = Call(cb => DataController.GetSpin(CharacterType.Angel, InteractionRecord.GetInteractions().First().interaction_id, cb));
            Assert.Equal(SpinStatus.Spinnable, spin.Status);
            Assert.NotEmpty(spin.Prizes);
            // Asking with the record returns the same spin, matched by spin_id.
            Assert.Equal(spin.spin_id, Call(cb => DataController.GetSpin(spin, cb)).spin_id);
        }

        [Fact]
        public void DoSpin_picks_one_of_the_spins_prizes()
        {
            // The seed holds a single spin, so Single finds it.
            TestScene.Start(seed: TestScene.Spins(0, 0)).Home();
            var spun = Call(cb => DataController.DoSpin(SpinRecord.GetSpins().Single(), cb));
            Assert.Equal(SpinStatus.Redeemable, spun.Status);
            Assert.Contains(spun.prize_info, new[] { "Pri0000001", "Pri0000002" });
        }

        [Fact]
        public void RedeemPrize_redeems_once_and_then_reports_invalid_spin()
        {
            TestScene.Start(seed: TestScene.Spins(1000, 0)).Home();
            var spin = SpinRecord.GetSpins().Single();
            // The first redeem succeeds; the second on the same spin returns null and leaves
            // invalid_spin in LastError.
            Assert.Equal(SpinStatus.Redeemed, Call(cb => DataController.RedeemPrize(spin, cb)).Status);
            Assert.Null(Call(cb => DataController.RedeemPrize(spin, cb)));
            Assert.Equal("invalid_spin", DataController.LastError);
        }

        [Fact]
        public void SendMail_goes_to_the_outbox()
        {
            TestScene.Start();
            DataController.SendMail("desk@hotel.example", "Subject", "app@hotel.example", "Room 12 asks for towels");
            StandInEngine.RunUntilIdle();
            // SendMail writes to outbox.txt under the persistent data path, which is where the
            // body is looked for.
            Assert.Contains("Room 12 asks for towels", File.ReadAllText(Path.Combine(Application.persistentDataPath, "outbox.txt")));
        }

        [Fact]
        public void A_request_without_reply_times_out_with_null()
        {
            TestScene.Start();
            // With replies held, the request can end only by its timeout: not by 14 s, but by 16
            // s, with a null result.
            ParseServer.HoldReplies = true;
            bool called = false;
            // result starts non-null, so the later null check proves the callback set it.
            SpinRecord result = new SpinRecord();
            DataController.GetSpin(CharacterType.Devil, "Int0000001", sr => { called = true; result = sr; });
            StandInEngine.Run(14f);
            Assert.False(called);
            StandInEngine.Run(2f);
            Assert.True(called);
            Assert.Null(result);
        }

        [Theory]
        [InlineData("gps on", true)]
        [InlineData("gps off", false)]
        public void StartService_reports_whether_the_service_runs(string gps, bool running)
        {
            TestScene.Start().Do(gps);
            bool? started = null;
            LocationController.StartService(ok => started = ok);
            // Up to 20 s of engine time covers either outcome; IsActive must agree with what the
            // callback reported.
            StandInEngine.RunUntilIdle(20f);
            Assert.Equal(running, started);
            Assert.Equal(running, LocationController.IsActive);
        }

        [Fact]
        public void StartService_gives_up_after_its_timeout()
        {
            TestScene.Start();
            // A hanging location service makes StartService give up between 14 and 16 s and report
            // false.
            StandInEngine.LocationHangs = true;
            bool? started = null;
            LocationController.StartService(ok => started = ok);
            StandInEngine.Run(14f);
            Assert.Null(started);
            StandInEngine.Run(2f);
            Assert.False(started);
        }

        [Fact]
        public void The_camera_button_saves_a_screenshot_to_the_gallery()
        {
            bool taken = false;
            EventHandler<EventArgs> onTaken = (s, e) => taken = true;
            // The handler is removed right after the taps, before the assertions run.
            ScreenShotController.ScreenShotTaken += onTaken;
            TestScene.Start().Home().Do("tap Play", "tap Camera");
            ScreenShotController.ScreenShotTaken -= onTaken;
            Assert.True(taken);
            // The UI root is active again once the shot is done.
            Assert.True(UIUtility.UIRoot.gameObject.activeSelf);
            Assert.Contains(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "gallery")),
                file => Path.GetFileName(file).StartsWith("FireAndIce_"));
        }

        [Fact]
        public void Processed_texts_fill_the_server_templates()
        {
            TestScene.Start().Home();
            var prize = PrizeInfoRecord.GetPrizeInfos().First(p => p.name == "Cocktail");
            // The seed's server templates come back with the prize's name filled in.
            Assert.Equal("I just won a Cocktail at the hotel!", SocialController.ProcessedFacebookWinText(prize));
            Assert.Equal("I sided with the devil at the hotel tonight. https://hotel.example/play", SocialController.ProcessedTwitterDevilShareText);
        }

        [Fact]
        public void Posts_go_out_after_log_in()
        {
            // No Home here: logging in and posting need only a started scene.
            TestScene.Start();
            SocialController.LoginFacebook(ok => Assert.True(ok));
            SocialController.PostFacebook("My angel", "https://hotel.example/play", "Play", ok => Assert.True(ok));
            SocialController.LoginTwitter(ok => Assert.True(ok));
            SocialController.PostTwitter("My card", "/cards/card.png", ok => Assert.True(ok));
            Assert.True(SocialController.IsLoggedIntoFacebook && SocialController.HasFacebookPermissions && SocialController.IsLoggedIntoTwitter);
            // Each post is recorded in order, with its network and its link or image.
            Assert.Equal(2, SocialStandIn.Posts.Count);
            Assert.Equal(("Facebook", "https://hotel.example/play", "Play"), (SocialStandIn.Posts[0].Network, SocialStandIn.Posts[0].Link, SocialStandIn.Posts[0].LinkName));
            Assert.Equal(("Twitter", "/cards/card.png"), (SocialStandIn.Posts[1].Network, SocialStandIn.Posts[1].ImagePath));
        }

        [Fact]
        public void GrogOptions_delay_and_easing_drive_the_tween()
        {
            TestScene.Start();
            var values = new List<float>();
            bool ended = false;
            // Interpolate hands the lambda each eased value over 1 s of tween time, which starts
            // only after the 0.5 s delay.
            Grog.Interpolate(DataController.Instance.gameObject, t => values.Add(t), 1f,
                Grog.Options.Delay(0.5f).TweenQuadIn().CallbackEnd(() => ended = true));
            // 0.4 s is still inside the delay, so no value has been produced.
            StandInEngine.Run(0.4f);
            Assert.Empty(values);
            // Running until idle covers the rest of the delay and the whole tween.
            StandInEngine.RunUntilIdle();
            Assert.True(ended);
            Assert.Equal(31, values.Count);             // 0 to 1 s in 1/30 s steps
            Assert.Equal(0.25f, values[15], 3);         // halfway through, eased by the square
            Assert.Equal(1f, values.Last());
        }
    }
}
