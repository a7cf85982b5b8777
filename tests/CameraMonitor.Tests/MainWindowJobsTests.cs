/*
 * Drives the running main window through one fixture instance handed to the constructor. The tests
 * look up private fields and call private handlers by name, click menu and tool items, and answer
 * dialogs through the fixture's Answer hook. They then check what the user would see: layout, page
 * number, visibility, log entries and the window title. The window, its cameras, the settings
 * singleton and the static notification and lock state carry over between tests. For that reason,
 * any test that changes the answer hook, the lock setting, the theme or the language sets it back
 * in a finally block. Work done by jobs, notifications and hot keys is awaited with
 * MainWindowFixture.Wait rather than checked at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, which these need
    /// because they all act on the same window.
    /// </summary>
    [Collection("MainWindowJobs")]
    public class MainWindowJobsTests
    {
        /// <summary>
        /// The shared window fixture; anything a test changes through it is still there for the
        /// tests that run after it.
        /// </summary>
        private readonly MainWindowFixture app;

        public MainWindowJobsTests(MainWindowFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void MainFormStartsAsProgramMainDoesAndShowsItsParts()
        {
            // The purchase reminder appears while the window starts, so its title has to be among
            // the dialog texts the fixture has recorded.
            Assert.Contains(app.Dialogs(), d => d.Contains(SecurityMonitorPro.StringResource.Strings.PurchaseReminderDialogTitle));
            Assert.True(app.Ui(() => app.Form.Visible));
            Assert.True(app.Get<Control>("layoutPanel").Visible);
            Assert.True(app.Get<Control>("bottomBar").Visible);
            // The item counts are lower bounds: at least five menu entries and more than five tool
            // buttons, so added items do not break the check.
            Assert.True(app.Get<ToolStrip>("menuStrip").Items.Count >= 5);
            Assert.True(app.Get<ToolStrip>("toolStrip").Items.Count > 5);
        }
        /// <summary>
        /// Shorthand for app.Get, so menu, tool and panel items can be named by their field name in
        /// the checks below.
        /// </summary>
        private T Item<T>(string field) => app.Get<T>(field);

        [Fact]
        public void LayoutsPagingCyclingAndFullScreenFollowTheMenusAndKeys()
        {
            // Three cameras make the one-by-one layout span more than one page, which the paging
            // checks further down depend on.
            app.EnsureCameras(3);
            var panel = Item<PreviewLayoutManager.ControlLayoutPanel>("layoutPanel");
            app.Ui(() => Item<ToolStripMenuItem>("Layout4MenuItem").PerformClick());
            Assert.Equal(PreviewLayoutManager.PreviewLayout.TwoByTwo, app.Ui(() => panel.PreviewLayout));
            // The layout is shown in two menus, and both of their two-by-two items must be checked
            // after one click.
            Assert.True(app.Ui(() => Item<ToolStripMenuItem>("Layout4MenuItem").Checked && Item<ToolStripMenuItem>("Layout4AltMenuItem").Checked));

            // The split button steps on to the next layout; the View menu's One by one comes back.
            app.Ui(() => Item<ToolStripSplitButton>("layoutSplitButton").PerformButtonClick());
            // Only a change away from two-by-two is checked, so the order of the layout cycle can
            // change without breaking the test.
            Assert.NotEqual(PreviewLayoutManager.PreviewLayout.TwoByTwo, app.Ui(() => panel.PreviewLayout));
            app.Ui(() => Item<ToolStripMenuItem>("Layout1MenuItem").PerformClick());
            Assert.Equal(PreviewLayoutManager.PreviewLayout.OneByOne, app.Ui(() => panel.PreviewLayout));

            // One camera per page: the wheel and page keys turn the pages.
            int page = app.Ui(() => panel.CurrentPageNumber);
            // A delta of 120 is one wheel notch; it must move to another page, and that page must
            // be above zero. If not, the failure message names the starting page.
            app.Call("OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
            Assert.NotEqual(page, app.Ui(() => panel.CurrentPageNumber));
            Assert.True(app.Ui(() => panel.CurrentPageNumber) > 0, "page " + page);
            // PageUp has to undo exactly the one step the wheel made, bringing the panel back to
            // the page read before the wheel.
            app.Call("OnPreviewKeyDown", app.Form, new KeyEventArgs(Keys.PageUp));
            Assert.Equal(page, app.Ui(() => panel.CurrentPageNumber));

            // The cycle flag is static on the panel type, so the second click turns it off again
            // and later tests find it as it was.
            app.Ui(() => Item<ToolStripMenuItem>("cycleCamerasMenuItem").PerformClick());
            Assert.True(PreviewLayoutManager.ControlLayoutPanel.EnableCameraCycle);
            app.Ui(() => Item<ToolStripMenuItem>("cycleCamerasMenuItem").PerformClick());
            Assert.False(PreviewLayoutManager.ControlLayoutPanel.EnableCameraCycle);

            // The bottom bar colour is read before entering full screen, so the test can confirm
            // that leaving full screen restores it.
            var colour = app.Ui(() => Item<Control>("bottomBar").BackColor);
            app.Ui(() => Item<ToolStripItem>("fullScreenButton").PerformClick());
            Assert.True((bool)app.Call("IsInFullScreenLayout"));
            Assert.False(app.Ui(() => Item<ToolStrip>("menuStrip").Visible));
            // Escape is sent through the key-preview handler, the same path a real key press in
            // the form takes.
            app.Call("OnPreviewKeyDown", app.Form, new KeyEventArgs(Keys.Escape));
            Assert.False((bool)app.Call("IsInFullScreenLayout"));
            Assert.True(app.Ui(() => Item<ToolStrip>("menuStrip").Visible));
            Assert.Equal(colour, app.Ui(() => Item<Control>("bottomBar").BackColor));
        }

        [Fact]
        public void EventLogShowsJobEntriesSavesThemAndClearsAfterTheChoice()
        {
            app.EnsureCameras(1);
            object log = app.Get<object>("eventLog");
            // Entries is read by reflection and counted on each call, so the Func returns a fresh
            // count every time the wait below polls it.
            var entries = (Func<int>)(() => app.Ui(() => ((System.Collections.IEnumerable)log.GetType().GetProperty("Entries").GetValue(log)).Cast<object>().Count()));
            // Entries are written by camera jobs while the window runs, so the count is polled
            // instead of checked once.
            Assert.True(MainWindowFixture.Wait(() => entries() > 0), "no job wrote to the log");

            var panel = app.Get<Control>("bottomBar");
            // The export writes into the configured event log folder, so that folder is created
            // first in case it does not exist yet.
            System.IO.Directory.CreateDirectory(ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogLocationFolder);
            // ExportEntries returns the path of the file it wrote, which the next checks open and
            // require to be non-empty.
            string file = app.Ui(() => (string)panel.GetType().GetMethod("ExportEntries").Invoke(panel, new object[] { false }));
            Assert.True(System.IO.File.Exists(file));
            Assert.NotEmpty(System.IO.File.ReadAllText(file));

            // The predicate only matches ConfirmActionDialog. For that form, the assignment sets
            // DialogResult to No and the comparison then yields true; every other form yields
            // false and is left alone.
            app.Answer = f => f.GetType().Name == "ConfirmActionDialog" && (f.DialogResult = DialogResult.No) == DialogResult.No;
            try
            {
                // The clear item must show the confirmation dialog, and the log must still end up
                // empty after the answer is given.
                Assert.Contains("ConfirmActionDialog", app.Dialog(() => Item<ToolStripMenuItem>("clearLogMenuItem").PerformClick()));
                Assert.True(MainWindowFixture.Wait(() => entries() == 0));
            }
            finally
            {
                // The hook is cleared even when a check fails, so no later dialog is answered by
                // this predicate.
                app.Answer = null;
            }
        }

        [Fact]
        public void HiddenModeHidesTheWindowAndTheTrayBringsItBack()
        {
            // SetLockedState is the hidden mode: the window must no longer be visible afterwards.
            app.Call("SetLockedState");
            Assert.False(app.Ui(() => app.Form.Visible));
            // The tray handler is called with a null sender and null event args, so it must not
            // depend on either.
            app.Call("OnTrayIconDoubleClick", null, null);
            Assert.True(app.Ui(() => app.Form.Visible));
        }

        [Fact]
        public void HiddenModeHotKeyShowsTheWindowAgain()
        {
            // Masking with Keys.KeyCode drops the modifier bits of the setting and keeps only the
            // key, which is then always sent together with Ctrl+Alt.
            Keys key = ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.HiddenModeHotkey & Keys.KeyCode;
            app.Call("SetLockedState");
            Assert.False(app.Ui(() => app.Form.Visible));
            // An outside process sends the key chord, so the window has to react to a system-wide
            // key press, not a form event, and the check below polls for it.
            System.Diagnostics.Process.Start("xdotool", "key ctrl+alt+" + key.ToString().ToLowerInvariant()).WaitForExit();
            Assert.True(MainWindowFixture.Wait(() => app.Ui(() => app.Form.Visible)), "the hot key did not show the window");
        }

        [Fact]
        public void LockTurnedOnInTheSettingsUnlocksOnlyWithItsPassword()
        {
            // The Answer lambda captures this variable, so changing it later makes the
            // authentication dialog receive a wrong or a right password.
            string typed = "s3cret";
            // One hook handles both dialogs: the settings form, which turns the lock on and sets
            // the password, and the authentication dialog, which types the current value of typed.
            app.Answer = f =>
            {
                if (f is SecurityMonitorPro.ApplicationSettingsForm form)
                {
                    ((ApplicationSettings.IApplicationSettings)form.GetType().GetField("settings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).GeneralSettings.IsAppLockEnabled = true;
                    // Every text box that masks its input gets the same text, so every password
                    // field the form shows holds the same value.
                    AllControls(form).OfType<TextBox>().Where(b => b.UseSystemPasswordChar).ToList().ForEach(b => b.Text = typed);
                    // Accept is queued on the form's own thread with BeginInvoke, so it runs after
                    // this hook returns rather than inside it.
                    form.BeginInvoke(new Action(() => form.Accept()));
                    return true;
                }

                // Any other form is not handled here.
                if (f.GetType().Name != "AuthenticationDialog") return false;
                var box = AllControls(f).OfType<TextBox>().First();
                box.Text = typed;
                ((IButtonControl)f.AcceptButton).PerformClick();
                if (f.Visible) f.Close();
                return true;
            };
            try
            {
                Assert.NotNull(app.Dialog(() => app.Call("OnSettingsClick", null, EventArgs.Empty)));
                // Accepting the settings with the lock turned on has to lock the app, which
                // happens asynchronously and is therefore awaited.
                Assert.True(MainWindowFixture.Wait(() => AuthenticationManager.LockPanel.IsAppLocked), "turning the lock on did not lock");
                typed = "wrong";
                // With the wrong text, Authenticate returns false and the app stays locked.
                Assert.False((bool)app.Call("Authenticate"));
                Assert.True(AuthenticationManager.LockPanel.IsAppLocked);
                typed = "s3cret";
                Assert.True((bool)app.Call("Authenticate"));
                Assert.False(AuthenticationManager.LockPanel.IsAppLocked);
                // A successful unlock also drops the lock panel, leaving its field null.
                Assert.Null(app.Get<Control>("lockPanel"));
                // Unlocking ends only this lock; the setting that locks the app must still be on.
                Assert.True(ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.IsAppLockEnabled, "unlocking turned the lock off");
            }
            finally
            {
                app.Answer = null;
                // The shared settings would otherwise keep the app lock on for every later test.
                ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.IsAppLockEnabled = false;
            }
        }

        [Fact]
        public void HelpMenuShowsAboutAndUpdateAnswerAndTitleShowsTrial()
        {
            // The title carries the unregistered marker as long as no licence is registered, which
            // the last check confirms.
            Assert.Contains(SecurityMonitorPro.StringResource.Strings.UNREGISTERED, app.Ui(() => app.Form.Text));
            // Dialog returns the text of the dialog the click opened; for the about item, that
            // text has to contain "About".
            Assert.Contains("About", app.Dialog(() => Item<ToolStripMenuItem>("aboutMenuItem").PerformClick()));
            Assert.NotNull(app.Dialog(() => Item<ToolStripMenuItem>("checkForUpdatesMenuItem").PerformClick()));
            Assert.NotNull(app.Dialog(() => Item<ToolStripMenuItem>("fullscreenMenuItem").PerformClick()));
            Assert.False(Licensing.LicenseService.Instance2().IsRegistered());
        }

        [Fact]
        public void ThemeAndLanguageFromTheSettingsReachMenusAndPanel()
        {
            // This is the shared settings object, so the changes below reach the running window
            // once they are persisted.
            var settings = ApplicationHost.SettingsProvider.GetInstance().GetSettings();
            // The previous language is kept so the finally block can put it back.
            var before = settings.GeneralSettings.Language;
            try
            {
                settings.GeneralSettings.Theme = Themes.ControlsTheme.System;
                settings.GeneralSettings.Language = ApplicationSettings.ApplicationLanguage.German;
                // Persisting the settings is what applies them to the window: German must become
                // the de-DE culture, and the window's renderer must become the global tool strip
                // renderer.
                app.Ui(() => ApplicationHost.SettingsProvider.GetInstance().PersistApplicationSettings(settings));
                Assert.Equal("de-DE", app.Get<System.Globalization.CultureInfo>("currentCulture").Name);
                Assert.Same(app.Get<object>("renderer"), ToolStripManager.Renderer);
            }
            finally
            {
                // The Desktop theme and the saved language are written back and persisted again,
                // so the other tests see the window as before.
                settings.GeneralSettings.Theme = Themes.ControlsTheme.Desktop;
                settings.GeneralSettings.Language = before;
                app.Ui(() => ApplicationHost.SettingsProvider.GetInstance().PersistApplicationSettings(settings));
            }

            // After the restore, the culture is expected to be en-US, so the test relies on
            // English being the language before it ran.
            Assert.Equal("en-US", app.Get<System.Globalization.CultureInfo>("currentCulture").Name);
        }

        [Fact]
        public void NotificationsShowAsBalloonAndAlertsInTheAlarmWindow()
        {
            // Notifications are enabled first, and any one still shown is closed, because only one
            // notification is on screen at a time.
            AppNotificationManager.NotificationManager.Enabled = true;
            AppNotificationManager.NotificationManager.OnNotificationClosed(); // one left shown by other tests
            AppNotificationManager.NotificationManager.QueueNotification(new ShownNotification
            {
                Category = AppNotificationManager.NotificationCategory.Notification,
                Message = new AppEventLog.HyperlinkedLogEntry { Description = "Disk almost full", EntryType = AppEventLog.LogEntryType.Warning },
                DisplayInterval = TimeSpan.FromSeconds(2)
            });
            // The balloon icon field may stay null until the first balloon is shown, hence the
            // null-conditional in the poll.
            Assert.True(MainWindowFixture.Wait(() => app.Get<NotifyIcon>("balloonIcon")?.BalloonTipText == "Disk almost full"));
            Assert.True(app.Get<NotifyIcon>("balloonIcon").Visible);
            // The balloon is closed so the queued alert below can take its turn.
            AppNotificationManager.NotificationManager.OnNotificationClosed();

            AppNotificationManager.NotificationManager.QueueNotification(new ShownNotification
            {
                Category = AppNotificationManager.NotificationCategory.Alert,
                Message = new AppEventLog.HyperlinkedLogEntry { Description = "Camera lost", EntryType = AppEventLog.LogEntryType.Error },
                DisplayInterval = TimeSpan.FromSeconds(2)
            });
            // An Alert category opens the alarm window instead of a balloon.
            Assert.True(MainWindowFixture.Wait(() => app.Get<Form>("alarmForm")?.Visible == true));
            // The alarm window is closed so it does not stay on screen for later tests.
            app.Ui(() => app.Get<Form>("alarmForm").Close());
        }

        [Fact]
        public void ClosingWhileACameraRecordsAsksFirstAndCancelKeepsTheWindow()
        {
            app.EnsureCameras(1);
            // GetActiveCamera can return null when no camera is selected; the first camera of the
            // fixture is used then.
            object camera = app.Call("GetActiveCamera") ?? app.AllCameras().First();
            // RecordingStatus is read by reflection and compared as text, so any change from the
            // idle value counts.
            Func<string> state = () => app.Ui(() => camera.GetType().GetProperty("RecordingStatus").GetValue(camera).ToString());
            string idle = state();
            // In the unregistered state, starting a recording shows the purchase reminder; the
            // hook clicks its continue button only for that title, and is cleared right after the
            // toggle.
            app.Answer = f => f.Text == SecurityMonitorPro.StringResource.Strings.PurchaseReminderDialogTitle && ClickContinue(f);
            app.Call("ToggleRecording", camera);
            app.Answer = null;
            // On failure, the message lists the idle status and every dialog text recorded so far.
            Assert.True(MainWindowFixture.Wait(() => state() != idle), idle + " " + string.Join(" | ", app.Dialogs()));

            // Closing while recording must ask first; Dialog returns that question's text, and the
            // form must stay open and visible afterwards.
            string asked = app.Dialog(() => app.Form.Close());
            Assert.NotNull(asked);
            Assert.True(MainWindowFixture.Wait(() => app.Ui(() => app.Form.Visible)));
            Assert.False(app.Closed);
            // A second toggle stops the recording so later tests find the camera idle.
            app.Call("ToggleRecording", camera);
        }

        /// <summary>
        /// The base predicate returns false for every check, so this notification never counts as
        /// resolved and stays until it is closed.
        /// </summary>
        private sealed class ShownNotification : AppNotificationManager.Notification
        {
            public ShownNotification() : base(n => false)
            {
            }
        }

        /// <summary>
        /// The last button found in the reminder's control tree is clicked as its continue button.
        /// Returning true lets the call end a predicate joined with &amp;&amp;.
        /// </summary>
        internal static bool ClickContinue(Form reminder)
        {
            AllControls(reminder).OfType<Button>().Last().PerformClick();
            return true;
        }

        /// <summary>
        /// Lists the controls depth first, each child followed by its own descendants, without c
        /// itself. For example, a panel P holding a box B and a button C gives P, B, C.
        /// </summary>
        internal static IEnumerable<Control> AllControls(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(AllControls(x)));
    }
}
