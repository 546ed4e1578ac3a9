/*
 * Exercises the looping vertical list. A LoopScrollModel or ItemScrollModel sits on the same
 * GameObject as the LoopVerticalScrollRect, and its UpdateCellEvent reports each cell transform
 * and index as the list fills or refreshes. The tests check which indices are requested, where
 * cells are parented, how pooled cells are handed back on clear, and how ScrollPanel limits the
 * count to one page until its parent has finished opening.
 */
using System.Collections.Generic;
using System.Linq;
using DalleMex.Presentation;
using DalleMex.Tests.OfflineGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class LoopScrollTests
    {
        /// <summary>
        /// Model and scroll rect share one GameObject, the setup reused by every test here except
        /// the pooled one.
        /// </summary>
        private static (LoopVerticalScrollRect, LoopScrollModel) MakeList()
        {
            var go = new GameObject("List");
            var model = go.AddComponent<LoopScrollModel>();
            var scroll = go.AddComponent<LoopVerticalScrollRect>();
            return (scroll, model);
        }

        [Fact]
        public void RefillCellsAsksTheModelForEachCell()
        {
            var (scroll, model) = MakeList();
            var asked = new List<int>();
            // A set is used, so a count of four proves that each index got its own cell rather
            // than one shared instance.
            var cells = new HashSet<Transform>();
            model.UpdateCellEvent += (cell, index) =>
            {
                asked.Add(index);
                cells.Add(cell);
            };

            scroll.totalCount = 4;
            scroll.RefillCells();

            Assert.Equal(new[] { 0, 1, 2, 3 }, asked);
            // Every cell is checked to be parented under the scroll rect's content.
            Assert.Equal(4, cells.Count);
            foreach (Transform cell in cells)
            {
                Assert.Same(scroll.content, cell.parent);
            }
        }

        [Fact]
        public void RefreshCellsAsksAgainForTheShownCellsOnly()
        {
            var (scroll, model) = MakeList();
            scroll.totalCount = 3;
            scroll.RefillCells();
            var asked = new List<int>();
            // The handler is subscribed after the first fill, so only the refresh's requests are
            // recorded. With three items all three are shown, and all three are asked for again.
            model.UpdateCellEvent += (cell, index) => asked.Add(index);

            scroll.RefreshCells();

            Assert.Equal(new[] { 0, 1, 2 }, asked);
        }

        [Fact]
        public void AListWithItsOwnPoolTakesItsCellsFromTheModelAndGivesThemBack()
        {
            using (OfflineGameRun run = OfflineGameRun.Rich())
            {
                var go = new GameObject("ItemList");
                var model = go.AddComponent<ItemScrollModel>();
                var scroll = go.AddComponent<LoopVerticalScrollRect>();
                var slots = new List<ItemSlot>();
                // The cells come from the ItemScrollModel's own pool, so the rich offline run is
                // needed for the presentation's pools.
                model.UpdateCellEvent += (cell, index) => slots.Add(cell.GetComponent<ItemSlot>());

                scroll.totalCount = 3;
                scroll.RefillCells();
                // Parents are recorded before ClearCells, because clearing deactivates each cell
                // and moves it under the pools' transform.
                var shownIn = slots.Select(s => s.transform.parent).ToList();
                scroll.ClearCells();

                Assert.Equal(3, slots.Distinct().Count());
                Assert.All(shownIn, parent => Assert.Same(scroll.content, parent));
                Assert.All(slots, s => Assert.False(s.gameObject.activeSelf));
                Assert.All(slots, s => Assert.Same(run.Presentation.Pools.transform, s.transform.parent));
            }
        }

        [Fact]
        public void ScrollPanelShowsOnePageUntilItsParentHasOpened()
        {
            var (scroll, model) = MakeList();
            // MaxOnPage 2 with five items: before OnActivateParentCompleted only items 0 and 10
            // are filled, and afterwards all five, 0 through 40.
            var panel = new ScrollPanel<int>(false) { ScrollView = scroll, MaxOnPage = 2 };
            for (int i = 0; i < 5; i++)
            {
                panel.AddData(i * 10);
            }
            var shown = new List<int>();
            // Indices are mapped back through the panel to their data, so the asserts compare
            // stored values rather than positions.
            model.UpdateCellEvent += (cell, index) => shown.Add(panel.GetDataAtIndex(index));

            panel.OnActivateParent();
            panel.RefillCells();
            var firstPage = new List<int>(shown);
            shown.Clear();
            panel.OnActivateParentCompleted();
            panel.RefillCells();

            Assert.Equal(new[] { 0, 10 }, firstPage);
            Assert.Equal(new[] { 0, 10, 20, 30, 40 }, shown);
        }
    }
}
