// The start of a new game through host/'s scenes.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGameShowsTheStartingFieldCoinsCustomersAndFirstTutorialStep()
        {
            Game game = Play.NewGame();
            string screen = game.Show();

            // Of the 147 cells in the 21 × 7 grid, 9 start open and 12 can be bought. The open
            // cell (10, 3) and the purchasable (12, 4) sample each set.
            Assert.Equal(9, Enumerable.Range(0, 147).Count(i => game.CellAt(i % 21, i / 21).GetState() == CellState.open));
            Assert.Equal(12, Enumerable.Range(0, 147).Count(i => game.CellAt(i % 21, i / 21).GetState() == CellState.readytobuy));
            Assert.Equal(CellState.open, game.CellAt(10, 3).GetState());
            Assert.Equal(CellState.readytobuy, game.CellAt(12, 4).GetState());
            // A new game starts with 9 coins, level 1, twelve customers and the first tutorial
            // step.
            Assert.Contains("Canvas/HUD/Coins: 9", screen);
            Assert.Contains("Level 1", screen);
            Assert.Contains("Customer 12:", screen);
            Assert.Contains("tutorial: step_1_1", screen);
            Assert.Empty(Engine.Errors);
        }
    }
}
