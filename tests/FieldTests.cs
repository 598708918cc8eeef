// The field through host/'s game scene: buying seed pots, growth, the scissors' harvest, merging and
// moving pots, buying cells and scrolling the camera.
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FieldTests
    {
        /// <summary>
        /// Reads the 21 × 7 grid row by row: index i maps to column i % 21 and row i / 21, so i =
        /// 25 gives (4, 1) and 147 indices cover every cell.
        /// </summary>
        private static Cell[] Cells(Game game)
        {
            return Enumerable.Range(0, 147).Select(i => game.CellAt(i % 21, i / 21)).ToArray();
        }

        private static Cell[] Pots(Game game, int level)
        {
            // Keeps the same row-major order, so pots[0] is the first matching cell in that order.
            return Cells(game).Where(c => c.GetObj() is Flower f && f.GetSO().Level == level).ToArray();
        }

        private static Cell FreeCell(Game game)
        {
            // First throws InvalidOperationException when no cell is both open and empty, so a
            // test calling this on a full field fails here.
            return Cells(game).First(c => c.GetState() == CellState.open && c.GetObj() == null);
        }

        private static Flower Pot(Cell cell)
        {
            // Gives null for an empty cell and throws InvalidCastException when the cell holds
            // something other than a Flower.
            return (Flower)cell.GetObj();
        }

        private static void Drag(Game game, Cell from, Cell to)
        {
            game.Drag(from.GetX(), from.GetY(), to.GetX(), to.GetY());
        }

        // Buys two Buttercups pots and merges them; returns the level-2 pot's cell.
        private static Cell MergeTwoBought(Game game)
        {
            // Pots must find exactly these two afterwards: pots[0] is dropped on pots[1], so
            // another level-1 pot on the field could pair the wrong pots.
            game.Click("Seed1");
            game.Click("Seed1");
            Cell[] pots = Pots(game, 1);
            Drag(game, pots[0], pots[1]);
            return pots[1];
        }

        private static int Plays(string sound)
        {
            // The count only grows, so tests compare it before and after an action.
            return SoundController.Instance.Sounds[sound].PlayCount;
        }

        private static string Animation(Cell cell)
        {
            // Single throws unless the cell holds exactly one Animator; CurrentState is null
            // before any animation is set, as the growth test checks.
            return cell.GetComponentsInChildren<Animator>().Single().CurrentState;
        }

        private static bool Dark(Cell cell)
        {
            // A cell counts as darkened when any of its sprites has a red channel under 0.5, which
            // is how the merge hint marks pots the chosen one cannot merge with.
            return cell.GetComponentsInChildren<SpriteRenderer>().Any(r => r.color.r < 0.5f);
        }

        private static float CameraX()
        {
            return Camera.main.transform.position.x;
        }

        // Drags a finger along y from camera x + from to camera x + to (world units).
        private static void Scroll(Game game, float y, float from, float to)
        {
            // Both ends are offsets from the camera x read before the drag, so from = 3, to = 0
            // moves the finger 3 world units left.
            game.Execute("drag " + Play.At(new Vector3(CameraX() + from, y)) + " " + Play.At(new Vector3(CameraX() + to, y)));
        }

        private static void AssertParallax()
        {
            // aspect × orthographicSize × 2 is the view width in world units, so shift is camera x
            // over 1000 view widths; at camera x 0 both offsets must be 0.
            float shift = CameraX() / (Camera.main.aspect * Camera.main.orthographicSize * 2000);
            Vector2[] offsets = Engine.SceneObjects().Where(g => g.name == "BackView" || g.name == "FrontView")
                .Select(g => g.GetComponent<MeshRenderer>().material.mainTextureOffset).ToArray();
            // offsets[0] is taken as BackView and offsets[1] as FrontView, relying on SceneObjects
            // listing BackView first; e.g. shift 0.001 must give 0.0225 and 0.0135, to 6 decimals.
            Assert.Equal(shift * 22.5f, offsets[0].x, 6);
            Assert.Equal(shift * 13.5f, offsets[1].x, 6);
        }

        [Fact]
        public void BuyingASeedPotPlacesALevelOnePotInAFreeCellForItsPrice()
        {
            Game game = Play.FinishedTutorial();
            game.Click("Seed1");

            // Single also proves the finished tutorial leaves no other level-1 pot.
            Cell bought = Pots(game, 1).Single();
            Assert.Equal("Buttercups", Pot(bought).GetSO().Type);
            Assert.Contains("Canvas/HUD/Coins: 6", game.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ShopUsesTheTutorialCellChargesNothingWithoutCoinsAndShowsLockedLevels()
        {
            Game game = Play.NewGame();
            // Tutor1_1 lets the first Seed1 click fill the tutorial cell (10, 4); coins fall from
            // the new game's 9 to 4.
            game.Click("Tutor1_1");
            game.Click("Seed1");
            Assert.Equal(1, game.PotAt(10, 4).GetSO().Level);
            Assert.Equal(4, ResourceLoader.Player.Coins);

            int failed = Plays(_define.PotFailed);
            // With 4 coins the purchase fails: PotFailed plays once more, no coin goes and no
            // second pot appears.
            game.Click("Seed1");
            Assert.Equal(failed + 1, Plays(_define.PotFailed));
            Assert.Equal(4, ResourceLoader.Player.Coins);
            Assert.Single(Pots(game, 1));
            Assert.Contains("Canvas/SeedShop/Seed2/Price: 2", game.Show());
            // Seed2 shows a price but is locked; Execute is used directly because Click asserts
            // the output holds no "error".
            Assert.Contains("error", game.Execute("click Seed2"));
        }

        [Fact]
        public void UpgradeFlagsGiveLevelTwoPotsAndAFullFieldChargesNothing()
        {
            Game game = Play.FinishedTutorial();
            game.Click("Plus");
            // Either flag alone makes a bought seed level 2; with the tutorial's level-2 pot at
            // (10, 4) that gives the three counted below.
            PlayerPrefs.SetInt(_define.BoostedUpdatedPot, 1);
            game.Click("Seed1");
            PlayerPrefs.SetInt(_define.BoostedUpdatedPot, 0);
            PlayerPrefs.SetInt(_define.UpgradedPotInApp, 1);
            game.Click("Seed1");
            Assert.Equal(3, Pots(game, 2).Length);

            PlayerPrefs.SetInt(_define.UpgradedPotInApp, 0);
            for (int i = 0; i < 6; i++)
            {
                game.Click("Seed1");
            }
            Assert.Equal(6, Pots(game, 1).Length);
            int coins = ResourceLoader.Player.Coins;
            // Six level-1 and three level-2 pots take every open cell, so this click buys nothing
            // and keeps the coins.
            game.Click("Seed1");
            Assert.Equal(coins, ResourceLoader.Player.Coins);
            Assert.Equal(9, Pots(game, 1).Length + Pots(game, 2).Length);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APotGrowsCropsOnItsTimerUpToItsMaximumAndWavesWhenRipe()
        {
            Game game = Play.NewGame();
            game.Click("Tutor1_1");
            game.Click("Seed1");
            Assert.Null(Animation(game.CellAt(10, 4)));

            // The first crop comes at 5 s; 0.2 s more puts the check past the tick, when the pot
            // starts "wave".
            game.Wait(5.2f);
            Assert.Equal(1, game.PotAt(10, 4).GetCount());
            Assert.Equal("wave", Animation(game.CellAt(10, 4)));
            game.Wait(5);
            // A second tick gives 2, and 30 s more leave it at 2, the level-1 maximum.
            Assert.Contains("Bu1:2", game.Show());
            game.Wait(30);
            Assert.Contains("Bu1:2", game.Show());
        }

        [Fact]
        public void DoubleCropFlagsDoubleEachTickWithoutPassingTheMaximum()
        {
            Game game = Play.FinishedTutorial();
            game.Click("Plus");
            game.Click("Seed1");
            Cell first = Pots(game, 1).Single();
            game.Wait(5.2f);
            // After the first crop the next doubled tick would give 1 + 2 = 3 but stops at the
            // maximum of 2.
            PlayerPrefs.SetInt(_define.BoostedDoubleCrop, 1);
            game.Wait(5);
            Assert.Equal(2, Pot(first).GetCount());

            // A pot bought with the flag on reaches 2 on its first tick, 0 + 2.
            game.Click("Seed1");
            game.Wait(5.2f);
            Assert.All(Pots(game, 1), c => Assert.Equal(2, Pot(c).GetCount()));
            PlayerPrefs.SetInt(_define.BoostedDoubleCrop, 0);
            // The paid DoubledFlowersInApp flag doubles the same way with the boost flag cleared.
            PlayerPrefs.SetInt(_define.DoubledFlowersInApp, 1);
            game.Click("Seed1");
            game.Wait(5.2f);
            Assert.All(Pots(game, 1), c => Assert.Equal(2, Pot(c).GetCount()));
        }

        [Fact]
        public void ScissorsMoveRipeCropsIntoTheWarehouseAndRestartTheTimer()
        {
            Game game = Play.FinishedTutorial();
            // 20 s fill the tutorial's level-2 pot to its maximum of 4.
            game.Wait(20);
            Assert.Equal(4, game.PotAt(10, 4).GetCount());
            // Counts the orders shown ready before the cut, to prove the harvest readies more.
            int ready = Regex.Matches(game.Show(), ", ready").Count;

            game.Cut(10, 4);
            string screen = game.Show();
            // 3 Buttercups from the tutorial plus the 4 cut make 7, and the pot drops to 0.
            Assert.Contains("warehouse: Buttercups 7", screen);
            Assert.Contains("Bu2:0", screen);
            Assert.True(Regex.Matches(screen, ", ready").Count > ready);
            // A drag that starts on the scissors does not scroll the camera.
            Assert.Equal(0f, CameraX());
            game.Wait(5.2f);
            // One crop 5.2 s after the cut shows the timer restarted.
            Assert.Equal(1, game.PotAt(10, 4).GetCount());

            Play.Relaunch();
            // The relaunch reads the saved warehouse, so the 7 must have been stored.
            Assert.Equal(7, ResourceLoader.SupplyCounts["Buttercups"]);
        }

        [Fact]
        public void ScissorsPassOverUnripePotsAndStopTheRipeAnimation()
        {
            Game game = Play.FinishedTutorial();
            int cuts = Plays(_define.FlowersCut);
            // The pot has no crop yet, so the cut plays no FlowersCut sound and the stock stays 3.
            game.Cut(10, 4);
            Assert.Equal(cuts, Plays(_define.FlowersCut));
            Assert.Equal(3, ResourceLoader.SupplyCounts["Buttercups"]);

            game.Wait(5.2f);
            // One crop makes the level-2 pot play "wave2"; cutting it gives stock 4 and switches
            // to "stop2".
            Assert.Equal("wave2", Animation(game.CellAt(10, 4)));
            game.Cut(10, 4);
            Assert.Equal(4, ResourceLoader.SupplyCounts["Buttercups"]);
            Assert.Equal("stop2", Animation(game.CellAt(10, 4)));
        }

        [Fact]
        public void DraggingAPotOntoAnEqualPotMergesThemAndHarvestsBothCrops()
        {
            Game game = Play.FinishedTutorial();
            game.Click("Seed1");
            game.Click("Seed1");
            // 10.2 s give both bought pots their level-1 maximum of 2.
            game.Wait(10.2f);
            Cell[] pots = Pots(game, 1);
            Drag(game, pots[0], pots[1]);

            // The dragged pot leaves its cell; the target becomes level 2 with 0 crops, and 2 + 2
            // crops join the 3 in stock, making 7.
            Assert.Null(pots[0].GetObj());
            Assert.Equal(2, Pot(pots[1]).GetSO().Level);
            Assert.Equal(0, Pot(pots[1]).GetCount());
            Assert.Equal(7, ResourceLoader.SupplyCounts["Buttercups"]);
            Assert.Equal(0f, CameraX());

            game = Play.Relaunch();
            Assert.Null(game.CellAt(pots[0].GetX(), pots[0].GetY()).GetObj());
            Assert.Equal(2, game.PotAt(pots[1].GetX(), pots[1].GetY()).GetSO().Level);
        }

        [Fact]
        public void ADroppedPotSwapsWithADifferentPotMovesToAFreeCellOrGoesBack()
        {
            Game game = Play.FinishedTutorial();
            game.Click("Seed1");
            Cell bought = Pots(game, 1).Single();
            // Level 1 dropped on level 2 does not merge: the pots swap, so (10, 4) now holds level
            // 1 and bought holds level 2.
            game.Drag(bought.GetX(), bought.GetY(), 10, 4);
            Assert.Equal(1, game.PotAt(10, 4).GetSO().Level);
            Assert.Equal(2, Pot(bought).GetSO().Level);

            Cell free = FreeCell(game);
            game.Drag(10, 4, free.GetX(), free.GetY());
            Assert.Null(game.CellAt(10, 4).GetObj());
            game.Click("Seed1");
            // With the level-1 pot in free chosen, the hint darkens the level-2 pot and no level-1
            // pot.
            GridController.Instance.CalculateMergePossibility(free);
            Assert.True(Dark(bought));
            Assert.All(Pots(game, 1), c => Assert.False(Dark(c)));

            // None of these three targets takes the pot: it stays in free at level 1, three pots
            // remain and no cell is left darkened.
            game.Drag(free.GetX(), free.GetY(), 10, 0);
            game.Drag(free.GetX(), free.GetY(), 12, 3);
            game.Execute("drag " + Play.At(free.transform.position) + " 3 -9.5");
            Assert.Equal(1, Pot(free).GetSO().Level);
            Assert.Equal(3, Pots(game, 1).Length + Pots(game, 2).Length);
            Assert.DoesNotContain(Cells(game), Dark);

            // The system cancels the touch halfway over another cell: the pot goes back and grows on.
            Flower pot = Pot(free);
            Vector2 start = Camera.main.WorldToScreenPoint(free.transform.position);
            Vector2 over = Camera.main.WorldToScreenPoint(game.CellPosition(10, 4));
            // One frame per phase, so the gesture code sees a touch begin, move over the now empty
            // (10, 4) and be canceled instead of ended.
            foreach ((TouchPhase phase, Vector2 at) in new[] { (TouchPhase.Began, start), (TouchPhase.Moved, over), (TouchPhase.Canceled, over) })
            {
                Input.SetTouch(phase, at, at - start);
                Engine.Frame();
            }
            // After the cancel no drag is active, the same Flower is back in free and its timer is
            // not left paused.
            Assert.False(GestureController.Instance.GetDragState());
            Assert.Same(pot, free.GetObj());
            Assert.False(pot.GetTimer().IsPaused());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TopLevelPotsMoveToAFreeCellAndStayWholeOnAnEqualPot()
        {
            Game game = Play.FinishedTutorial();
            game.Click("Plus");
            // Two level-2 pots merge into a level-3 pot at (10, 4), which then moves to a free
            // cell.
            Drag(game, MergeTwoBought(game), game.CellAt(10, 4));
            Cell top = FreeCell(game);
            game.Drag(10, 4, top.GetX(), top.GetY());
            Assert.Null(game.CellAt(10, 4).GetObj());
            Assert.Equal(3, Pot(top).GetSO().Level);
            Assert.Empty(Engine.Errors);

            // Builds a second level-3 pot in other from two merged pairs; no level-1 pot is on the
            // field between purchases, as MergeTwoBought needs.
            Cell other = MergeTwoBought(game);
            Drag(game, MergeTwoBought(game), other);
            game.Wait(10.2f);
            int[] crops = { Pot(top).GetCount(), Pot(other).GetCount() };
            int stock = ResourceLoader.SupplyCounts["Buttercups"];
            Drag(game, top, other);

            // Two top-level pots do not merge: both stay level 3, nothing is harvested and their
            // crop counts trade places because the pots swap.
            Assert.Equal(new[] { 3, 3 }, new[] { Pot(top).GetSO().Level, Pot(other).GetSO().Level });
            Assert.Equal(stock, ResourceLoader.SupplyCounts["Buttercups"]);
            Assert.Equal(new[] { crops[1], crops[0] }, new[] { Pot(top).GetCount(), Pot(other).GetCount() });
            game.Wait(5);
            Assert.True(Pot(other).GetCount() > crops[0]);
        }

        [Fact]
        public void TappingACellForSaleTwiceBuysItAndPutsItsNeighboursUpForSale()
        {
            Game game = Play.FinishedTutorial();
            game.Tap(12, 3);
            // The first tap marks the cell; a label green above 0.4 shows the price is affordable.
            Assert.Equal(CellState.tappedtobuy, game.CellAt(12, 3).GetState());
            Assert.True(game.CellAt(12, 3).GetTappedToBuyText().color.g > 0.4f);

            // The second tap buys it: coins drop to 1, the cell opens and its neighbour (13, 3)
            // goes up for sale.
            game.Tap(12, 3);
            Assert.Contains("Canvas/HUD/Coins: 1", game.Show());
            Assert.Equal(CellState.open, game.CellAt(12, 3).GetState());
            Assert.Equal(CellState.readytobuy, game.CellAt(13, 3).GetState());
        }

        [Fact]
        public void ACellForSaleStaysUnboughtWithoutCoinsAndOnlyOneIsMarked()
        {
            Game game = Play.NewGame();
            game.Tap(12, 3);
            Assert.Equal(CellState.tappedtobuy, game.CellAt(12, 3).GetState());
            // With 9 coins the label green stays under 0.1.
            Assert.True(game.CellAt(12, 3).GetTappedToBuyText().color.g < 0.1f);

            // A second tap without enough coins only clears the mark: (12, 3) is readytobuy again,
            // (13, 3) stays closed and the 9 coins stay.
            game.Tap(12, 3);
            Assert.Equal(CellState.readytobuy, game.CellAt(12, 3).GetState());
            Assert.Equal(CellState.closed, game.CellAt(13, 3).GetState());
            Assert.Equal(9, ResourceLoader.Player.Coins);

            game.Tap(12, 3);
            // Tapping another cell for sale takes the mark from (12, 3).
            game.Tap(8, 3);
            Assert.Equal(CellState.readytobuy, game.CellAt(12, 3).GetState());
            Assert.Equal(CellState.tappedtobuy, game.CellAt(8, 3).GetState());
        }

        [Fact]
        public void DraggingOverTheFieldScrollsTheCameraTheOtherWayAndShiftsTheBackground()
        {
            Game game = Play.FinishedTutorial();
            // Moving the finger 3 units left shifts the camera over 1 unit right; 2 units right
            // then bring it back past x − 1.
            Scroll(game, -7, 3, 0);
            float x = CameraX();
            Assert.True(x > 1);
            AssertParallax();

            Scroll(game, -7, 0, 2);
            Assert.True(CameraX() < x - 1);
            AssertParallax();
        }

        [Fact]
        public void TheCameraStopsAtTheFieldEdgesBothWays()
        {
            Game game = Play.FinishedTutorial();
            Scroll(game, -8.5f, 6, -6);
            // Exact equality shows the camera is clamped at 15.36 and, after two drags right, at
            // -15.36.
            Assert.Equal(15.36f, CameraX());
            AssertParallax();

            Scroll(game, -7, -6, 6);
            Scroll(game, -7, -6, 6);
            Assert.Equal(-15.36f, CameraX());
            AssertParallax();
        }
    }
}
