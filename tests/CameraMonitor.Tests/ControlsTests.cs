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
        private static readonly Font Font = new Font(FontFamily.GenericSansSerif, 9f);

        private static int Width(string text) => TextRenderer.MeasureText(text, Font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Width;

        [Fact]
        public void LinkHitTestFindsTheLinkUnderThePointerAndNothingBesideIt()
        {
            const string text = "Camera 1 stopped. Open settings or check connection.";
            var settings = new Link(text.IndexOf("Open settings"), "Open settings".Length, "settings", null);
            var check = new Link(text.IndexOf("check connection"), "check connection".Length, "check", null);
            var links = new List<Link> { settings, check };

            Assert.Same(settings, DSListView.FindLinkAt(text, links, Font, Width(text.Substring(0, settings.Start)) + 1));
            Assert.Same(check, DSListView.FindLinkAt(text, links, Font, Width(text.Substring(0, check.Start + check.Length)) - 1));
            Assert.Null(DSListView.FindLinkAt(text, links, Font, Width("Camera 1")));
            Assert.Null(DSListView.FindLinkAt(text, links, Font, Width(text.Substring(0, settings.Start + settings.Length)) + 1));
            Assert.Null(DSListView.FindLinkAt(text, links, Font, Width(text) + 5));
        }

        [Fact]
        public void ClickableLinkOfAnEmptyRangeIsNeverHit()
        {
            var links = new List<Link> { new Link(3, 0, "none", null) };
            Assert.Null(DSListView.FindLinkAt("abcdef", links, Font, Width("abc")));
        }

        [Fact]
        public void EmptyWindowsOfTheTrialOfferToAddACameraUpToItsMaximumAndThePurchaseBeyond()
        {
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
                wizard.MoveNext();
                Assert.Same(third, wizard.CurrentPage);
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
                wizard.MoveNext();
                Assert.Same(refusing, wizard.CurrentPage);
                refusing.Valid = true;
                wizard.MoveNext();
                Assert.Same(last, wizard.CurrentPage);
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

            public IPage MoveBack() => null;
        }
    }
}
