// Progress through host/'s game scene: orders, levelling up, the tutorial's steps, and resuming a saved game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
#pragma warning disable SYSLIB0011

namespace Tests
{
    public class ProgressTests
    {
        /// <summary>
        /// Served orders are paid from the warehouse stock. Only Buttercups and Yellowlilies appear
        /// in orders here, so the tutorial's two flowers cover every order after enough harvests.
        /// </summary>
        [Fact]
        public void ReadyOrderIsPaidFromTheWarehouseAndItsCustomerReplaced()
        {
            Game game = Play.FinishedTutorial();
            game.Wait(2);
            Assert.Equal(12, Customers().Count);
            Assert.All(Customers(), c => Assert.InRange(c.GetOrder().Count, 1, 3));
            Assert.All(Customers().SelectMany(c => c.GetOrder().Keys), k => Assert.Contains(k, new[] { "Buttercups", "Yellowlilies" }));
            // ReadyCustomer is a 1-based index into the customer list, with 0 meaning none can be
            // served, so the loop waits and cuts every pot until one order can be filled.
            while (game.ReadyCustomer() == 0)
            {
                game.Wait(6);
                Harvest(game);
            }
            int n = game.ReadyCustomer();
            Customer ready = Customers()[n - 1];
            Customer waiting = Customers().First(c => !c.GetState());
            Assert.Equal("order_ready", ready.GetCustomerView().GetOrderBackGround().GetComponent<Image>().sprite.name);
            Assert.Equal("order_common", waiting.GetCustomerView().GetOrderBackGround().GetComponent<Image>().sprite.name);
            Assert.All(ready.GetCustomerView().GetActiveOrderLayout().GetOrderElements(), e => Assert.True(e.transform.GetChild(2).gameObject.activeSelf));

            // Clicking a customer whose order can't be filled only shows its reward. The reward is
            // still visible after 4.5 s and hidden by 5.5 s.
            game.Click("Customer", Customers().IndexOf(waiting) + 1);
            GameObject reward = waiting.GetCustomerView().GetRewardLayout();
            Assert.Contains("RewardLayout/Reward: +" + waiting.GetReward(), game.Show());
            game.Wait(4.5f);
            Assert.True(reward.activeSelf);
            game.Wait(1);
            Assert.False(reward.activeSelf);

            player before = ResourceLoader.Player;
            // The supply counts are copied here, so the checks after the click compare against the
            // counts from before serving.
            Dictionary<string, int> stock = new Dictionary<string, int>(ResourceLoader.SupplyCounts);
            game.Click("Customer", n);
            Assert.Equal(before.Coins + ready.GetReward(), ResourceLoader.Player.Coins);
            Assert.Equal(before.Exp + 1, ResourceLoader.Player.Exp);
            // Each ordered flower's stock drops by exactly the amount ordered. For example, 3
            // Buttercups out of 10 leaves 7.
            Assert.All(ready.GetOrder(), o => Assert.Equal(stock[o.Key] - o.Value, ResourceLoader.SupplyCounts[o.Key]));
            Assert.Contains("Coins: " + ResourceLoader.Player.Coins, game.Show());
            game.Wait(1.25f);
            // The served customer fades out: it is partly transparent at 1.25 s and destroyed by
            // 2.5 s. A replacement keeps the queue at 12.
            Assert.InRange(ready.GetCustomerView().GetCanvasGroup().alpha, 0.1f, 0.9f);
            game.Wait(1.25f);
            Assert.True(ready.GetGameObject() == null);
            Assert.Equal(12, Customers().Count);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// Level 4 makes all four flowers in the cost table orderable. The 300 draws cover the
        /// random order sizes and flower mixes.
        /// </summary>
        [Fact]
        public void OrderRewardSumsEachFlowersCostTenthTimesAmountTruncated()
        {
            Play.NewGame();
            Dictionary<string, int> cost = new Dictionary<string, int> { { "Buttercups", 5 }, { "Yellowlilies", 8 }, { "Bluepoppies", 12 }, { "Bellflowers", 22 } };
            ResourceLoader.Player.Level = 4;
            for (int i = 0; i < 300; i++)
            {
                Customer c = CustomerGenerator.GenerateCustomer();
                Assert.InRange(c.GetOrder().Count, 1, 3);
                Assert.All(c.GetOrder(), o => Assert.InRange(o.Value, 2, 39));
                // Each line is truncated on its own before summing. For example, 7 Yellowlilies
                // give (int)(0.8 × 7) = 5 and 3 Buttercups give (int)(0.5 × 3) = 1, so the reward
                // is 6, not (int)7.1 = 7.
                Assert.Equal(c.GetOrder().Sum(o => (int)(cost[o.Key] / 10f * o.Value)), c.GetReward());
            }
        }

        [Fact]
        public void LevelUpUnlocksTheNextFlowerPaysItsRewardAndFromLevel4ShowsInterstitials()
        {
            Game game = Play.FinishedTutorial();
            // Plus adds 100000 coins, enough for PlayToLevel to buy seeds without running out.
            game.Click("Plus");
            AudioSource sound = SoundController.Instance.Sounds[_define.LevelUp];
            int plays = sound.PlayCount;
            // Before level 3 the third seed is not among the shown buttons.
            Assert.DoesNotMatch(@"buttons:.*\bSeed3\b", game.Show());
            PlayToLevel(game, 3);
            string screen = game.Show();
            // The level-up sound plays exactly once for the level-up that reaches 3.
            Assert.Equal(plays + 1, sound.PlayCount);
            Assert.Contains("popups: LevelUpPopup", screen);
            Assert.Contains("Description: New flower unlocked:\\nBlue poppies", screen);
            Assert.Contains("CoinAward: +15", screen);
            Assert.Contains("Seed3/Price: 12", screen);
            int coins = ResourceLoader.Player.Coins;
            game.Click("LevelUpClose");
            Assert.Matches(@"buttons:.*\bSeed3\b", game.Show());
            // The 15-coin award is only paid when the popup is closed, not when it appears.
            Assert.Equal(coins + 15, ResourceLoader.Player.Coins);
            // Reaching level 3 shows no interstitial.
            Assert.Equal(0, Interstitials(game));

            // The award survives a relaunch, so it was saved.
            game = Play.Relaunch();
            Assert.Equal(coins + 15, ResourceLoader.Player.Coins);
            PlayToLevel(game, 4);
            game.Click("LevelUpClose");
            // Closing the level-4 popup is the first point at which an interstitial counts.
            Assert.Equal(1, Interstitials(game));

            // One order before the end of level 30, the last in the table: it stays.
            game.ServeOrderAt(30, 494);
            Assert.Equal(30, ResourceLoader.Player.Level);
            Assert.Contains("popups: none", game.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TutorialStepsShowTheirOverlaysAndEndFreeingTheGameForGood()
        {
            Game game = Play.NewGame();
            Overlay(game, "step_1_1");
            // The camera is locked during the tutorial, so dragging the field leaves it at x 0.
            game.Drag(3, 3, 1, 3);
            Assert.Contains("camera x: 0.00", game.Show());
            Step(game, "Tutor1_1", "step_1_2");
            Step(game, "Seed1", "step_1_3");
            // The first tutorial seed lands in the pot at (10, 4) at level 1.
            Assert.Equal(1, game.PotAt(10, 4).GetSO().Level);
            Step(game, "Tutor1_3", "step_2_1");
            Step(game, "Tutor2_1", "step_2_2");
            game.Wait(3);
            game.Cut(10, 4);
            Overlay(game, "step_2_3");
            // A null overlay means no overlay is shown while the crops grow between steps.
            Step(game, "Tutor2_3", null);
            game.Wait(5);
            game.Cut(10, 4);
            Overlay(game, "step_3_1");
            Step(game, "Tutor3_1", "step_3_2");
            game.Click("Tutor3_2");
            Assert.Equal(1, ResourceLoader.Player.Exp);
            Step(game, null, "step_3_3");
            Step(game, "Tutor3_3", null);
            game.Wait(3.5f);
            Overlay(game, null);
            Step(game, null, "step_4_1");
            Step(game, "Seed1", "step_4_2");
            Assert.Equal(1, game.PotAt(9, 4).GetSO().Level);
            Step(game, "Tutor4_2", "step_4_3");
            // Dragging the second level-1 pot onto the first merges them into one level-2 pot at
            // (10, 4).
            game.Drag(9, 4, 10, 4);
            Assert.Equal(2, game.PotAt(10, 4).GetSO().Level);
            Overlay(game, "step_4_4");
            Step(game, "Tutor4_4", null);
            // The level-2 pot is cut every 21 s until an order can be served.
            while (game.ReadyCustomer() == 0)
            {
                game.Wait(21);
                game.Cut(10, 4);
            }
            Step(game, "Customer " + game.ReadyCustomer(), null);
            Step(game, "LevelUpClose", "step_5_1");
            Step(game, "Tutor5_1", "step_5_2");
            // Settings stays hidden until the last tutorial step is clicked.
            Assert.DoesNotContain("Settings", game.Show());
            Step(game, "Tutor5_2", null);
            Freed(game);
            // The same checks after a relaunch show that completing the tutorial is saved.
            Freed(Play.Relaunch());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TutorialRelaunchedMidwayResumesAtTheSavedStep()
        {
            // The saved game stops just before step 4's seed, so a relaunch must resume at
            // step_4_1 rather than at the start.
            Play.TutorialToSecondSeed();
            Game game = Play.Relaunch();
            Step(game, null, "step_4_1");
            Step(game, "Seed1", "step_4_2");
            Assert.Equal("Buttercups", game.PotAt(9, 4).GetSO().Type);
            // A second relaunch after planting still resumes inside step 4: Tutor4_2 is clickable
            // at once.
            game = Play.Relaunch();
            Step(game, "Tutor4_2", "step_4_3");
            game.Drag(9, 4, 10, 4);
            Overlay(game, "step_4_4");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RelaunchRestoresTheFarmWithPotsRipenedWhileAway()
        {
            Game game = Play.FinishedTutorial();
            int coins = ResourceLoader.Player.Coins;
            game.Click("Plus");
            Assert.Contains("Coins: " + (coins + 100000), game.Show());
            game.Tap(12, 3);
            game.Tap(12, 3);
            game.Click("Seed2");
            game.Wait(6);
            game.Cut(10, 4);
            // Farm is captured before leaving so the whole grid layout can be compared after the
            // relaunch.
            string farm = Farm(game);
            player before = ResourceLoader.Player;
            Dictionary<string, int> stock = new Dictionary<string, int>(ResourceLoader.SupplyCounts);
            Assert.Equal(CellState.open, game.CellAt(12, 3).GetState());
            AwayFor(30);

            game = Play.Relaunch();
            game.Wait(0.2f);
            Assert.Equal(farm, Farm(game));
            // Time away changes neither coins, player data nor stock. Only the pots' crops grow.
            Assert.Equal(coins + 100000 - 18, ResourceLoader.Player.Coins);
            Assert.Equal(before, ResourceLoader.Player);
            Assert.Equal(stock, ResourceLoader.SupplyCounts);
            Assert.True(TutorialController.Instance.isTutorComplete());
            // Both pots ripened while away: Bu2 shows 4 crops and Ye1 shows 2.
            Assert.Contains("Bu2:4", game.Show());
            Assert.Contains("Ye1:2", game.Show());
            Overlay(game, null);
        }

        [Fact]
        public void PotWithTimeLeftResumesWithTheCropsGrownWhileAway()
        {
            Game game = Play.FinishedTutorial();
            game.Wait(6);
            game.Cut(10, 4);
            // Seven seconds away are credited as already-grown crops on top of the time left in
            // the pot's cycle.
            AwayFor(7);

            game = Play.Relaunch();
            // One crop grew while away. Further crops then arrive on the pot's normal timer,
            // reaching its maximum of 4.
            Assert.Equal(1, game.PotAt(10, 4).GetCount());
            game.Wait(12);
            Assert.Equal(3, game.PotAt(10, 4).GetCount());
            game.Wait(1.5f);
            Assert.Equal(4, game.PotAt(10, 4).GetCount());
        }

        private static List<Customer> Customers()
        {
            // Reads the OrderQueue's private customers list by reflection. The live list is
            // returned, so later calls see customers that were replaced.
            return (List<Customer>)typeof(OrderQueue).GetField("customers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<OrderQueue>());
        }

        private static IEnumerable<Cell> Pots(Game game)
        {
            // The grid has 147 cells, 21 wide and 7 high. Index i maps to x = i % 21, y = i / 21,
            // so i = 46 gives (4, 2). Only cells holding an object are kept.
            return Enumerable.Range(0, 147).Select(i => game.CellAt(i % 21, i / 21)).Where(c => c.GetObj() != null);
        }

        private static string Farm(Game game)
        {
            // Builds one token per cell in row order: the state, then the flower type and level if
            // a pot stands there. Equal strings mean every cell and pot is unchanged.
            return string.Join(" ", Enumerable.Range(0, 147).Select(i => game.CellAt(i % 21, i / 21)).Select(c => c.GetState() + (c.GetObj() == null ? "" : ((Flower)c.GetObj()).GetSO().Type + ((Flower)c.GetObj()).GetSO().Level)));
        }

        private static void Harvest(Game game)
        {
            // The pots are collected with ToList before cutting, so cutting doesn't change the
            // sequence being walked. The cast assumes every object on the field is a Flower.
            foreach (Cell cell in Pots(game).Where(c => ((Flower)c.GetObj()).GetCount() > 0).ToList())
            {
                game.Cut(cell.GetX(), cell.GetY());
            }
        }

        /// <summary>
        /// Fills the field with the first two seeds, cuts the crops and serves ready orders until the level is reached.
        /// </summary>
        private static void PlayToLevel(Game game, int level)
        {
            while (ResourceLoader.Player.Level < level)
            {
                // The buttons alternate Seed1, Seed2, Seed1 and so on, giving five Seed1 and four
                // Seed2 clicks per round.
                for (int i = 0; i < 9; i++)
                {
                    game.Click("Seed" + (1 + i % 2));
                }
                game.Wait(12);
                Harvest(game);
                // The inner loop stops as soon as the target level is reached, so no extra order
                // is served once the level-up popup is open. The 2.5 s wait lets the served
                // customer fade out and be replaced.
                for (int n = game.ReadyCustomer(); n != 0 && ResourceLoader.Player.Level < level; n = game.ReadyCustomer())
                {
                    game.Click("Customer", n);
                    game.Wait(2.5f);
                }
            }
        }

        private static int Interstitials(Game game)
        {
            // Opening and closing Settings is the action after which an interstitial may be
            // counted by the plugin.
            game.Click("Settings");
            game.Click("SettingsClose");
            return Dordevel.DordevelLocator.getPlugin().InterstitialCount;
        }

        /// <summary>
        /// Moves the save's time back, as if the player had been away that long.
        /// </summary>
        private static void AwayFor(int seconds)
        {
            Save save = ProgressController.Instance.LoadGame();
            // Subtracting ticks makes the saved time older. For example, 30 s is 300,000,000
            // ticks.
            save.SaveTime -= TimeSpan.FromSeconds(seconds).Ticks;
            // The edited save replaces gamesave.save, so the next launch reads the older time.
            using (FileStream file = File.Create(Application.persistentDataPath + "/gamesave.save"))
            {
                new BinaryFormatter().Serialize(file, save);
            }
        }

        private static void Overlay(Game game, string step)
        {
            // Matches a whole line of the screen dump. For step_1_1 this accepts "tutorial:
            // step_1_1" or that line followed by ", step_1_1_" and a suffix, while step_1_10 is
            // rejected by the $ anchor. A null step requires "tutorial: none".
            Assert.Matches("(?m)^tutorial: " + (step == null ? "none" : step + "(, " + step + "_\\w+)?") + "$", game.Show());
        }

        /// <summary>
        /// Clicks the button (a name, or a name and number), lets the game run a little and checks the overlay shown.
        /// </summary>
        private static void Step(Game game, string button, string overlay)
        {
            if (button != null)
            {
                // The button text is split by the executed command, so "Customer 3" clicks the
                // third customer. Any reply containing "error" fails the step.
                Assert.DoesNotContain("error", game.Execute("click " + button));
            }
            game.Wait(1);
            Overlay(game, overlay);
        }

        private static void Freed(Game game)
        {
            Overlay(game, null);
            // Both the customer list and the seed shop scroll sideways once the tutorial is over.
            Assert.True(TutorialController.Instance.customers.GetComponent<ScrollRect>().horizontal && TutorialController.Instance.seedShop.GetComponent<ScrollRect>().horizontal);
            Assert.Contains("Settings, DoubleBoost, UpgradeBoost", game.Show());
            game.Drag(3, 3, 1, 3);
            // The camera now moves when the field is dragged, unlike during the tutorial.
            Assert.DoesNotContain("camera x: 0.00", game.Show());
        }
    }
}
