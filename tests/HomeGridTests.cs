/*
 * Checks the home grid logic on a freshly loaded player: which anchor cells each of eight item
 * shapes may use in a four-cell grid, and how placing and removing items moves them between a grid
 * and the home's item list. It also covers which item covers a cell, how homes are added and
 * looked up, and how fish results fill the handbook. Home restarts the game and loads the user, so
 * each test sees new home data. Item builds an item from a template id, and the tests use that id
 * as the shape number 1 to 8.
 */
using System.Linq;
using Game;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class HomeGridTests
    {
        static HomeMgr Home()
        {
            Start();
            GlobalData.LoaderUser();
            return GlobalData.Player.HomeData;
        }

        static HomeItemData Item(int id) { return new HomeItemData().CreateByTemp(id); }

        /// <summary>
        /// Joins the anchor cells into one digit string, e.g. "02" for cells 0 and 2, or returns
        /// "-" when no anchor fits.
        /// </summary>
        static string Anchors(HomeGridData grid, int shape)
        {
            var pos = grid.CheckItem(Item(shape).Temp);
            return pos.Count == 0 ? "-" : string.Concat(pos);
        }

        // Anchors of shapes 1..8 with one cell taken by a single-cell item (-1: none taken).
        [Theory]
        [InlineData(-1, "0123 02 01 0 0 0 0 0")]
        [InlineData(0, "123 2 1 - - - 0 -")]
        [InlineData(1, "023 2 0 - - 0 - -")]
        [InlineData(2, "013 0 1 0 - - - -")]
        [InlineData(3, "012 0 0 - 0 - - -")]
        public void CheckItemGivesLegalAnchorsPerShape(int taken, string expected)
        {
            var grid = Home().GetGridData(1, 0);
            if (taken >= 0) grid.AddItem(Item(1), taken);
            // In the empty grid, shape 1 fits at all four cells and shape 2 at 0 or 2; taking cell
            // 0 leaves shape 2 only cell 2 and rules out shapes 4, 5, 6 and 8, while shape 7 still
            // anchors at 0.
            var actual = string.Join(" ", Enumerable.Range(1, 8).Select(s => Anchors(grid, s)));
            Assert.Equal(expected, actual);
        }

        [Fact]
        public void CheckInNeedsAnAnchorForSmallShapesAndAnyFitForLarge()
        {
            var grid = Home().GetGridData(1, 0);
            var two = Item(2);
            Assert.True(grid.CheckIn(two, 0));
            Assert.False(grid.CheckIn(two, 1));
            Assert.True(grid.CheckIn(two, 2));
            // Shape 5 is accepted at cell 3 even though its only CheckItem anchor is 0, so CheckIn
            // lets a large shape in without that anchor.
            Assert.True(grid.CheckIn(Item(5), 3));

            grid.AddItem(Item(1), 2);
            Assert.False(grid.CheckIn(two, 2));
            Assert.True(grid.CheckIn(two, 0));
            // Shape 5 covers cells 0-2 (mask 1110), so the item at cell 2 blocks it; shape 4
            // (1101) skips cell 2 and still fits at 1.
            Assert.False(grid.CheckIn(Item(5), 0));
            Assert.True(grid.CheckIn(Item(4), 1));
        }

        [Fact]
        public void AddDropsOverlapsAndRemoveFreesCellsBackToBackpack()
        {
            var home = Home();
            var grid = home.GetGridData(1, 0);
            HomeItemData two = Item(2), three = Item(3), one = Item(1);
            home.ItemList.AddRange(new[] { two, three, one });

            grid.AddItem(two, 0);
            grid.AddItem(three, 1);
            // Shape 2 at 0 covers cells 0 and 1, so both later placements at 1 overlap and are
            // dropped, leaving those items in home.ItemList; only the placed item leaves it.
            grid.AddItem(one, 1);
            Assert.Equal(new[] { three, one }, home.ItemList);
            Assert.Same(two, Assert.Single(grid.ItemList).ItemData);

            // With the single cell at 2, only cell 3 stays free; another grid of the same home is
            // untouched, so shape 8 still anchors at 0 there.
            grid.AddItem(one, 2);
            Assert.Equal(new[] { three }, home.ItemList);
            Assert.Equal("3", Anchors(grid, 1));
            Assert.Equal("0", Anchors(home.GetGridData(1, 1), 8));

            // Removing returns the item to the end of home.ItemList and frees cells 0 and 1, so
            // shape 3 then fits at 1 (cells 1 and 3) and only cell 0 is left.
            grid.RemoveItem(two, 0);
            Assert.Equal(new[] { three, two }, home.ItemList);
            Assert.Same(one, Assert.Single(grid.ItemList).ItemData);
            grid.AddItem(three, 1);
            Assert.Equal(new[] { two }, home.ItemList);
            Assert.Equal("0", Anchors(grid, 1));
        }

        [Fact]
        public void GetItemByPosGivesTheItemCoveringACell()
        {
            var home = Home();
            // Each mask marks which of cells 0-3 a shape placed at anchor 0 covers; each shape
            // uses its own grid so placements cannot interfere.
            string[] masks = { "1000", "1100", "1010", "1101", "1110", "1011", "0111", "1111" };
            for (int shape = 1; shape <= 8; shape++)
            {
                var grid = home.GetGridData(1, shape);
                var item = Item(shape);
                grid.AddItem(item, 0);
                for (int cell = 0; cell < 4; cell++)
                    Assert.Equal(masks[shape - 1][cell] == '1' ? item : null, grid.GetItemByPos(cell)?.ItemData);
            }

            // Shape 7 leaves its anchor free, so a single-cell item can sit there.
            var g7 = home.GetGridData(1, 7);
            var one = Item(1);
            g7.AddItem(one, 0);
            // The single cell is found at 0 while cell 3 still reports the shape 7 item.
            Assert.Same(one, g7.GetItemByPos(0).ItemData);
            Assert.Equal(7, g7.GetItemByPos(3).ItemData.id);
        }

        [Fact]
        public void HomesAreAddedOnceAndUnknownHomesLogAnError()
        {
            var home = Home();
            // A loaded user starts with home 1 only, made of ten grids, and GetGridData returns
            // the same object as the array entry.
            Assert.Equal(new[] { 1 }, home.HomeDic.Keys);
            var grids = home.GetHomeDatas(1);
            Assert.Equal(10, grids.Length);
            Assert.Same(grids[9], home.GetGridData(1, 9));

            grids[0].AddItem(Item(8), 0);
            // Adding home 1 again keeps the same array and its placed item, while home 2 gets ten
            // new empty grids.
            home.AddNewHome(1);
            home.AddNewHome(2);
            Assert.Same(grids, home.GetHomeDatas(1));
            Assert.Single(home.GetGridData(1, 0).ItemList);
            Assert.Equal(10, home.GetHomeDatas(2).Length);
            Assert.Empty(home.GetGridData(2, 0).ItemList);

            // An unknown home returns null from both getters and logs an error for each.
            Assert.Null(home.GetGridData(3, 0));
            Assert.True(Logged("ERROR: homeid error 3"));
            Assert.Null(home.GetHomeDatas(3));
            Assert.True(Logged("ERROR: HomeMgr GetHomeDatas error"));
        }

        [Fact]
        public void CheckFishKeepsBestPerSongAndDropsAScoredFishOnce()
        {
            var home = Home();
            var fish = GlobalData.Player.FishList;

            // A zero score adds no fish; fish 3 is listed once for its two results, and song 10
            // keeps the better 500, level 2, full result instead of the later 200.
            home.CheckFish(3, 10, 1, 0, 0, false);
            Assert.Empty(fish);
            home.CheckFish(3, 10, 1, 500, 2, true);
            home.CheckFish(3, 10, 1, 200, 1, false);
            home.CheckFish(4, 11, 1, 100, 1, false);
            Assert.Equal(new[] { 3, 4 }, fish);

            Assert.Equal(2, home.HandBookList.Count);
            var song = home.GetFishHandBookByIndex(0);
            Assert.Equal((10, 500, 2, true), (song.bgmId, song.maxScore, song.level, song.full));
            Assert.Same(home.GetFishHandBookByIndex(1), home.GetFishHandBookById(11));
            Assert.Null(home.GetFishHandBookByIndex(2));
            Assert.Null(home.GetFishHandBookById(99));
        }
    }
}
