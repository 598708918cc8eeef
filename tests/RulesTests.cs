// Rules the game's own classes carry: a pot's crop timers (fresh, restored with time left, restored
// full), the text table, the screen stack and the interstitial switch kept across launches.
using Dordevel.UI;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Puts a pot straight into the open cell (x, 2), as the save loader does.
        /// </summary>
        private static Flower Pot(Game game, int x, string type, int level, double remaining = 0, bool full = false)
        {
            Cell cell = game.CellAt(x, 2);
            Flower pot = new Flower(ResourceLoader.CreateFlower(type, level), remaining, 0, full);
            pot.StandedCells = new[] { cell };
            GridController.Instance.SpawnObjectAtCell(cell, pot);
            return pot;
        }

        private static void Has(Flower pot, int count, bool full)
        {
            Assert.Equal(count, pot.GetCount());
            Assert.Equal(full, pot.GetFullState());
        }

        [Fact]
        public void FreshPotGainsOneCropPerIntervalUpToItsMaximumAndThenStaysFull()
        {
            Game game = Play.NewGame();
            Flower pot = Pot(game, 9, _define.Yellowlilies, 2);

            // 22 s for 4 crops: one crop every 5.5 s.
            game.Wait(5.3f);
            Has(pot, 0, false);
            game.Wait(0.4f);
            Has(pot, 1, false);
            game.Wait(11f);
            Has(pot, 3, false);
            game.Wait(5.5f);
            Has(pot, 4, true);
            game.Wait(30f);
            Has(pot, 4, true);
            Assert.Contains("Ye2:4", game.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RestoredPotsCountCropsAlreadyGrownAndFinishOnTime()
        {
            Game game = Play.NewGame();
            // 13 s for 3 crops, 10 s left: 10 / 4.33 rounded up = 3 still to come, none grown yet.
            Flower growing = Pot(game, 9, _define.Bellflowers, 1, 10);
            Flower full = Pot(game, 10, _define.Buttercups, 3, 0, true);
            // 2 s left, less than one crop's 4.33 s: the last crop still to come, in 2 s.
            Flower late = Pot(game, 11, _define.Bellflowers, 1, 2);

            Has(growing, 0, false);
            Has(late, 2, false);
            Assert.Equal(10f, growing.GetTimer().RemainingTime(), 3);
            game.Wait(0.2f);
            Has(full, 8, true);
            game.Wait(3f);
            Has(growing, 0, false);
            Has(late, 3, true);
            game.Wait(0.4f);
            Has(growing, 1, false);
            game.Wait(6.5f);
            Has(growing, 3, true);
            game.Wait(40f);
            Has(growing, 3, true);
            Has(full, 8, true);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LocalizatorGivesTableTextForKnownKeysAndTheKeyItselfOtherwise()
        {
            Game game = Play.NewGame();

            Assert.Contains(": Level 1", game.Show());
            Assert.Equal("Level {0}", Localizator.s(_define.HudLevel));
            Assert.Equal("Yellow lilies", Localizator.s(_define.Yellowlilies, SystemLanguage.Russian));
            Assert.Equal("Boost for<br>5 minutes", Localizator.s(_define.Boost5Min));
            Assert.Equal("no_such_key", Localizator.s("no_such_key"));
        }

        [Fact]
        public void PopupsOpenOverTheGameScreenAndCloseBackToIt()
        {
            Game game = Play.FinishedTutorial();

            game.Click("Settings");
            Assert.Contains("popups: SettingsPopup\n", game.Show());
            Assert.True(Object.FindObjectOfType<GameScreen>().gameObject.activeInHierarchy);
            game.Click("SettingsClose");
            game.Click("Supply");
            Assert.Contains("popups: SupplyInfoPopup\n", game.Show());
            game.Click("SupplyClose");

            Assert.Contains("popups: none", game.Show());
            Assert.NotNull(Object.FindObjectOfType<GameScreen>());
            // The game screen is back on top of the stack: the back key reaches it and quits.
            game.Execute("back");
            Assert.True(game.Finished);
        }

        [Fact]
        public void InterstitialsStartAtLevelFourAndStayOnAfterARelaunch()
        {
            Game game = Play.FinishedTutorial();
            game.Click("Settings");
            game.Click("SettingsClose");
            Assert.Equal(0, Dordevel.DordevelLocator.getPlugin().InterstitialCount);

            // One order before level 4.
            game.ServeOrderAt(3, 8);
            game.Click("LevelUpClose");
            Assert.Equal(4, ResourceLoader.Player.Level);

            Game again = Play.Relaunch();
            Assert.Equal(1, PlayerPrefs.GetInt(_define.InterstitialAdsOn, 0));
            again.Click("Settings");
            again.Click("SettingsClose");
            Assert.Equal(1, Dordevel.DordevelLocator.getPlugin().InterstitialCount);
            Assert.Empty(Engine.Errors);
        }
    }
}
