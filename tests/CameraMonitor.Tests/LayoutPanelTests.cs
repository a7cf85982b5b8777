/*
 * Checks the paged grid panel and the thumbnail strip using real WinForms controls that are never
 * shown, asserting on bounds, page numbers, neighbour lookups and events. Every panel test gets
 * its panel from the Panel helper, which makes it 200 by 100, adds numbered controls and then
 * applies a layout, so each expected rectangle is that size divided by the layout's grid. Event
 * handlers are attached after setup, so they see only what the test's own calls cause.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PreviewLayoutManager;
using ThumbnailStripControl;
using Xunit;

namespace CameraMonitor.Tests
{
    public class LayoutPanelTests
    {
        private static (ControlLayoutPanel Panel, List<Control> Windows) Panel(int count, PreviewLayout layout)
        {
            var panel = new ControlLayoutPanel { Size = new Size(200, 100) };
            var windows = Enumerable.Range(0, count).Select(i => new Control { Text = i.ToString() }).ToList();
            panel.AddRange(windows);
            panel.SetPreviewLayout(layout, null);
            return (panel, windows);
        }

        [Fact]
        public void WindowsFillTheGridCellsOfTheirPage()
        {
            // Two by two on 200 by 100 gives 100 by 50 cells and four windows per page. Window 1
            // is row 0, column 1, so its x is 100; window 2 is row 1, so its y is 50; window 4
            // starts page 2, so it sits at the origin.
            var (panel, windows) = Panel(5, PreviewLayout.TwoByTwo);
            Assert.Equal(new Rectangle(100, 0, 100, 50), windows[1].Bounds);
            Assert.Equal(new Rectangle(0, 50, 100, 50), windows[2].Bounds);
            Assert.Equal(new Rectangle(0, 0, 100, 50), windows[4].Bounds);
        }

        [Fact]
        public void PagingWrapsAroundAndReportsItsDirection()
        {
            var (panel, windows) = Panel(5, PreviewLayout.TwoByTwo);
            var changes = new List<CurrentPageChangedEventArgs>();
            panel.CurrentPageChanged += (s, e) => changes.Add(e);

            // Five windows at four per page make two pages, so the second Next wraps to page 1 and
            // Previous from page 1 wraps back to page 2. Next reports Right and Previous reports
            // Left, and IsPageCycled is expected to be false even for the moves that wrap.
            panel.NavigateToNextPage();
            Assert.Equal(2, panel.CurrentPageNumber);
            Assert.Same(windows[4], panel.FirstControlInView);
            panel.NavigateToNextPage();
            Assert.Equal(1, panel.CurrentPageNumber);
            panel.NavigateToPreviousPage();
            Assert.Equal(2, panel.CurrentPageNumber);

            Assert.Equal("Right,Right,Left", string.Join(",", changes.Select(c => c.CycleDirection)));
            Assert.All(changes, c => Assert.False(c.IsPageCycled));
        }

        [Fact]
        public void ShowingTheWindowsPageRaisesTheChangeOnlyWhenAsked()
        {
            var (panel, windows) = Panel(7, PreviewLayout.ThreeByOne);
            int changes = 0;
            panel.CurrentPageChanged += (s, e) => changes++;

            // At three per page, window 6 is on page 3. Passing false suppresses
            // CurrentPageChanged, while the ArrowDirection overload raises it once.
            panel.ShowPageContainingControl(windows[6], false);
            Assert.Equal(3, panel.CurrentPageNumber);
            Assert.Equal(0, changes);
            panel.ShowPageContainingControl(windows[0], ArrowDirection.Left);
            Assert.Equal(1, panel.CurrentPageNumber);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void ArrowNeighboursStayOnTheWindowsPage()
        {
            var (panel, windows) = Panel(11, PreviewLayout.ThreeByThree);
            // Nine per page puts windows 0 to 8 on page 1 in rows of three and windows 9 and 10 on
            // page 2. GetNextControl returns null at a row or column edge, at a page edge rather
            // than crossing to the other page (7 down, 9 up), and for a control that is in no
            // panel.
            Assert.Same(windows[3], ControlLayoutPanel.GetNextControl(windows[4], ArrowDirection.Left));
            Assert.Same(windows[5], ControlLayoutPanel.GetNextControl(windows[4], ArrowDirection.Right));
            Assert.Same(windows[1], ControlLayoutPanel.GetNextControl(windows[4], ArrowDirection.Up));
            Assert.Same(windows[7], ControlLayoutPanel.GetNextControl(windows[4], ArrowDirection.Down));
            Assert.Null(ControlLayoutPanel.GetNextControl(windows[3], ArrowDirection.Left));
            Assert.Null(ControlLayoutPanel.GetNextControl(windows[2], ArrowDirection.Right));
            Assert.Null(ControlLayoutPanel.GetNextControl(windows[7], ArrowDirection.Down));
            Assert.Null(ControlLayoutPanel.GetNextControl(windows[9], ArrowDirection.Up));
            Assert.Null(ControlLayoutPanel.GetNextControl(windows[10], ArrowDirection.Down));
            Assert.Null(ControlLayoutPanel.GetNextControl(new Control(), ArrowDirection.Left));
        }

        [Fact]
        public void SwappingByIndexReordersWithoutRaisingTheSwapEvent()
        {
            var (panel, windows) = Panel(3, PreviewLayout.TwoByOne);
            bool raised = false;
            panel.ControlSwapped += (s, e) => raised = true;

            // After the first swap the order is 2, 1, 0. Index 9 is out of range, and the list is
            // expected to stay as it was. Window 2 takes the first 100 by 100 cell, and neither
            // swap raises ControlSwapped.
            panel.SwapControls(0, 2);
            panel.SwapControls(0, 9);

            Assert.Equal(new[] { windows[2], windows[1], windows[0] }, panel.ControlList);
            Assert.Equal(new Rectangle(0, 0, 100, 100), windows[2].Bounds);
            Assert.False(raised);
        }

        [Fact]
        public void ThumbnailSelectionMovesTheInViewBarToItsPage()
        {
            var strip = new CameraThumbnailStrip();
            var thumbnails = Enumerable.Range(0, 7).Select(i => new CameraThumbnail()).ToList();
            thumbnails.ForEach(strip.AddThumbnail);
            strip.ControlInViewCount = 3;
            bool raised = false;
            strip.ThumbnailSelectionChanged += (s, e) => raised = true;
            strip.ThumbnailsSwapped += (s, e) => raised = true;

            // The page of three that holds index 5 starts at 3. Selecting and swapping through
            // methods raises no event, and GetControl returns null outside 0 to 6.
            strip.SelectControl(5);
            Assert.Equal(3, strip.ControlInViewIndicatorStartIndex);
            strip.SwapThumbnails(0, 6);
            Assert.Same(thumbnails[6], strip.GetControl(0));
            Assert.Null(strip.GetControl(-1));
            Assert.Null(strip.GetControl(7));
            Assert.False(raised);
        }
    }
}
