/*
 * Drives the event-log panel of the shared, running main window through reflection, always on its
 * UI thread by way of the fixture's Ui calls. The test reads private parts of the panel, switches
 * its viewer mode by invoking its button's OnClick, and adds entries through the application's
 * event log. It then checks the collapsed banner text, the panel height and whether the list is
 * visible. The mode found at the start is restored, because the other tests in the collection
 * share the same window.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using AppEventLog;
using ApplicationSettings;
using SecurityMonitorPro.StringResource;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>The event-log panel's expand and collapse with its recent-event banner, in the running main window.</summary>
    [Collection("MainWindowJobs")]
    public class LogBannerMainWindowJobsTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly MainWindowFixture app;

        public LogBannerMainWindowJobsTests(MainWindowFixture app)
        {
            this.app = app;
        }

        private Control Panel => app.Get<Control>("bottomBar");

        private T Part<T>(string field) => app.Ui(() => (T)Panel.GetType().GetField(field, Private).GetValue(Panel));

        private EventLogViewerMode Mode
        {
            get => app.Ui(() => (EventLogViewerMode)Panel.GetType().GetProperty("ViewerMode").GetValue(Panel));
            set => app.Ui(() => Panel.GetType().GetProperty("ViewerMode").SetValue(Panel, value));
        }

        /// <summary>Clicks the button at the panel's right end.</summary>
        private void Toggle()
        {
            var button = Part<Button>("m_ButtonExpandCollapse");
            // OnClick is protected, so it is invoked through reflection, which runs the button's
            // Click handlers directly.
            app.Ui(() => typeof(Button).GetMethod("OnClick", Private).Invoke(button, new object[] { EventArgs.Empty }));
        }

        private LogEntry Add(string text)
        {
            var entry = new CameraLogs.EventLogEntry { Description = text, EntryType = LogEntryType.Information };
            Factory.Instance.GetEventLog().AddEntry(entry);
            app.Ui(() => { }); // the panel takes the entry through BeginInvoke
            return entry;
        }

        [Fact]
        public void ButtonCollapsesThePanelToTheNewestEventAndExpandsItAgain()
        {
            EventLogViewerMode found = Mode;
            var header = Part<Control>("m_HeaderPanel");
            var list = Part<Control>("m_ListViewEntries");
            try
            {
                // The first entry of an empty log opens the panel, so the log is given one first.
                Add("Banner first");
                // One toggle, plus a second if needed, reaches Stacked_Style whichever mode the
                // window was left in. When collapsed, the panel is only as tall as its header and
                // the list is hidden.
                Toggle();
                if (Mode != EventLogViewerMode.Stacked_Style)
                    Toggle();
                Assert.Equal(EventLogViewerMode.Stacked_Style, Mode);
                Assert.Equal(app.Ui(() => header.Height), app.Ui(() => Panel.Height));
                Assert.False(app.Ui(() => list.Visible));

                // The Guid makes the text unique, so the banner can only match this entry. The
                // expected text is built from the same resource formats using the entry's own
                // time.
                LogEntry entry = Add("Banner " + Guid.NewGuid().ToString("N"));
                string banner = string.Format(Resources2.StringLookup.GetString(51210), Strings.RecentEvent,
                    entry.DateTime.ToString(Resources2.StringLookup.GetString(51166)), entry.Description);
                Assert.Equal(banner, app.Ui(() => header.GetType().GetProperty("PanelText").GetValue(header)));

                Toggle();
                Assert.Equal(EventLogViewerMode.Xp_Style, Mode);
                Assert.True(app.Ui(() => list.Visible && Panel.Height > header.Height));
            }
            finally
            {
                Mode = found;
            }
        }
    }
}
