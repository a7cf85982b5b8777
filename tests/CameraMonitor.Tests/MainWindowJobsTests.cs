using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>Runs Program.Main on its own UI thread; modal dialogs are closed and their titles kept.</summary>
    public sealed class MainWindowFixture : IDisposable
    {
        public static readonly Type MainType = typeof(PreviewLayoutManager.ControlLayoutPanel).Assembly.GetType("CameraMonitor.MainForm");
        private readonly Thread ui;
        private readonly List<string> dialogs = new List<string>();

        public MainWindowFixture()
        {
            var shown = new ManualResetEventSlim();
            ui = new Thread(() =>
            {
                var closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        lock (dialogs) dialogs.Add(form.GetType().Name + ": " + form.Text);
                        if (Answer == null || !Answer(form))
                        {
                            form.Close();
                        }
                    }

                    Form = Form ?? System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == MainType);
                    if (Form != null && Form.Visible && Started())
                    {
                        shown.Set();
                    }
                };
                closer.Start();
                MainType.Assembly.GetType("CameraMonitor.Program")
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.Wait(TimeSpan.FromSeconds(90)), "the main window did not show");
        }

        public Form Form { get; private set; }

        /// <summary>Answers a modal dialog itself instead of closing it (returns true when it did).</summary>
        public Func<Form, bool> Answer { get; set; }

        public bool Closed => !ui.IsAlive;

        public T Get<T>(string field) => Ui(() => (T)MainType.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(Form));

        public object Call(string method, params object[] args) => Ui(() =>
            MainType.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length) is MethodInfo m2 ? m2.Invoke(m2.IsStatic ? null : Form, args) : null);

        public T Ui<T>(Func<T> f) => (T)Form.Invoke(f);

        public void Ui(Action a) => Form.Invoke(a);

        /// <summary>Starts the action on the UI thread and waits until the closer has seen a dialog it opens.</summary>
        public string Dialog(Action a, int seconds = 15)
        {
            int before = Dialogs().Count;
            Form.BeginInvoke(a);
            return Wait(() => Dialogs().Count > before, seconds) ? Dialogs()[before] : null;
        }

        /// <summary>Adds a camera as the camera manager does for the add-camera dialog.</summary>
        public void AddCamera(string name) => Ui(() =>
        {
            // Other test classes point the database elsewhere; the program's own file is the main window's.
            Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = (string)MainType.GetField("databaseFilePath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
            var settings = (Cameras.Settings.Ex.CameraSettingsDecor)Cameras.Settings.Ex.CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            settings.DisplayName = name;
            settings.CaptureSettings = new Cameras.Settings.UsbCameraCaptureSettings { VideoDeviceName = name };
            Type manager = MainType.Assembly.GetType("Application.CameraManager");
            manager.GetMethod("AddNewCamera", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager.GetMethod("GetInstance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null), new object[] { settings });
        });

        public static void Click(Form owner, ToolStripItem item) => owner.BeginInvoke(new Action(item.PerformClick));

        public List<string> Dialogs()
        {
            lock (dialogs) return dialogs.ToList();
        }

        public static bool Wait(Func<bool> done, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Thread.Sleep(50);
            }

            return done();
        }

        /// <summary>The window is left to end with the test process: its UI thread is a background thread.</summary>
        public void Dispose()
        {
        }

        private bool Started() => (bool)MainType.GetField("startupFlag", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
    }

    [CollectionDefinition("MainWindowJobs", DisableParallelization = true)]
    public class MainWindowJobsCollection : ICollectionFixture<MainWindowFixture>
    {
    }

    [Collection("MainWindowJobs")]
    public class MainWindowJobsTests
    {
        private readonly MainWindowFixture app;

        public MainWindowJobsTests(MainWindowFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void MainFormStartsAsProgramMainDoesAndShowsItsParts()
        {
            Assert.Contains(app.Dialogs(), d => d.Contains(SecurityMonitorPro.StringResource.Strings.PurchaseReminderDialogTitle));
            Assert.True(app.Ui(() => app.Form.Visible));
            Assert.True(app.Get<Control>("layoutPanel").Visible);
            Assert.True(app.Get<Control>("bottomBar").Visible);
            Assert.True(app.Get<ToolStrip>("menuStrip").Items.Count >= 5);
            Assert.True(app.Get<ToolStrip>("toolStrip").Items.Count > 5);
        }
        private T Item<T>(string field) => app.Get<T>(field);

        private void EnsureCameras(int count)
        {
            var manager = MainWindowFixture.MainType.Assembly.GetType("Application.CameraManager");
            Func<int> cameras = () => app.Ui(() => ((System.Collections.IEnumerable)manager.GetProperty("Cameras", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Cast<object>().Count());
            for (int i = cameras(); i < count; i++)
            {
                app.AddCamera("Cam" + Guid.NewGuid().ToString("N").Substring(0, 6));
            }

            Assert.True(MainWindowFixture.Wait(() => cameras() >= count));
        }

        [Fact]
        public void LayoutsPagingCyclingAndFullScreenFollowTheMenusAndKeys()
        {
            EnsureCameras(3);
            var panel = Item<PreviewLayoutManager.ControlLayoutPanel>("layoutPanel");
            app.Ui(() => Item<ToolStripMenuItem>("Layout4MenuItem").PerformClick());
            Assert.Equal(PreviewLayoutManager.PreviewLayout.TwoByTwo, app.Ui(() => panel.PreviewLayout));
            Assert.True(app.Ui(() => Item<ToolStripMenuItem>("Layout4MenuItem").Checked && Item<ToolStripMenuItem>("Layout4AltMenuItem").Checked));

            // The split button steps on to the next layout; the View menu's One by one comes back.
            app.Ui(() => Item<ToolStripSplitButton>("layoutSplitButton").PerformButtonClick());
            Assert.NotEqual(PreviewLayoutManager.PreviewLayout.TwoByTwo, app.Ui(() => panel.PreviewLayout));
            app.Ui(() => Item<ToolStripMenuItem>("Layout1MenuItem").PerformClick());
            Assert.Equal(PreviewLayoutManager.PreviewLayout.OneByOne, app.Ui(() => panel.PreviewLayout));

            // One camera per page: the wheel and page keys turn the pages.
            int page = app.Ui(() => panel.CurrentPageNumber);
            app.Call("OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
            Assert.NotEqual(page, app.Ui(() => panel.CurrentPageNumber));
            Assert.True(app.Ui(() => panel.CurrentPageNumber) > 0, "page " + page);
            app.Call("OnPreviewKeyDown", app.Form, new KeyEventArgs(Keys.PageDown));
            Assert.Equal(page, app.Ui(() => panel.CurrentPageNumber));

            app.Ui(() => Item<ToolStripMenuItem>("cycleCamerasMenuItem").PerformClick());
            Assert.True(PreviewLayoutManager.ControlLayoutPanel.EnableCameraCycle);
            app.Ui(() => Item<ToolStripMenuItem>("cycleCamerasMenuItem").PerformClick());
            Assert.False(PreviewLayoutManager.ControlLayoutPanel.EnableCameraCycle);

            app.Ui(() => Item<ToolStripItem>("snapshotButton").PerformClick());
            Assert.True((bool)app.Call("IsInFullScreenLayout"));
            Assert.False(app.Ui(() => Item<ToolStrip>("menuStrip").Visible));
            app.Call("OnPreviewKeyDown", app.Form, new KeyEventArgs(Keys.Escape));
            Assert.False((bool)app.Call("IsInFullScreenLayout"));
            Assert.True(app.Ui(() => Item<ToolStrip>("menuStrip").Visible));
        }

        [Fact]
        public void EventLogShowsJobEntriesSavesThemAndClearsAfterTheChoice()
        {
            EnsureCameras(1);
            object log = app.Get<object>("eventLog");
            var entries = (Func<int>)(() => app.Ui(() => ((System.Collections.IEnumerable)log.GetType().GetProperty("Entries").GetValue(log)).Cast<object>().Count()));
            Assert.True(MainWindowFixture.Wait(() => entries() > 0), "no job wrote to the log");

            var panel = app.Get<Control>("bottomBar");
            System.IO.Directory.CreateDirectory(ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogLocationFolder);
            string file = app.Ui(() => (string)panel.GetType().GetMethod("ExportEntries").Invoke(panel, new object[] { false }));
            Assert.True(System.IO.File.Exists(file));
            Assert.NotEmpty(System.IO.File.ReadAllText(file));

            app.Answer = f => f.GetType().Name == "ConfirmActionDialog" && (f.DialogResult = DialogResult.No) == DialogResult.No;
            try
            {
                Assert.Contains("ConfirmActionDialog", app.Dialog(() => Item<ToolStripMenuItem>("clearLogMenuItem").PerformClick()));
                Assert.True(MainWindowFixture.Wait(() => entries() == 0));
            }
            finally
            {
                app.Answer = null;
            }
        }

        [Fact]
        public void HiddenModeHidesTheWindowAndTheTrayBringsItBack()
        {
            app.Call("SetLockedState");
            Assert.False(app.Ui(() => app.Form.Visible));
            app.Call("OnTrayIconDoubleClick", null, null);
            Assert.True(app.Ui(() => app.Form.Visible));
        }

        [Fact]
        public void LockedWindowUnlocksOnlyWithTheSettingsPassword()
        {
            var settings = ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings;
            settings.IsAppLockEnabled = true;
            settings.AppLockPassword = "s3cret";
            app.Ui(() => app.Form.GetType().GetMethod("Authenticate_Click").Invoke(app.Form, null));
            Assert.True(AuthenticationManager.LockPanel.IsAppLocked);

            string typed = "wrong";
            app.Answer = f =>
            {
                if (f.GetType().Name != "AuthenticationDialog") return false;
                var box = AllControls(f).OfType<TextBox>().First();
                box.Text = typed;
                ((IButtonControl)f.AcceptButton).PerformClick();
                if (f.Visible) f.Close();
                return true;
            };
            try
            {
                Assert.False((bool)app.Call("Authenticate"));
                Assert.True(AuthenticationManager.LockPanel.IsAppLocked);
                typed = "s3cret";
                Assert.True((bool)app.Call("Authenticate"));
                Assert.False(AuthenticationManager.LockPanel.IsAppLocked);
                Assert.Null(app.Get<Control>("lockPanel"));
            }
            finally
            {
                app.Answer = null;
            }
        }

        [Fact]
        public void HelpMenuShowsAboutAndUpdateAnswerAndTitleShowsTrial()
        {
            Assert.Contains(SecurityMonitorPro.StringResource.Strings.UNREGISTERED, app.Ui(() => app.Form.Text));
            Assert.Contains("About", app.Dialog(() => Item<ToolStripMenuItem>("demoMenuItem").PerformClick()));
            Assert.NotNull(app.Dialog(() => Item<ToolStripMenuItem>("videoMenuItem").PerformClick()));
            Assert.NotNull(app.Dialog(() => Item<ToolStripMenuItem>("fullscreenMenuItem").PerformClick()));
            Assert.False(Licensing.LicenseService.Instance2().IsRegistered());
        }

        [Fact]
        public void ThemeAndLanguageFromTheSettingsReachMenusAndPanel()
        {
            var settings = ApplicationHost.SettingsProvider.GetInstance().GetSettings();
            var before = settings.GeneralSettings.Language;
            try
            {
                settings.GeneralSettings.Theme = Themes.ControlsTheme.System;
                settings.GeneralSettings.Language = ApplicationSettings.ApplicationLanguage.German;
                app.Ui(() => ApplicationHost.SettingsProvider.GetInstance().PersistApplicationSettings(settings));
                Assert.Equal("de-DE", app.Get<System.Globalization.CultureInfo>("currentCulture").Name);
                Assert.Same(app.Get<object>("renderer"), ToolStripManager.Renderer);
            }
            finally
            {
                settings.GeneralSettings.Theme = Themes.ControlsTheme.Desktop;
                settings.GeneralSettings.Language = before;
                app.Ui(() => ApplicationHost.SettingsProvider.GetInstance().PersistApplicationSettings(settings));
            }

            Assert.Equal("en-US", app.Get<System.Globalization.CultureInfo>("currentCulture").Name);
        }

        [Fact]
        public void NotificationsShowAsBalloonAndAlertsInTheAlarmWindow()
        {
            AppNotificationManager.NotificationManager.Enabled = true;
            AppNotificationManager.NotificationManager.OnNotificationClosed(); // one left shown by other tests
            AppNotificationManager.NotificationManager.QueueNotification(new ShownNotification
            {
                Category = AppNotificationManager.NotificationCategory.Notification,
                Message = new AppEventLog.HyperlinkedLogEntry { Description = "Disk almost full", EntryType = AppEventLog.LogEntryType.Warning },
                DisplayInterval = TimeSpan.FromSeconds(2)
            });
            Assert.True(MainWindowFixture.Wait(() => app.Get<NotifyIcon>("trayIcon2")?.BalloonTipText == "Disk almost full"));
            Assert.True(app.Get<NotifyIcon>("trayIcon2").Visible);
            AppNotificationManager.NotificationManager.OnNotificationClosed();

            AppNotificationManager.NotificationManager.QueueNotification(new ShownNotification
            {
                Category = AppNotificationManager.NotificationCategory.Alert,
                Message = new AppEventLog.HyperlinkedLogEntry { Description = "Camera lost", EntryType = AppEventLog.LogEntryType.Error },
                DisplayInterval = TimeSpan.FromSeconds(2)
            });
            Assert.True(MainWindowFixture.Wait(() => app.Get<Form>("alarmForm")?.Visible == true));
            app.Ui(() => app.Get<Form>("alarmForm").Close());
        }

        [Fact]
        public void ClosingWhileACameraRecordsAsksFirstAndCancelKeepsTheWindow()
        {
            EnsureCameras(1);
            object camera = app.Call("GetActiveCamera") ?? app.Ui(() => ((System.Collections.IEnumerable)MainWindowFixture.MainType.Assembly.GetType("Application.CameraManager")
                .GetProperty("Cameras", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Cast<object>().First());
            Func<string> state = () => app.Ui(() => camera.GetType().GetProperty("RecordingStatus").GetValue(camera).ToString());
            string idle = state();
            app.Answer = f => f.Text == SecurityMonitorPro.StringResource.Strings.PurchaseReminderDialogTitle && ClickContinue(f);
            app.Call("ToggleRecording", camera);
            app.Answer = null;
            Assert.True(MainWindowFixture.Wait(() => state() != idle), idle + " " + string.Join(" | ", app.Dialogs()));

            string asked = app.Dialog(() => app.Form.Close());
            Assert.NotNull(asked);
            Assert.True(MainWindowFixture.Wait(() => app.Ui(() => app.Form.Visible)));
            Assert.False(app.Closed);
            app.Call("ToggleRecording", camera);
        }

        private sealed class ShownNotification : AppNotificationManager.Notification
        {
            public ShownNotification() : base(n => false)
            {
            }
        }

        private static bool ClickContinue(Form reminder)
        {
            AllControls(reminder).OfType<Button>().Last().PerformClick();
            return true;
        }

        private static IEnumerable<Control> AllControls(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(AllControls(x)));
    }
}
