// The popups through host/'s game scene: settings, warehouse, pot info, the two boost offers and
// their in-app purchases, the back key, and the booster buttons' highlights.
using System.Collections.Generic;
using System.Linq;
using Dordevel;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PopupTests
    {
        private static string Line(Game game, string start)
        {
            // Takes the first screen line starting with the label and a colon; First throws if
            // there is none.
            return game.Show().Split('\n').First(l => l.StartsWith(start + ":")).Trim();
        }

        private static string[] Buttons(Game game)
        {
            // Substring(9) drops the 9 characters of "buttons: ", leaving comma-separated button
            // names.
            return Line(game, "buttons").Substring(9).Split(", ");
        }

        private static float Volume(bool music)
        {
            // True gives the music sound's volume; false gives the loudest of all other sounds.
            return SoundController.Instance.Sounds.Where(kv => (kv.Key == _define.FlowersMusic) == music).Max(kv => kv.Value.volume);
        }

        private static void AssertToggles(Game game, string state, float sounds, float music)
        {
            string screen = game.Show();
            foreach (string name in new[] { "Sound", "Music" })
            {
                Assert.Contains("SettingsPopup/Panel/" + name + "/" + state + ": " + state, screen);
                Assert.DoesNotContain("SettingsPopup/Panel/" + name + "/" + (state == "On" ? "Off" : "On") + ":", screen);
                // The icon sprite is named after toggle and state, e.g. "sound_off".
                Assert.Equal(name.ToLower() + "_" + state.ToLower(), Engine.SceneObjects().First(g => g.name == name).GetComponent<Image>().sprite.name);
            }
            // The minimum here and the maximum in Volume(false) both equal sounds only when every
            // effect sound has that volume.
            Assert.Equal(sounds, SoundController.Instance.Sounds.Where(kv => kv.Key != _define.FlowersMusic).Min(kv => kv.Value.volume));
            Assert.Equal(sounds, Volume(false));
            Assert.Equal(music, Volume(true));
        }

        private static int Pots(Game game, int level)
        {
            // Counts pots of that level over all 21 × 7 cells, row by row.
            return Enumerable.Range(0, 147).Count(i => game.CellAt(i % 21, i / 21).GetObj() is Flower f && f.GetSO().Level == level);
        }

        [Fact]
        public void SettingsToggleSoundAndMusicOpenTheStoreAndKeepTheChoiceAcrossLaunches()
        {
            Game game = Play.FinishedTutorial();
            game.Click("Settings");
            Assert.Equal("popups: SettingsPopup", Line(game, "popups"));
            // Defaults: effects at 1, music at 0.5.
            AssertToggles(game, "On", 1f, 0.5f);
            game.Click("Sound");
            // The Sound toggle leaves the music volume alone.
            Assert.Equal(0.5f, Volume(true));
            game.Click("Music");
            AssertToggles(game, "Off", 0f, 0f);
            game.Click("MoreGames");
            Assert.Equal(new[] { "market://search?q=pub:ExamplePublisher" }, Application.OpenedUrls);
            game.Click("SettingsClose");
            Assert.Equal("popups: none", Line(game, "popups"));
            // Closing settings shows no interstitial while interstitials are off.
            Assert.Equal(0, DordevelLocator.getPlugin().InterstitialCount);

            game = Play.Relaunch();
            game.Click("Settings");
            // Both switches stay off after the relaunch, so the choice is saved; switching them on
            // restores 1 and 0.5.
            AssertToggles(game, "Off", 0f, 0f);
            game.Click("Sound");
            game.Click("Music");
            AssertToggles(game, "On", 1f, 0.5f);
            // Interstitials come on at level 4; switched on here directly (the job allows it).
            GridController.Instance.CallInterstitialAdsOn();
            game.Click("SettingsClose");
            Assert.Equal(1, DordevelLocator.getPlugin().InterstitialCount);
        }

        [Fact]
        public void WarehouseListsEachUnlockedFlowerOnceWithItsCountAtEveryOpening()
        {
            Game game = Play.FinishedTutorial();
            // Opening twice catches rows added again at a second opening.
            for (int i = 0; i < 2; i++)
            {
                game.Click("Supply");
                Assert.Equal("popups: SupplyInfoPopup", Line(game, "popups"));
                string[] rows = Engine.SceneObjects().Where(g => g.name == "SupplyRow(Clone)")
                    .Select(g => ResourceLoader.WarehouseIcons.First(kv => kv.Value == g.GetComponent<Image>().sprite).Key + " " + g.transform.GetChild(0).GetComponent<Text>().text).ToArray();
                // The tutorial leaves 3 Buttercups; Yellowlilies are listed at 0.
                Assert.Equal(new[] { "Buttercups 3", "Yellowlilies 0" }, rows);
                game.Click("SupplyClose");
                Assert.Equal("popups: none", Line(game, "popups"));
            }
        }

        [Fact]
        public void PotInfoShowsThePotHarvestsItWhenFullAndItsVideoFillsIt()
        {
            Game game = Play.FinishedTutorial();
            game.Tap(10, 4);
            string screen = game.Show();
            // "HarvestTime: 00:1" is a prefix, so any countdown from 10 to 19 s passes.
            foreach (string text in new[] { "Title: Buttercups:\\nMedium pot", "Level: Level 2", "CurrAmount: 0/4", "MaxCount: 4", "IncomeTime: 20", "HarvestTime: 00:1" })
            {
                Assert.Contains("FlowerInfoPopup/Panel/" + text, screen);
            }
            // An empty pot offers the video but no harvest; a full one offers the reverse.
            Assert.Contains("AwardVideo", Buttons(game));
            Assert.DoesNotContain("Harvest", Buttons(game));
            game.Click("FlowerInfoClose");

            game.Wait(20);
            game.Tap(10, 4);
            Assert.Contains("CurrAmount: 4/4", game.Show());
            Assert.Contains("HarvestTime: 00:00 sec", game.Show());
            Assert.DoesNotContain("AwardVideo", Buttons(game));
            game.Click("Harvest");
            Assert.Equal("popups: none", Line(game, "popups"));
            // Harvest adds the 4 crops to the 3 in stock, making 7, and empties the pot.
            Assert.Equal(7, ResourceLoader.SupplyCounts["Buttercups"]);
            Assert.Equal(0, game.PotAt(10, 4).GetCount());

            game.Tap(10, 4);
            game.Click("AwardVideo");
            game.Wait(2.5f);
            // 2.5 s after the video starts the empty pot is full; harvesting gives 7 + 4 = 11.
            Assert.Contains("CurrAmount: 4/4", game.Show());
            Assert.Equal(4, game.PotAt(10, 4).GetCount());
            game.Click("Harvest");
            Assert.Equal(11, ResourceLoader.SupplyCounts["Buttercups"]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PotCountdownShowsWholeSecondsRoundedUpAndCarriedIntoMinutes()
        {
            Game game = Play.FinishedTutorial();
            // No pot reachable this early grows for a minute, so the level-2 Buttercups get 80 s.
            game.PotAt(10, 4).GetSO().IncomeTime[1] = 80;
            game.Wait(20);
            game.Tap(10, 4);
            // Harvesting restarts the timer at the new 80 s, shown as 01:20.
            game.Click("Harvest");
            game.Tap(10, 4);
            Assert.Contains("HarvestTime: 01:20 sec", game.Show());
            // With 59.6 s left, rounding up gives 60 s, carried into 01:00 rather than 00:60; 0.8
            // s later 58.8 s shows 00:59.
            game.Wait(game.PotAt(10, 4).GetTimer().RemainingTime() - 59.6f);
            Assert.Contains("HarvestTime: 01:00 sec", game.Show());
            game.Wait(0.8f);
            Assert.Contains("HarvestTime: 00:59 sec", game.Show());
        }

        [Fact]
        public void DoubleCropOfferShowsItsPriceAndItsVideoDoublesCropsForFiveMinutes()
        {
            Game game = Play.FinishedTutorial();
            game.Click("DoubleBoost");
            Assert.Contains("DoubleCropInApp/Price: $1.99", game.Show());
            // The in-app click alone sets no flag and leaves the popup open.
            game.Click("DoubleCropInApp");
            Assert.Equal(0, PlayerPrefs.GetInt(_define.DoubledFlowersInApp));
            Assert.Equal("popups: DoubleCropIncomePopup", Line(game, "popups"));
            // The video closes the popup and turns the boost on; while it is on, DoubleBoost opens
            // nothing.
            game.Click("DoubleCropVideo");
            Assert.Equal("popups: none", Line(game, "popups"));
            Assert.Equal(1, PlayerPrefs.GetInt(_define.BoostedDoubleCrop));
            game.Click("DoubleBoost");
            Assert.Equal("popups: none", Line(game, "popups"));
            game.Wait(5);
            Assert.Equal(2, game.PotAt(10, 4).GetCount());
            // 5 + 294 = 299 s after the video the flag is still on; at 300 s, five minutes, it
            // goes off.
            game.Wait(294);
            Assert.Equal(1, PlayerPrefs.GetInt(_define.BoostedDoubleCrop));
            game.Wait(1);
            Assert.Equal(0, PlayerPrefs.GetInt(_define.BoostedDoubleCrop));
        }

        [Fact]
        public void UpgradedPotOfferShowsItsPriceAndItsVideoMakesBoughtSeedsLevelTwo()
        {
            Game game = Play.FinishedTutorial();
            game.Click("UpgradeBoost");
            Assert.Contains("UpgradePotInApp/Price: $2.99", game.Show());
            game.Click("UpgradePotInApp");
            Assert.Equal(0, PlayerPrefs.GetInt(_define.UpgradedPotInApp));
            Assert.Equal("popups: IncreaseStartLevelPopup", Line(game, "popups"));
            game.Click("UpgradePotVideo");
            Assert.Equal("popups: none", Line(game, "popups"));
            Assert.Equal(1, PlayerPrefs.GetInt(_define.BoostedUpdatedPot));
            game.Click("Seed1");
            // The tutorial's pot and the new level-2 one make 2; no level-1 pot exists.
            Assert.Equal(2, Pots(game, 2));
            Assert.Equal(0, Pots(game, 1));
        }

        [Fact]
        public void SkippedVideosGiveNothingAndKeepTheirPopupsOpen()
        {
            Game game = Play.FinishedTutorial();
            // From here every rewarded video reports being skipped.
            DordevelLocator.getPlugin().RewardedVideoResult = false;
            game.Click("DoubleBoost");
            game.Click("DoubleCropVideo");
            Assert.Equal("popups: DoubleCropIncomePopup", Line(game, "popups"));
            game.Click("DoubleCropClose");
            game.Click("UpgradeBoost");
            game.Click("UpgradePotVideo");
            Assert.Equal("popups: IncreaseStartLevelPopup", Line(game, "popups"));
            game.Click("UpgradePotClose");
            Assert.Equal(0, PlayerPrefs.GetInt(_define.BoostedDoubleCrop) + PlayerPrefs.GetInt(_define.BoostedUpdatedPot));

            game.Tap(10, 4);
            game.Click("AwardVideo");
            // After a skipped pot video the info popup stays as it was and the pot's timer runs
            // again.
            game.Wait(3);
            Assert.Equal("popups: FlowerInfoPopup", Line(game, "popups"));
            Assert.Contains("AwardVideo", Buttons(game));
            Assert.DoesNotContain("Harvest", Buttons(game));
            Assert.False(game.PotAt(10, 4).GetTimer().IsPaused());
        }

        [Fact]
        public void PaidPurchasesAreRememberedHideTheirButtonsAndTakeEffect()
        {
            Game game = Play.FinishedTutorial();
            // The store now answers every purchase as paid.
            Billing.Store.AnswerPaidForTest(true);
            game.Click("DoubleBoost");
            game.Click("DoubleCropInApp");
            game.Click("DoubleCropClose");
            game.Click("UpgradeBoost");
            game.Click("UpgradePotInApp");
            game.Click("UpgradePotClose");
            game.Wait(5);
            Assert.Equal(2, game.PotAt(10, 4).GetCount());
            // Both paid boost buttons leave the button bar.
            Assert.DoesNotContain("DoubleBoost", Buttons(game));
            Assert.DoesNotContain("UpgradeBoost", Buttons(game));
            for (int launch = 0; launch < 2; launch++)
            {
                // The first pass checks the running game, the second a relaunch: both flags are
                // saved and each Seed1 adds one level-2 pot.
                game = launch == 0 ? game : Play.Relaunch();
                Assert.Equal(1, PlayerPrefs.GetInt(_define.DoubledFlowersInApp));
                Assert.Equal(1, PlayerPrefs.GetInt(_define.UpgradedPotInApp));
                int pots = Pots(game, 2);
                game.Click("Seed1");
                Assert.Equal(pots + 1, Pots(game, 2));
                Assert.Equal(0, Pots(game, 1));
            }
        }

        [Fact]
        public void ABoostPaidDuringTheTutorialStaysHiddenWhenTheTutorialShowsTheButtons()
        {
            Game game = Play.TutorialToSecondSeed();
            Billing.Store.AnswerPaidForTest(true);
            // Pays for the double crop boost before the tutorial has shown the boost buttons.
            Dordevel.Purchasing.Purchaser.Instance.BuyProductWithId(_define.DoubledFlowersInApp);
            Play.FinishedTutorial(game);
            Assert.DoesNotContain("DoubleBoost", Buttons(game));
            Assert.Contains("UpgradeBoost", Buttons(game));
        }

        [Fact]
        public void BackKeyQuitsFromTheGameScreenButNotFromAPopup()
        {
            Game game = Play.NewGame();
            game.Click("Supply");
            game.Execute("back");
            // With a popup open, back does not end the game; with none it requests quit.
            Assert.False(game.Finished);
            game.Click("SupplyClose");
            game.Execute("back");
            Assert.True(Engine.QuitRequested);
        }

        /// <summary>
        /// Runs the game for that long; for each highlight the game time it first left its place
        /// (0 if never), its lowest y, and whether it came back to its place afterwards.
        /// </summary>
        private static List<(float, float, bool)> Sweeps(Game game, float seconds)
        {
            // Highlights are objects named "Highlight" plus one more character, read as
            // RectTransforms.
            var highlights = Engine.SceneObjects().Where(g => g.name.StartsWith("Highlight") && g.name.Length == 10).Select(g => (RectTransform)g.transform).ToList();
            // Each entry starts as (0, 0, false): not yet left, lowest y 0, not back.
            var seen = highlights.Select(h => (0f, 0f, false)).ToList();
            // Steps of 0.1 s game time; 23 s give about 230 steps, float rounding possibly adding
            // one.
            for (float t = 0; t < seconds; t += 0.1f)
            {
                game.Wait(0.1f);
                for (int i = 0; i < highlights.Count; i++)
                {
                    float y = highlights[i].anchoredPosition.y;
                    (float first, float low, bool back) = seen[i];
                    // The first y below 0 records the game time; low keeps the minimum y; back
                    // turns true once y is exactly 0 again after leaving, and stays true.
                    seen[i] = (first == 0 && y < 0 ? Time.time : first, System.Math.Min(low, y), back || (first > 0 && y == 0));
                }
            }
            return seen;
        }

        [Fact]
        public void BoosterHighlightsSweepAfterPausesOfTenToTwentyOneSeconds()
        {
            Play.FinishedTutorial();
            Game game = Play.Relaunch();
            // Watches 23 s after a relaunch: all 4 highlights must leave between 10 and 22 s, dip
            // to between -245 and -150 and return to 0.
            List<(float, float, bool)> sweeps = Sweeps(game, 23);
            Assert.Equal(4, sweeps.Count);
            foreach ((float first, float low, bool back) in sweeps)
            {
                Assert.InRange(first, 10f, 22f);
                Assert.InRange(low, -245f, -150f);
                Assert.True(back);
            }
        }
    }
}
