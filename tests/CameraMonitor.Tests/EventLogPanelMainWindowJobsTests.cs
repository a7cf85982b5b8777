/*
 * Drives the running main window through a shared fixture to check the event-log panel: camera
 * filtering, clearing one camera's entries, clicking links inside entries, the camera right-click
 * menu, switching logging off and on, and timed saving of the log. Entries go into the program's
 * shared event log, and the panel turns them into rows on the UI thread. The helpers run every
 * read and action through app.Ui and reach private fields and methods by reflection. Expanded
 * shows the camera filter and restores the filter and view mode afterwards. Tests that change
 * settings save them and restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppEventLog;
using DSUtilities.Controls.DSListView;
using SecurityMonitorPro.StringResource;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>The event-log panel's jobs in the running main window.</summary>
    [Collection("MainWindowJobs")]
    public class EventLogPanelMainWindowJobsTests
    {
        /// <summary>
        /// Private instance members reached by reflection: panel fields, LinkAt, OnMouseClick,
        /// ListViewMouseClick, OnItemClicked and the fields of shown dialogs.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly MainWindowFixture app;
        /// <summary>
        /// The same log the panel shows, so entries added here appear as rows.
        /// </summary>
        private readonly IEventLog log = Factory.Instance.GetEventLog();

        /// <summary>
        /// The fixture comes from the "MainWindowJobs" collection, so window state carries over
        /// between tests; that is why each test restores what it changes.
        /// </summary>
        public EventLogPanelMainWindowJobsTests(MainWindowFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// The panel is fetched through the fixture by the name "bottomBar" on each use, not
        /// cached.
        /// </summary>
        private Control Panel => app.Get<Control>("bottomBar");

        /// <summary>
        /// Reads a private field of the panel on the UI thread and casts it. A misspelt name gives
        /// a null FieldInfo, and GetValue then throws.
        /// </summary>
        private T Part<T>(string field) => app.Ui(() => (T)Panel.GetType().GetField(field, Private).GetValue(Panel));

        private DSListView List => Part<DSListView>("m_ListViewEntries");

        private static ApplicationSettings.IApplicationSettings Settings => ApplicationHost.SettingsProvider.GetInstance().GetSettings();

        /// <summary>
        /// Makes sure at least count cameras exist, then takes the first count ids in the order
        /// AllCameras returns them. CameraIds(2) gives two distinct ids.
        /// </summary>
        private int[] CameraIds(int count)
        {
            app.EnsureCameras(count);
            return app.AllCameras().Cast<Cameras.ICamera>().Select(c => c.CameraId).Take(count).ToArray();
        }

        /// <summary>
        /// The camera entry type carries the CameraId that the panel's filter and menu read.
        /// </summary>
        private static LogEntry Camera(int id, string text) =>
            new CameraLogs.EventLogEntry { CameraId = id, Description = text, EntryType = LogEntryType.Information };

        private void Add(params LogEntry[] entries)
        {
            foreach (LogEntry entry in entries)
            {
                log.AddEntry(entry);
            }

            // Running an empty action on the UI thread lets the rows posted earlier be added
            // before a test reads them.
            app.Ui(() => { }); // the panel adds rows through BeginInvoke
        }

        /// <summary>
        /// Reads the third column of every row, which holds the entry text the tests compare
        /// against.
        /// </summary>
        private List<string> Rows() => app.Ui(() => List.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToList());

        /// <summary>
        /// Checks the log itself, not the rows, so it also sees entries the current filter hides.
        /// </summary>
        private bool Logged(string text) => log.Entries.Any(e => e.Description == text);

        /// <summary>Chooses the combo's item of this camera (-1: all cameras), as the user does.</summary>
        private void Filter(int cameraId) => app.Ui(() =>
        {
            var combo = Part<ComboBox>("m_ComboCameras");
            // FindIndex gives -1 when no item has that id, and setting SelectedIndex to -1 leaves
            // the combo with nothing selected. Each item's CameraId is read by reflection because
            // the item type is not public here.
            combo.SelectedIndex = combo.Items.Cast<object>().ToList()
                .FindIndex(i => (int)i.GetType().GetProperty("CameraId").GetValue(i) == cameraId);
        });

        /// <summary>Runs the job with the panel expanded and all cameras shown, then puts the panel back.</summary>
        private void Expanded(Action job)
        {
            app.EnsureCameras(2);
            // The view mode is a property on the panel; its old value is kept so the finally block
            // can put it back.
            PropertyInfo mode = Panel.GetType().GetProperty("ViewerMode");
            object before = app.Ui(() => mode.GetValue(Panel));
            app.Ui(() => mode.SetValue(Panel, ApplicationSettings.EventLogViewerMode.Xp_Style));
            try
            {
                // This check runs inside the try so that a failing assertion still restores the
                // mode and filter.
                Assert.True(app.Ui(() => Part<ComboBox>("m_ComboCameras").Visible), "two cameras show the camera filter");
                job();
            }
            finally
            {
                // The filter is reset before the mode so the next test starts with every camera's
                // rows visible.
                Filter(-1);
                app.Ui(() => mode.SetValue(Panel, before));
            }
        }

        /// <summary>Clicks the first link of the row showing this entry where the list draws it.</summary>
        private void ClickLink(LogEntry entry, MouseButtons button = MouseButtons.Left) => app.Ui(() =>
        {
            DSListView list = List;
            // Rows are matched by their Tag reference. Single throws if the entry is shown twice
            // or not at all, for example when the filter hides it.
            ListViewItem item = list.Items.Cast<ListViewItem>().Single(i => i.Tag == entry);
            Rectangle bounds = item.SubItems[2].Bounds;
            MethodInfo linkAt = typeof(DSListView).GetMethod("LinkAt", Private);
            // Scans the row's middle line one pixel at a time from the left and asks the private
            // LinkAt whether a link is there. The first hit is used; First throws if the row has
            // no link.
            Point at = Enumerable.Range(bounds.Left, bounds.Width).Select(x => new Point(x, bounds.Top + bounds.Height / 2))
                .First(p => linkAt.Invoke(list, new object[] { p }) != null);
            // Calls the protected OnMouseClick directly, so no real mouse input or window focus is
            // needed.
            typeof(Control).GetMethod("OnMouseClick", Private).Invoke(list, new object[] { new MouseEventArgs(button, 1, at.X, at.Y, 0) });
        });

        /// <summary>
        /// Records the arguments of each Execute. CanExecute is always true, so the only thing
        /// under test is whether a click reaches Execute.
        /// </summary>
        private sealed class CountingCommand : ICommand
        {
            public readonly List<CommandArgs> Runs = new List<CommandArgs>();

            public bool CanExecute(CommandArgs e) => true;

            public void Execute(CommandArgs e) => Runs.Add(e);
        }

        [Fact]
        public void CameraFilterShowsThatCamerasAndGeneralEntriesOnly()
        {
            // Two cameras are needed so that one camera's entries can be shown to be hidden.
            int[] ids = CameraIds(2);
            Expanded(() =>
            {
                Add(Camera(ids[0], "filter-a"), Camera(ids[1], "filter-b"), new LogEntry { Description = "filter-general" });
                Filter(ids[0]);
                Assert.Contains("filter-a", Rows());
                Assert.Contains("filter-general", Rows());
                Assert.DoesNotContain("filter-b", Rows());

                // Entries that arrive while filtered follow the same rule.
                Add(Camera(ids[1], "filter-b2"), Camera(ids[0], "filter-a2"));
                Assert.DoesNotContain("filter-b2", Rows());
                Assert.Contains("filter-a2", Rows());

                // With -1, the entry that arrived while filtered becomes visible.
                Filter(-1);
                Assert.Contains("filter-b2", Rows());
            });
        }

        [Fact]
        public void ClearingOneCameraAsksAndRemovesOnlyItsEntriesUnlessTheSaveIsCancelled()
        {
            int[] ids = CameraIds(2);
            Expanded(() =>
            {
                // One entry per camera plus one with no camera, then the filter on the first
                // camera, so a clear should affect "clear-a" only.
                Add(Camera(ids[0], "clear-a"), Camera(ids[1], "clear-b"), new LogEntry { Description = "clear-general" });
                Filter(ids[0]);
                var clear = Part<Button>("m_ButtonClear");
                try
                {
                    // "Save and clear", then the save dialog is cancelled (the fixture closes it): nothing goes.
                    app.Answer = f => f.GetType().Name == "ConfirmActionDialog" && (f.DialogResult = DialogResult.Yes) == DialogResult.Yes;
                    int before = app.Dialogs().Count;
                    Assert.Contains("ConfirmActionDialog", app.Dialog(clear.PerformClick));
                    // Waits for two new dialogs, the confirmation and the save dialog. The message
                    // lists the dialogs seen if the wait fails.
                    Assert.True(MainWindowFixture.Wait(() => app.Dialogs().Count >= before + 2), string.Join(", ", app.Dialogs()));
                    // Lets the UI thread finish handling the cancelled save before the log is
                    // checked.
                    app.Ui(() => { });
                    Assert.True(Logged("clear-a"));

                    // This time the confirmation is answered No, and the filtered camera's entries
                    // are removed.
                    app.Answer = f => f.GetType().Name == "ConfirmActionDialog" && (f.DialogResult = DialogResult.No) == DialogResult.No;
                    app.Dialog(clear.PerformClick);
                    // Removal is waited for, not asserted at once, since it happens after the
                    // dialog closes.
                    Assert.True(MainWindowFixture.Wait(() => !Logged("clear-a")));
                    Assert.True(Logged("clear-b"));
                    Assert.True(Logged("clear-general"));
                }
                finally
                {
                    // Cleared so later tests do not answer dialogs automatically.
                    app.Answer = null;
                }
            });
        }

        [Fact]
        public void ClickingAnEntrysLinkRunsItsCommandWithItsArguments()
        {
            var command = new CountingCommand();
            var args = new CommandArgs();
            // The link starts at index 7 and is 13 characters long: "Saved. " is 7 characters and
            // "Open the file" is 13.
            var entry = new HyperlinkedLogEntry { Description = "Saved. Open the file now.", Links = new[] { new LinkInfo(7, 13, command, args) } };
            Expanded(() =>
            {
                Add(entry);
                // A right click on the link must not run the command.
                ClickLink(entry, MouseButtons.Right);
                Assert.Empty(command.Runs);
                ClickLink(entry);
                // A left click runs the command once, with the very CommandArgs instance given to
                // the link.
                Assert.Same(args, Assert.Single(command.Runs));
            });
        }

        [Fact]
        public void RightClickMenuOfACameraEntryOpensItsSettingsAndSelectsIt()
        {
            int[] ids = CameraIds(2);
            // The selection before the test, or -1 for none. The target is another camera, so a
            // change of selection can be observed.
            int before = app.Ui(() => CameraWindow.CameraWindow.SelectedCameraWindow?.Camera?.CameraId ?? -1);
            int target = ids.First(id => id != before);
            // The menu is read before Expanded; the field is fetched once and reused for every
            // press.
            var menu = Part<ContextMenuStrip>("m_ContextMenuCamera");
            Expanded(() =>
            {
                var general = new LogEntry { Description = "menu-general" };
                var entry = Camera(target, "menu-camera");
                Add(entry, general);
                // The panel's private click handler is invoked with the list as sender, as the
                // list's own event would do.
                MethodInfo rightClick = Panel.GetType().GetMethod("ListViewMouseClick", Private);
                Action<LogEntry> press = e => app.Ui(() =>
                {
                    ListViewItem item = List.Items.Cast<ListViewItem>().Single(i => i.Tag == e);
                    item.Selected = true;
                    // The point 5 pixels right and 3 pixels down from the row's corner lies inside
                    // the selected row.
                    rightClick.Invoke(Panel, new object[] { List, new MouseEventArgs(MouseButtons.Right, 1, item.Bounds.X + 5, item.Bounds.Y + 3, 0) });
                });

                // A click on an item raises the menu's ItemClicked (Mono's PerformClick does not).
                Action<int> choose = i => typeof(ToolStrip).GetMethod("OnItemClicked", Private).Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items[i]) });
                press(general);
                // An entry without a camera id must not open the menu.
                Assert.False(app.Ui(() => menu.Visible), "an entry of no camera has no menu");
                press(entry);
                Assert.True(app.Ui(() => menu.Visible));
                Assert.True(app.Ui(() => menu.Enabled));

                // The second menu item selects the entry's camera window.
                app.Ui(() => choose(1));
                Assert.Equal(target, app.Ui(() => CameraWindow.CameraWindow.SelectedCameraWindow?.Camera?.CameraId ?? -1));

                press(entry);
                // The first menu item opens the camera settings form, caught as a dialog by the
                // fixture.
                Assert.Contains("AddEditCameraForm", app.Dialog(() => choose(0)));
                app.Ui(menu.Hide);
            });

            // With -1 nothing was selected before, so there is nothing to hand back.
            if (before != -1)
            {
                // Passes the earlier camera id to the host assembly's
                // DialogHelper.NotifyCameraChanged on the UI thread.
                app.Ui(() => typeof(CameraWindow.CameraWindow).Assembly.GetType("Helpers.DialogHelper")
                    .GetMethod("NotifyCameraChanged").Invoke(null, new object[] { before }));
            }
        }

        [Fact]
        public void LoggingTurnedOffDropsEntriesAndItsEnableLinkTurnsItBackOn()
        {
            // One settings object is changed, saved and later checked, so the link's change shows
            // up on it.
            var settings = Settings;
            try
            {
                Expanded(() =>
                {
                    Add(new LogEntry { Description = "before-off" });
                    settings.GeneralSettings.EventLogSettings.Enabled = false;
                    // Saving the settings is what switches the log off; changing the property
                    // alone does not.
                    app.Ui(() => ApplicationHost.SettingsProvider.GetInstance().Save(settings));
                    Assert.False(log.Enabled);
                    // Turning logging off leaves a final linked entry with the disabled message.
                    var off = (HyperlinkedLogEntry)log.Entries.Last();
                    Assert.Equal(Strings.EventLogDisabledManuallyMsg, off.Description);
                    // Added while disabled, so the log drops it.
                    Add(new LogEntry { Description = "while-off" });
                    Assert.False(Logged("while-off"));

                    // The link in the disabled message turns logging back on, both in the settings
                    // and in the log.
                    ClickLink(off);
                    Assert.True(settings.GeneralSettings.EventLogSettings.Enabled);
                    Assert.True(log.Enabled);
                    Assert.Equal(Strings.EventLogEnabledManuallyMsg, log.Entries.Last().Description);
                });
            }
            finally
            {
                // Restores logging only if it is still off, for example when an assertion failed
                // before the link was clicked.
                if (!settings.GeneralSettings.EventLogSettings.Enabled)
                {
                    settings.GeneralSettings.EventLogSettings.Enabled = true;
                    app.Ui(() => ApplicationHost.SettingsProvider.GetInstance().Save(settings));
                }
            }
        }

        [Fact]
        public void TimedSaveWritesTheLogAtTheSetTimeClearsItAndStampsIt()
        {
            var settings = Settings;
            var evl = settings.GeneralSettings.EventLogSettings;
            string folder = settings.GeneralSettings.EventLogLocationFolder;
            // The save goes into this folder, so it must exist.
            Directory.CreateDirectory(folder);
            var timer = app.Get<System.Timers.Timer>("eventLogSaveTimer");
            // The old mode and interval are kept so the finally block can restore them.
            var mode = evl.PersistingMode;
            var interval = evl.PersistingInterval;
            try
            {
                Add(new LogEntry { Description = "timed-entry" });
                evl.PersistingMode = ApplicationSettings.EventLogPersistingModes.Timed;
                evl.PersistingInterval = ApplicationSettings.LogPersistingInterval.Daily;
                // Three seconds ahead, so the timer fires during the test.
                evl.TimeToPersist = DateTime.Now.AddSeconds(3);
                app.Ui(() => ApplicationHost.SettingsProvider.GetInstance().Save(settings));
                Assert.True(timer.Enabled);
                // The timer waits at most the 3 seconds just set. The 1000 lower bound allows for
                // time spent before the save.
                Assert.InRange(timer.Interval, 1000, 3000);

                // Finds a saved text file that contains the entry, whatever its name.
                Func<string> saved = () => Directory.GetFiles(folder, "*.txt").FirstOrDefault(f => File.ReadAllText(f).Contains("timed-entry"));
                // The save counts only once the file holds the entry and the log no longer does.
                // The 20 passed to Wait widens its limit.
                Assert.True(MainWindowFixture.Wait(() => saved() != null && !Logged("timed-entry"), 20), "the log was not saved at its time");
                Assert.True(MainWindowFixture.Wait(() => log.Entries.Any(e => e.Description.Contains(Strings.SaveEventLogEveryDay))));

                // The stamp's link opens the folder the file was saved in.
                var stamp = (HyperlinkedLogEntry)log.Entries.First(e => e.Description.Contains(Strings.SaveEventLogEveryDay));
                var open = Assert.Single(stamp.Links);
                Assert.IsType<Storage.OpenDirectoryCommand>(open.Command);
                // The folder is compared as a full path without a trailing '/'.
                Assert.Equal(Path.GetFullPath(folder).TrimEnd('/'), ((Storage.OpenDirectoryEventArgs)open.CommandArgs).FolderPath);
                Assert.EndsWith(" " + Strings.ViewEventLogFolder, stamp.Description); // the link words alone, under the link
                // The link sits at the very end. For a 40-character description with a
                // 12-character link, Start must be 28.
                Assert.Equal(stamp.Description.Length - open.Length, open.Start);

                // No file browser opens the folder here, so its path is shown to open by hand.
                var shown = new List<string>();
                // Collects every private string field of each dialog shown and returns false,
                // leaving the dialog to the fixture. The lock guards the list while Wait reads it
                // on the test thread.
                app.Answer = f => { lock (shown) shown.AddRange(f.GetType().GetFields(Private).Select(x => x.GetValue(f) as string).Where(x => x != null)); return false; };
                app.Dialog(() => open.Command.Execute(open.CommandArgs));
                Assert.True(MainWindowFixture.Wait(() => { lock (shown) return shown.Any(x => x.Contains(Path.GetFullPath(folder).TrimEnd('/'))); }));
                Assert.True(timer.Enabled, "the next save is scheduled");
                // After a daily save the next run is about a day away, so the interval exceeds 23
                // hours.
                Assert.True(timer.Interval > TimeSpan.FromHours(23).TotalMilliseconds);
            }
            finally
            {
                app.Answer = null;
                evl.PersistingMode = mode;
                evl.PersistingInterval = interval;
                app.Ui(() => ApplicationHost.SettingsProvider.GetInstance().Save(settings));
            }

            // With the earlier persisting mode saved again, the timer must be off.
            Assert.False(timer.Enabled);
        }

        [Fact]
        public void TimedSaveIntoAMissingFolderKeepsTheLogWarnsAndTriesAgain()
        {
            var settings = Settings;
            var evl = settings.GeneralSettings.EventLogSettings;
            string folder = settings.GeneralSettings.EventLogLocationFolder;
            // A fresh GUID makes a folder name that does not exist.
            string missing = Path.Combine(Path.GetTempPath(), "no-such-log-folder-" + Guid.NewGuid().ToString("N"));
            var timer = app.Get<System.Timers.Timer>("eventLogSaveTimer");
            var mode = evl.PersistingMode;
            var interval = evl.PersistingInterval;
            try
            {
                settings.GeneralSettings.EventLogLocationFolder = missing;
                evl.PersistingMode = ApplicationSettings.EventLogPersistingModes.Timed;
                evl.PersistingInterval = ApplicationSettings.LogPersistingInterval.Daily;
                // One hour ahead, so the timer does not fire by itself during the test.
                evl.TimeToPersist = DateTime.Now.AddHours(1);
                Add(new LogEntry { Description = "kept-entry" });
                // Calls the timer handler directly with null sender and arguments instead of
                // waiting for the timer.
                app.Call("OnSaveTimerElapsed", null, null);

                Assert.True(Logged("kept-entry"));
                // The failed save must not create the folder.
                Assert.False(Directory.Exists(missing));
                var warning = (HyperlinkedLogEntry)log.Entries.Last();
                Assert.Equal(LogEntryType.Warning, warning.EntryType);
                // The warning carries a link whose command is a FolderOpenAction.
                Assert.Contains(warning.Links, l => l.Command is RecordingSupport.FolderOpenAction);
                Assert.True(timer.Enabled, "the save is tried again at the next time");
            }
            finally
            {
                // The original folder, mode and interval are saved again even when an assertion
                // fails.
                settings.GeneralSettings.EventLogLocationFolder = folder;
                evl.PersistingMode = mode;
                evl.PersistingInterval = interval;
                app.Ui(() => ApplicationHost.SettingsProvider.GetInstance().Save(settings));
            }
        }
    }
}
