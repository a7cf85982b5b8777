/*
 * Checks that an expired trial ends the program. A licence file is written with a first start 31
 * days in the past. The purchase reminder is then answered by switching the main window to full
 * screen while the reminder stays open. Once the window's `exitRequested` flag is set, the test
 * checks that the reminder appeared, that the window is still open and that the first close
 * attempt only left full screen. It then fires the licence service's trial timer by hand and
 * expects the window to close.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>Starts the program with a trial that is over; tests/run-tests.sh runs it in a process of its own.</summary>
    public class TrialEndJobsTests
    {
        /// <summary>
        /// These flags cover public and private members, both instance and static, for all the
        /// reflection lookups below.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        [Fact]
        public void ExpiredTrialEndsTheProgramRightAfterStartOverADialogAndAgainAfterACancelledClose()
        {
            string licence = new Licensing2.LicenseFile(SecurityMonitorPro.ProductInformation.LicenseFileXmlName).FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(licence));
            // The round-trip `o` format writes the first-start time in UTC, 31 days ago, which
            // places it past the trial period.
            File.WriteAllText(licence, "<License><FirstStart>" + DateTime.UtcNow.AddDays(-31).ToString("o") + "</FirstStart></License>");
            string reminder = SecurityMonitorPro.StringResource.Strings.PurchaseReminderDialogTitle;
            // The `PlmMode` enum is looked up by name in the layout assembly, so its value can be
            // parsed and passed through reflection.
            Type plmMode = typeof(PreviewLayoutManager.ControlLayoutPanel).Assembly.GetType("PreviewLayoutManager.PlmMode");

            // The purchase reminder stays open, and the first close only leaves full screen.
            Func<Form> main = () => System.Windows.Forms.Application.OpenForms.Cast<Form>().First(f => f.GetType() == MainWindowFixture.MainType);
            // A void method called through reflection returns null, so this answer is true only
            // for the reminder dialog and only after the main window has been switched to full
            // screen.
            var app = new MainWindowFixture(f => f.Text == reminder
                && MainWindowFixture.MainType.GetMethod("ApplyFullScreenMode", Any).Invoke(main(), new[] { Enum.Parse(plmMode, "ToFullScreen") }) == null);
            // Private fields of the main window are read through `app.Ui`.
            Func<string, object> field = name => app.Ui(() => MainWindowFixture.MainType.GetField(name, Any).GetValue(app.Form));
            Assert.True(MainWindowFixture.Wait(() => (bool)field("exitRequested"), 30), string.Join(" | ", app.Dialogs()));
            Assert.Contains(app.Dialogs(), d => d.EndsWith(reminder));
            Assert.False(app.Closed);
            Assert.False((bool)app.Call("IsInFullScreenLayout"));

            // This is a Windows Forms timer, so its interval is read on the UI thread.
            var timer = (Timer)typeof(Licensing.LicenseService).GetField("trialTimer", Any).GetValue(Licensing.LicenseService.Instance2());
            Assert.Equal(60 * 1000, app.Ui(() => timer.Interval));
            // `OnTick` is protected and is called by reflection through `BeginInvoke` on the
            // form's thread, which runs the trial check without waiting the full 60 seconds.
            app.Form.BeginInvoke(new Action(() => typeof(Timer).GetMethod("OnTick", Any).Invoke(timer, new object[] { EventArgs.Empty })));
            Assert.True(MainWindowFixture.Wait(() => app.Closed, 30), string.Join(" | ", app.Dialogs()));
        }
    }
}
