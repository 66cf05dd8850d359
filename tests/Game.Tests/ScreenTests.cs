/*
 * Drives the game's screens end to end through TestScene. Each test starts a fresh scene,
 * sometimes with an edited server seed, and feeds it player commands such as taps, marker events,
 * GPS positions and key presses. It then checks the main, help, redeem and error states, which
 * containers and labels are visible, and what the social posts, server mails and Parse rows
 * recorded. The tests that use the Debug panel switch an option on ("Enabled#n", "Value#n") to
 * force a failure, then switch it off again before retrying. Because the game keeps static state,
 * TestScene.End runs after every test to put the shared data folder and seed back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Game.Data;
using Game.UI;
using Parse;
using Social;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The screens and the debug-key tools, played as a person plays them: the player's scene, its
    /// commands, and what the screens then show.
    /// </summary>
    public class ScreenTests : IDisposable
    {
        public void Dispose()
        {
            // xUnit makes a new instance for each test and calls Dispose after it, so End runs
            // after every test, including failed ones, and the next test never sees this test's
            // data folder or edited seed.
            TestScene.End();
        }

        [Fact]
        public void First_run_goes_from_splash_through_the_terms_to_home()
        {
            // A fresh install has never agreed, so the first Next on the splash lands on the
            // terms.
            var t = TestScene.Start().Do("tap Next");
            Assert.Equal(UIStatesMain.TermsAndConditions, t.Main);

            t.Do("tap Agree");
            Assert.Equal(UIStatesMain.Home, t.Main);
            // Agree both stores the flag and brings up the data controller; the next test relies
            // on that stored flag to skip the terms.
            Assert.True(PelviVio.Data.Data.GetBool("agreed_to_terms"));
            Assert.True(DataController.Initialized);
        }

        [Fact]
        public void Once_agreed_splash_goes_straight_home()
        {
            var t = TestScene.Start();
            // The flag is set after the scene is built but before Next, so the splash reads it
            // when Next is tapped, not when the scene starts.
            PelviVio.Data.Data.SetBool("agreed_to_terms", true);

            t.Do("tap Next");
            Assert.Equal(UIStatesMain.Home, t.Main);
        }

        [Fact]
        public void A_conversation_begun_again_plays_each_items_emotion()
        {
            // The first item snaps the devil to Contrary; the second turns it back to Beckoning, the
            // emotion it ended the last conversation on.
            var t = TestScene.Start().ToChoice().Do("tap Back", "tap Play", "marker 0 lost", "marker 0 found");
            // Single also fails the test unless marker 0 carries exactly one animation named
            // Devil.
            var devil = t.Scene.Markers[0].GetComponentsInChildren<Animation>().Single(a => a.name == "Devil");
            // The count is taken before Next so that only clips played by this tap are searched:
            // with 5 already recorded, Skip(5) leaves just the new ones.
            int played = devil.StandInPlayed.Count;

            t.Do("tap Next");
            // StartsWith matches the crossfade to the Beckoning clip whatever arguments are logged
            // after its name.
            Assert.Contains(devil.StandInPlayed.Skip(played), clip => clip.StartsWith("CrossFade DevilBeckoning"));
        }

        [Fact]
        public void Leaving_the_choice_closes_the_coaster_switch_prompt()
        {
            // Losing marker 0 and finding marker 1 while on the choice raises the prompt that
            // offers to switch to the other coaster's conversation.
            var t = TestScene.Start().ToChoice().Do("marker 0 lost", "marker 1 found");
            Assert.True(t.Shown("ConversationCancel"));

            t.Do("tap AngelChoice");
            Assert.Equal(UIStatesMain.ShareAngel, t.Main);
            Assert.False(t.Shown("ConversationCancel"));
        }

        [Fact]
        public void Choice_gates_ask_for_gps_then_the_hotel_before_the_share()
        {
            // With GPS off and the player at 0,0, choosing stops at the first gate, which asks for
            // GPS.
            var t = TestScene.Start().Do("gps off").ToChoice("at 0 0").Do("tap AngelChoice");
            Assert.Equal(UIStatesMain.EnableGps, t.Main);

            // GPS is back but the player is still at 0,0, so Retry passes the GPS gate and stops
            // at the hotel-location gate.
            t.Do("gps on", "tap Retry");
            Assert.Equal(UIStatesMain.PlayAtHotel, t.Main);

            // AtHotel builds an "at" command from the configured latitude and longitude, so Retry
            // there clears the last gate.
            t.Do(t.AtHotel, "tap Retry");
            Assert.Equal(UIStatesMain.ShareAngel, t.Main);
        }

        [Fact]
        public void Choice_gate_cools_an_interaction_down_after_its_spin()
        {
            // The first pass through marker 1 tweets and earns a spin; going back to the menu and
            // replaying the same marker reaches the choice again within the cooldown.
            var t = TestScene.Start().Home().Do("tap Play", "marker 1 found", "tap Next", "tap Next", "tap DevilChoice", "tap Twitter", "tap Tweet",
                                                "tap MainMenu", "tap Play", "marker 1 lost", "marker 1 found", "tap Next", "tap Next", "tap DevilChoice");
            Assert.Equal(UIStatesMain.Cooldown, t.Main);

            t.Do("tap FindAnotherTrigger");
            Assert.Equal(UIStatesMain.Search, t.Main);
        }

        [Fact]
        public void Choice_gate_closes_the_game_after_the_competition_end()
        {
            // The seed sets the first Config row keyed competition_end_year to 2001, a year long
            // gone, so the choice gate reports the competition over; First throws if the seed has
            // no such row.
            var t = TestScene.Start(seed: d => d["Config"].First(c => (string)c["key"] == "competition_end_year")["value"] = "2001")
                             .ToChoice().Do("tap AngelChoice");
            Assert.Equal(UIStatesMain.CompetitionOver, t.Main);
        }

        [Fact]
        public void Sharing_posts_and_earns_a_spin()
        {
            var t = TestScene.Start().ToChoice().Do("tap AngelChoice", "tap Facebook", "tap Post");

            Assert.Equal(UIStatesMain.WellDone, t.Main);
            // Assert.Single fails unless exactly one post was made, so a double post would also
            // fail here.
            var post = Assert.Single(SocialStandIn.Posts);
            Assert.Equal("My angel talked me into a night of pure indulgence at the hotel!", post.Text);
            // The spin is earned but not yet spun, so it is recorded as Spinnable.
            Assert.Equal(SpinStatus.Spinnable, Assert.Single(SpinRecord.GetSpins()).Status);
        }

        [Fact]
        public void A_refused_log_in_still_earns_the_spin()
        {
            // After "social refuse" the log-in is refused, yet the flow still reaches WellDone and
            // records a spin, with nothing posted.
            var t = TestScene.Start().ToChoice().Do("social refuse", "tap DevilChoice", "tap Twitter", "tap Tweet");

            Assert.Equal(UIStatesMain.WellDone, t.Main);
            Assert.Empty(SocialStandIn.Posts);
            Assert.Single(SpinRecord.GetSpins());
        }

        [Theory]
        [InlineData("Unlucky", UIStatesMain.Lose)]
        [InlineData("Cocktail", UIStatesMain.Win)]
        public void The_wheel_stops_on_the_prize_and_routes_by_it(string prize, UIStatesMain result)
        {
            // Prizes gives weight 1 to the named prize and 0 to all others, so the wheel can only
            // stop on it; "drag 60" makes the spin gesture.
            var t = TestScene.Start(seed: TestScene.Prizes(prize)).ToChoice().Do("tap AngelChoice", "tap Facebook", "tap Post", "tap Spin", "drag 60");

            Assert.Equal(result, t.Main);
            Assert.Equal(prize, Assert.Single(SpinRecord.GetSpins()).PrizeInfo.name);
        }

        [Fact]
        public void The_prize_list_shows_each_slot_by_its_spins_status()
        {
            // Spins reads its numbers in (spin_time, redeem_time) pairs, so this seeds three
            // spins: never spun (0, 0), spun but not redeemed (1000, 0) and redeemed (1000, 2000);
            // prize_info is left empty only when spin_time is 0.
            var t = TestScene.Start(seed: TestScene.Spins(0, 0, 1000, 0, 1000, 2000)).Home().Do("tap Redeem");

            Assert.Equal(UIStatesMain.Redeem, t.Main);
            // For slots prize1 to prize4, the names of the active labels are joined with commas,
            // giving one string per slot.
            var shown = Enumerable.Range(1, 4).Select(i => string.Join(",", t.Scene.Find("RedeemWindow", "prize" + i)
                                                                  .GetComponentsInChildren<UILabel>(false).Select(l => l.name)));
            // The strings are sorted, so each slot must show a different label set but the slots'
            // order is not checked.
            Assert.Equal(new[] { "LabelPlay", "LabelPrizeName", "LabelPrizeName,LabelRedeemDate,LabelRedeemed,LabelRedeemedTime", "LabelSpin" },
                         shown.OrderBy(s => s));
        }

        [Fact]
        public void The_staff_code_redeems_the_voucher_and_mails_the_desk()
        {
            // A single spun but unredeemed spin is seeded, and 1111 is refused as the staff code.
            var t = TestScene.Start(seed: TestScene.Spins(1000, 0)).Home().Do("tap Redeem", "tap prize1", "tap VoucherRedeemed", "type 1111", "tap Next");
            Assert.Equal(UIStatesRedeem.InvalidCode, t.Redeem);

            // Back returns to code entry, and 4321 is accepted.
            t.Do("tap Back", "type 4321", "tap Next");
            Assert.Equal(UIStatesRedeem.Enjoy, t.Redeem);
            // Exactly one mail is sent, and it must contain the hotel desk's address.
            Assert.Contains("joburg-desk@hotel.example", Assert.Single(ParseServer.Mails));
            Assert.Equal(SpinStatus.Redeemed, Assert.Single(SpinRecord.GetSpins()).Status);
        }

        [Fact]
        public async Task A_voucher_redeemed_elsewhere_ends_on_the_invalid_spin_error()
        {
            var t = TestScene.Start(seed: TestScene.Spins(1000, 0)).Home().Do("tap Redeem", "tap prize1", "tap VoucherRedeemed", "type 4321");
            // Calling the cloud function directly redeems the seeded row "Seeded0" on the server
            // before the app submits, so the app's own redeem arrives for a spin that is already
            // redeemed.
            await ParseCloud.CallFunctionAsync<object>("redeem_prize", new Dictionary<string, object> { { "spin_id", "Seeded0" } });

            t.Do("tap Next");
            Assert.Equal(UIStatesError.InvalidSpin, t.Error);
            Assert.Equal(UIStatesMain.Redeem, t.Main);
            // The device still holds its one spin, and after the server's redemption its prize
            // reads Unlucky.
            Assert.Equal("Unlucky", Assert.Single(SpinRecord.GetSpins()).PrizeInfo.name);
        }

        [Fact]
        public void A_won_prize_is_shared_from_the_enjoy_screen()
        {
            var t = TestScene.Start(seed: TestScene.Spins(1000, 0)).Home().Do("tap Redeem", "tap prize1", "tap VoucherRedeemed", "type 4321", "tap Next", "tap Twitter");
            // The share text is built from the won prize's name and the play link, and is checked
            // on the label before anything is posted.
            Assert.Equal("I just won a Cocktail at the hotel! https://hotel.example/play", t.Label("TweetText"));

            t.Do("tap Tweet");
            Assert.Equal("I just won a Cocktail at the hotel! https://hotel.example/play", Assert.Single(SocialStandIn.Posts).Text);
            // Posting closes the redeem overlay and leaves the player on the prize list.
            Assert.Equal(UIStatesRedeem.None, t.Redeem);
            Assert.Equal(UIStatesMain.Redeem, t.Main);
        }

        [Fact]
        public void An_ecard_is_posted_and_saved_to_the_gallery()
        {
            var t = TestScene.Start().Do("tap Next", "tap Agree", "tap Ecard", "tap Gallery");
            // The screenshot is written to the file in persistentDataPath that the next "photo"
            // command picks as the ecard image.
            Application.CaptureScreenshot("photo.png");
            t.Do("photo " + Path.Combine(Application.persistentDataPath, "photo.png"), "tap Halo", "tap Next", "tap Share",
                 "type My card", "tap Post");

            Assert.Equal(UIStatesMain.EcardSaveOrShare, t.Main);
            var post = Assert.Single(SocialStandIn.Posts);
            Assert.Equal("My card", post.Text);
            // The posted image must exist on disk, not only as a path.
            Assert.True(File.Exists(post.ImagePath));

            t.Do("tap SaveAndClose");
            Assert.Equal(UIStatesMain.Home, t.Main);
            // SaveAndClose keeps the posted image in the gallery folder under the same file name.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "gallery", Path.GetFileName(post.ImagePath))));
        }

        [Fact]
        public void Help_pages_page_over_the_search_and_close()
        {
            var t = TestScene.Start().Do("tap Next", "tap Agree", "tap Play", "tap Help", "tap NextModal");
            Assert.Equal(UIStatesHelp.SearchPage2, t.Help);
            // The Searching container stays active beneath the help pages.
            Assert.True(t.Shown("Searching"));

            t.Do("tap BackModal", "tap CloseModal");
            Assert.Equal(UIStatesHelp.None, t.Help);
            Assert.Equal(UIStatesMain.Search, t.Main);
        }

        [Fact]
        public void The_connection_error_retries_the_log_in()
        {
            // Debug option 1 is switched on with its value toggled before the panel closes, so the
            // log-in behind Agree fails with the connection error.
            var t = TestScene.Start().Do("tap Next", "tap Debug", "tap Enabled#1", "tap Value#1", "tap Debug", "tap Agree");
            Assert.Equal(UIStatesError.Connection, t.Error);

            // Option 1 is switched off again before Retry, so the retried log-in succeeds and the
            // data controller starts.
            t.Do("tap Debug", "tap Enabled#1", "tap Debug", "tap Retry");
            Assert.Equal(UIStatesError.None, t.Error);
            Assert.True(DataController.Initialized);
        }

        [Fact]
        public void A_spin_retried_through_the_gps_and_location_errors_spins_at_the_hotel()
        {
            // Option 7 forces the GPS check at Spin to fail, and "at 0 0" puts the player away
            // from the hotel.
            var t = TestScene.Start().ToChoice().Do("tap AngelChoice", "tap Twitter", "tap Tweet",
                                                     "tap Debug", "tap Enabled#7", "tap Value#7", "tap Debug", "at 0 0", "tap Spin");
            Assert.Equal(UIStatesError.GpsRedeem, t.Error);

            t.Do("tap Retry");
            // Retry passes the GPS check this time, but the location check then fails because the
            // player is still at 0,0.
            Assert.Equal(UIStatesError.Location, t.Error);

            // With option 7 off and the player at the hotel, Retry clears the error and reaches
            // the wheel.
            t.Do("tap Debug", "tap Enabled#7", "tap Debug", t.AtHotel, "tap Retry");
            Assert.Equal(UIStatesError.None, t.Error);
            Assert.Equal(UIStatesMain.Spin, t.Main);
        }

        [Fact]
        public async Task Migration_moves_the_stackmob_spins_into_parse_with_parse_ids()
        {
            TestScene.Start("migration").Do("key S", "key P");

            // The row PRJFl3Ea4p is excluded because the seed already has it; the failed run below
            // shows it is the only spin without migration.
            var spins = (await ParseObject.GetQuery("Spin").FindAsync()).Where(s => s.ObjectId != "PRJFl3Ea4p").ToList();
            Assert.Equal(3, spins.Count);
            // Every migrated spin points to an interaction id in Parse's "Int" form instead of its
            // old StackMob id.
            Assert.All(spins, s => Assert.StartsWith("Int", s.Get<string>("interaction")));
            Assert.Contains(spins, s => s.Get<string>("prize_info") == "Pri0000002");

            // With no interaction on Parse to match, nothing is saved and the failure is logged.
            TestScene.Start("migration", d => d["Interaction"] = new Newtonsoft.Json.Linq.JArray()).Do("key S", "key P");
            Assert.Single(await ParseObject.GetQuery("Spin").FindAsync());
            Assert.Contains(StandInEngine.Log, line => line.StartsWith("Error: Spin migration failed"));
        }

        [Fact]
        public void SendGridTest_mails_a_test_message()
        {
            TestScene.Start("sendgrid").Do("key S");

            Assert.Contains("TEST MESSAGE", Assert.Single(ParseServer.Mails));
        }

        [Fact]
        public async Task ParseTest_logs_in_and_redeems_its_spin()
        {
            // This tool does its work when the scene starts, so no key is pressed.
            TestScene.Start("parsetest");

            var spin = (await ParseObject.GetQuery("Spin").FindAsync()).Single(s => s.ObjectId == "PRJFl3Ea4p");
            // A nonzero redeem_time shows the tool redeemed the spin on the server.
            Assert.NotEqual(0L, spin.Get<long>("redeem_time"));
            Assert.Contains("spin complete", StandInEngine.Log);
        }
    }
}
