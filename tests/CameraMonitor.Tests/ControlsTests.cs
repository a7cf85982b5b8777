/*
 * Tests shared controls built directly, without the main window: hit testing of links in a log
 * list view, the link offered in empty camera windows, and wizard navigation. The wizard tests
 * cover skipping hidden pages, going back through history, staying on a page that fails
 * validation, finishing after the last page, and letting a page's own navigator pick the next
 * page.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DSUtilities.Controls.DSListView;
using DSUtilities.Templates.Wizard;
using Xunit;

namespace CameraMonitor.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// One font serves both the list and the measuring, so measured widths match the drawn
        /// text.
        /// </summary>
        private static readonly Font Font = new Font(FontFamily.GenericSansSerif, 9f);

        private static int Width(string text) => TextRenderer.MeasureText(text, Font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Width;

        [Fact]
        public void ALogRowsLinkIsClickedOnItsWordsAndNotOnTheSpaceBeforeThem()
        {
            const string text = "Camera 1 stopped. Open settings.";
            // "Open" starts at index 18 of the text, and the link covers the 13 characters of
            // "Open settings".
            var link = new Link(text.IndexOf("Open"), "Open settings".Length, "settings", null);
            using (var form = new Form { ClientSize = new Size(600, 100) })
            {
                var list = new DSListView { View = View.Details, Dock = DockStyle.Fill, ShowTextAsLinks = true, Font = Font };
                list.Columns.Add("Time", 60);
                list.Columns.Add("Description", 500);
                var item = new ListViewItem("12:00");
                item.SubItems.Add(new ListViewSubItemExtended(item, text, new List<Link> { link }));
                list.Items.Add(item);
                form.Controls.Add(list);
                form.Show();
                var clicked = new List<Link>();
                list.LinkTextClicked += (sender, e) => clicked.Add(e.Link);
                Rectangle cell = item.SubItems[1].Bounds;
                // The text is drawn two pixels into its cell.
                System.Action<int> click = x => typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + 2 + x, cell.Y + cell.Height / 2, 0) });

                // One pixel past "Camera 1 stopped." falls in the space before "Open", which must
                // not count as the link.
                click(Width("Camera 1 stopped.") + 1);
                Assert.Empty(clicked);
                // One pixel short of the end of the "O" is inside the link's first letter.
                click(Width("Camera 1 stopped. O") - 1);
                Assert.Same(link, Assert.Single(clicked));
            }
        }

        [Fact]
        public void EmptyWindowsOfTheTrialOfferToAddACameraUpToItsMaximumAndThePurchaseBeyond()
        {
            // The two windows differ only in their Text.
            using (var within = new CameraWindow.CameraWindow { Text = "15" })
            using (var beyond = new CameraWindow.CameraWindow { Text = "16" })
            {
                within.SetAddCameraLnkVisibility(true);
                beyond.SetAddCameraLnkVisibility(true);
                Assert.Equal("Add a camera", within.Controls.OfType<LinkLabel>().Single().Text);
                Assert.NotEqual("Add a camera", beyond.Controls.OfType<LinkLabel>().Single().Text);
            }
        }

        [Fact]
        public void WizardSkipsHiddenPagesAndGoesBackThroughTheHistory()
        {
            var first = new Page();
            var second = new Page();
            var third = new Page();
            using (var wizard = new Wizard(first, second, third))
            {
                Assert.Same(first, wizard.CurrentPage);
                second.HidePage();
                // The hidden second page is skipped on the way forward.
                wizard.MoveNext();
                Assert.Same(third, wizard.CurrentPage);
                // Back follows the history of visited pages, so it returns to the first page
                // rather than the skipped second one.
                wizard.MoveBack();
                Assert.Same(first, wizard.CurrentPage);
            }
        }

        [Fact]
        public void WizardStaysOnAPageThatFailsValidationAndFinishesAfterTheLast()
        {
            var refusing = new RefusingPage();
            var last = new Page();
            using (var wizard = new Wizard(refusing, last))
            {
                // ValidatePage returns false here, so MoveNext stays on the page.
                wizard.MoveNext();
                Assert.Same(refusing, wizard.CurrentPage);
                refusing.Valid = true;
                wizard.MoveNext();
                Assert.Same(last, wizard.CurrentPage);
                // MoveNext on the last page finishes the wizard with an OK result.
                wizard.MoveNext();
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }
        }

        [Fact]
        public void PageNavigatorDecidesTheNextPageOverTheListOrder()
        {
            var target = new Page();
            var start = new NavigatedPage();
            using (var wizard = new Wizard(start, new Page(), target))
            {
                // The navigator's target skips the middle page that list order would pick.
                start.Navigator.Target = target;
                wizard.MoveNext();
                Assert.Same(target, wizard.CurrentPage);
            }
        }

        private sealed class RefusingPage : Page
        {
            public bool Valid { get; set; }

            public override bool ValidatePage() => Valid;
        }

        private sealed class NavigatedPage : Page
        {
            public TargetNavigator Navigator { get; } = new TargetNavigator();

            public override IPageNavigator PageNavigator => Navigator;
        }

        private sealed class TargetNavigator : IPageNavigator
        {
            public IPage Target { get; set; }

            public IPage MoveNext() => Target;

            /// <summary>
            /// Back is never used by the navigator test.
            /// </summary>
            public IPage MoveBack() => null;
        }
    }
}
