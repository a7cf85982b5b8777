/*
 * Drives the running main window, reached through reflection, to check per-camera feature dialogs,
 * the log links that reopen settings, the upload profiles dialog and upload summaries. Tests add
 * cameras and upload profiles through helpers that record them, and start local HTTP and FTP
 * server processes, so that Dispose can stop and remove all of them afterwards. Dialog work goes
 * through Through, which installs the fixture's Answer hook: each form of the next expected type
 * gets its scripted step posted to its own message loop, and the test thread waits until every
 * step ran. The xUnit collection attribute keeps these tests from running in parallel with others
 * in the same collection, since they share one main window.
 */
namespace CameraMonitor.Tests
{
    using static LocalServers;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using AppEventLog;
    using Cameras;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using FileUploader;
    using FtpForms;
    using Monitoring2;
    using SecurityMonitorPro;
    using Xunit;

    /// <summary>
    /// Per-camera feature dialogs, the log links that open them, the upload profiles dialog and the
    /// upload entries of the main window, as the running program opens and writes them.
    /// </summary>
    [Collection("MainWindowJobs")]
    public sealed class CameraSettingsMainWindowJobsTests : IDisposable
    {
        /// <summary>
        /// Lets reflection reach private, public and static members alike. Manager, Copy, Field and
        /// the copy-form constructor all use it.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private static readonly Assembly Program = MainWindowFixture.MainType.Assembly;
        /// <summary>
        /// The true argument makes GetType throw rather than return null when the helper type is
        /// absent, so a missing type fails the whole class at once.
        /// </summary>
        private static readonly Type Dialogs = Program.GetType("Helpers.DialogHelper", true);
        private readonly MainWindowFixture app;
        /// <summary>
        /// Each test instance gets its own folder. It holds the served frame, the camera recording
        /// folders and the FTP roots.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "camset-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// These three lists record what Dispose must undo: server processes, camera display names
        /// and profile Guids.
        /// </summary>
        private readonly List<Process> servers = new List<Process>();
        private readonly List<string> cameras = new List<string>();
        private readonly List<string> profiles = new List<string>();
        /// <summary>
        /// Holds the first exception thrown by a dialog step. Steps run on the UI thread, and
        /// Through checks this field once its wait ends.
        /// </summary>
        private Exception stepError;

        public CameraSettingsMainWindowJobsTests(MainWindowFixture app)
        {
            this.app = app;
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The hook is cleared first, so a step left over from a failed test does not answer
            // dialogs that open during cleanup.
            app.Answer = null;
            // Camera returns null for a name that is no longer present. OfType drops those nulls
            // as well as any camera that is not a monitor.
            foreach (var camera in cameras.Select(Camera).OfType<CameraMonitorBase>())
            {
                // Monitoring is stopped before capture, and the camera is removed only after both,
                // all on the UI thread.
                app.Ui(() =>
                {
                    camera.StopMonitoring();
                    camera.StopCapture();
                    Manager("RemoveCamera", camera.Settings.Id, true);
                });
            }

            // Profiles are removed before the servers stop.
            profiles.ForEach(FtpProfileManager.Instance.RemoveProfile);
            servers.ForEach(Stop);
        }

        [Fact]
        public void FeatureDialogsOfTheCameraSettingsEditACopyAndSaveOnlyOnOk()
        {
            string name = AddCamera("Feat", null);
            var profile = AddProfile("Chosen", 21);
            ICamera camera = Camera(name);
            // The starting values are kept so the assertions can tell an edit saved by OK from one
            // dropped by Cancel.
            int fps = camera.Settings.RecordingSettings.FramesPerSecond, quality = camera.Settings.PhotoSettings.JpegQuality;

            // The steps must match the order in which the forms appear. The camera form comes
            // first, then the dialogs its three buttons open, in click order. A form whose type is
            // not the next in the queue gets no step.
            Through(
                () => Dialogs.GetMethod("EditCameraSettings").Invoke(null, new object[] { app.Form, camera.Settings.Id, Navigation.ActivationMode.Default }),
                (typeof(AddEditCameraForm), f =>
                {
                    Click(f, "Recording...");
                    Click(f, "Photos...");
                    Click(f, "FTP upload...");
                    Click(f, "Cancel");
                }),
                (typeof(RecordingSettingsForm), f =>
                {
                    // The edit goes to the dialog's Copy property, read through reflection. Accept
                    // is then called as the OK button would.
                    Copy<IRecordingSettings>(f).FramesPerSecond = fps + 1;
                    Assert.True(((PlainDialog)f).Accept());
                }),
                (typeof(TriggerAndActionsForm), f =>
                {
                    // The photo edit is followed by Cancel, so the stored JPEG quality must stay
                    // at its starting value.
                    Copy<IPhotoSettings>(f).JpegQuality = quality - 1;
                    Click(f, "Cancel");
                }),
                (typeof(FtpUploadSettingsForm), f =>
                {
                    var list = Field<ComboBox>(f, "profiles");
                    // The profile is picked by Guid because every profile name carries a random
                    // suffix and the list may hold profiles from other tests.
                    list.SelectedItem = list.Items.Cast<IUploadProfile>().Single(p => p.Guid == profile.Guid);
                    Copy<IFtpUploadSettings>(f).UploadAction = UploadAction.Photo;
                    Assert.True(((PlainDialog)f).Accept());
                }));

            // Each dialog's OK saved its part at once; the cancelled photo dialog and the cancelled camera dialog saved nothing more.
            camera = Camera(name);
            Assert.Equal(fps + 1, camera.Settings.RecordingSettings.FramesPerSecond);
            Assert.Equal(quality, camera.Settings.PhotoSettings.JpegQuality);
            Assert.Equal(profile.Guid, camera.Settings.FtpUploadSettings.FtpProfileId);
            Assert.Equal(UploadAction.Photo, camera.Settings.FtpUploadSettings.UploadAction);
        }

        [Fact]
        public void CaptureFailureLinkOpensTheCameraSettingsAtTheGeneralPage()
        {
            // The URL names a port that FreePort returned and no server is started on. Capture
            // therefore fails and logs an entry with a settings link.
            string name = AddCamera("Lost", s => ((IPCameraCaptureSettings)s.CaptureSettings).Url = $"http://127.0.0.1:{FreePort()}/none.png");
            var link = WaitForLink(name, "SettingsLinkTarget");
            string page = null;

            Through(Follow(link), (typeof(AddEditCameraForm), f =>
            {
                // The tab text is read before Cancel closes the form.
                page = Field<TabControl>(f, "tabs").SelectedTab.Text;
                Click(f, "Cancel");
            }));

            Assert.Equal("General", page);
        }

        [Fact]
        public void UploadOnMotionLogsItsSummaryAndFailuresWhoseLinksOpenTheirSettings()
        {
            int ftpPort = FreePort();
            string remote = Directory.CreateDirectory(Path.Combine(folder, "ftp")).FullName;
            // The FTP server gets the same tester/secret account that AddProfile writes into every
            // profile, and stores uploads under remote.
            servers.Add(Start("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {ftpPort} -w -d {remote} -u tester -P secret", ftpPort));
            var good = AddProfile("Up", ftpPort);
            // No server is started on this profile's port, so its uploads fail.
            var gone = AddProfile("Gone", FreePort());
            foreach (var guid in new[] { good.Guid, gone.Guid })
            {
                // The summary waits a quiet minute after the last upload; a short wait stands for it here.
                Assert.True(MainWindowFixture.Wait(() => app.Get<Dictionary<string, System.Timers.Timer>>("debounceTimers").ContainsKey(guid)));
                // The interval is set on the program's own timer object, found through its private
                // debounceTimers field. The wait above is needed because that entry exists only
                // once the program has registered the profile.
                app.Get<Dictionary<string, System.Timers.Timer>>("debounceTimers")[guid].Interval = 500;
            }

            // Alarms turns on photo taking and upload to the good profile.
            string uploader = AddCamera("Uploader", s => Alarms(s, good.Guid));
            string failing = AddCamera("Failing", s =>
            {
                Alarms(s, gone.Guid);
                // Email goes to an SMTP port with no server, and the program path does not exist.
                // Both actions therefore fail and log entries with links.
                s.MonitoringSettings.EnableEmailNotification = true;
                s.EmailSettings.From = "camera@example.com";
                s.EmailSettings.To = "owner@example.com";
                s.EmailSettings.SmtpServerSettings = new SmtpServerSettings { Host = "127.0.0.1", Port = FreePort() };
                s.MonitoringSettings.EnableLaunchProgram = true;
                s.LaunchProgramSettings.ProgramName = Path.Combine(folder, "missing-program");
            });
            foreach (var name in new[] { uploader, failing })
            {
                var camera = (CameraMonitorBase)Camera(name);
                // Capture is given a short wait to begin by itself. Only if it has not begun is it
                // started on the UI thread, and then a longer wait follows.
                if (!MainWindowFixture.Wait(() => camera.CaptureStatus == CaptureState.Capturing, 3))
                    app.Ui(camera.StartCapture);
                Assert.True(MainWindowFixture.Wait(() => camera.CaptureStatus == CaptureState.Capturing, 30), name + " does not capture: " + camera.CaptureStatus);
                // The trial's purchase reminder is gone past with its continue button.
                var answered = new List<Form>();
                // This hook answers only purchase reminder forms. A reminder is clicked once, the
                // first time it is seen; later calls for the same form return true without
                // clicking again.
                app.Answer = f =>
                {
                    if (f.Text != SecurityMonitorPro.StringResource.Strings.PurchaseReminderDialogTitle)
                        return false;
                    if (!answered.Contains(f))
                    {
                        answered.Add(f);
                        // The first button in the control tree is clicked. The click is posted to
                        // the form's own message loop so it runs after the hook returns.
                        f.BeginInvoke(new Action(() => Click(f, All(f).OfType<Button>().First().Text)));
                    }

                    return true;
                };
                // StartMonitoring is posted with BeginInvoke instead of app.Ui. This leaves the
                // test thread free to wait for the monitoring state while the hook answers any
                // reminder.
                app.Form.BeginInvoke(new Action(camera.StartMonitoring));
                Assert.True(MainWindowFixture.Wait(() => camera.MonitoringStatus == MonitoringState.Monitoring), name + " does not monitor");
                app.Answer = null;
            }

            System.Threading.Thread.Sleep(1500);
            // A red frame is written into the folder the cameras' URL reads from, a change from
            // the gray frame they started on, so motion can be seen.
            LocalServers.ServeFrame(folder, Color.Red);

            // The summary entry is recognised by the good profile's name, which is unique thanks
            // to its random suffix.
            Assert.True(MainWindowFixture.Wait(() => Entries().Any(e => e.Description.Contains(good.ProfileName)), 40), "no upload summary");
            // At least one JPEG must have landed anywhere under the FTP root.
            Assert.True(Directory.GetFiles(remote, "*.jpg", SearchOption.AllDirectories).Any());
            var ftpLink = WaitForLink(failing, "FtpUploadCommand");
            // The failure message is the resource text formatted with the failing camera's name.
            Assert.Contains(Entries(), e => e.Description == string.Format(SecurityMonitorPro.StringResource.Strings.FTPUploadFailedLogMsg, failing));
            var emailLink = WaitForLink(failing, "EmailAlertCommand");
            var programLink = WaitForLink(failing, "ProgramLocationLinkCommand");

            string selected = null;
            // The FTP link must open the profiles dialog with the failing profile already
            // selected.
            Through(Follow(ftpLink), (typeof(ManageFtpUploadProfilesForm), f =>
            {
                selected = ((IUploadProfile)Field<ListBox>(f, "list").SelectedItem).Guid;
                Click(f, "Cancel");
            }));
            Assert.Equal(gone.Guid, selected);
            Through(Follow(emailLink), (typeof(EmailSettingsForm), f => Click(f, "Cancel")));
            Through(Follow(programLink), (typeof(LaunchProgramSettingsForm), f => Click(f, "Cancel")));
        }

        [Fact]
        public void UploadSummaryIsLoggedWhenTheNextFileOfTheBatchFails()
        {
            int ftpPort = FreePort();
            servers.Add(Start("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {ftpPort} -w -d {Directory.CreateDirectory(Path.Combine(folder, "ftp")).FullName} -u tester -P secret", ftpPort));
            var profile = AddProfile("Batch", ftpPort);
            // The timer entry exists only after the program registers the profile, so the test
            // waits for it before shortening the interval.
            Assert.True(MainWindowFixture.Wait(() => app.Get<Dictionary<string, System.Timers.Timer>>("debounceTimers").ContainsKey(profile.Guid)));
            app.Get<Dictionary<string, System.Timers.Timer>>("debounceTimers")[profile.Guid].Interval = 1000;
            string photo = Path.Combine(folder, "photo.jpg");
            // A small text file gives the queue a real file to send.
            File.WriteAllText(photo, "jpeg");

            // The batch is one existing file followed by one missing file. The summary for the
            // first upload must still be logged when the second fails.
            UploadServiceLocator.GetUploadQueue().QueueFile(profile.Guid, new LogLinkEntry { SourceFilePath = photo });
            UploadServiceLocator.GetUploadQueue().QueueFile(profile.Guid, new LogLinkEntry { SourceFilePath = Path.Combine(folder, "missing.jpg") });
            UploadServiceLocator.GetUploadManager().StartUploads(profile.Guid);

            Assert.True(MainWindowFixture.Wait(() => Entries().Any(e => e.Description.Contains(profile.ProfileName)), 10), "no upload summary");
        }

        [Fact]
        public void ProfilesDialogAddsTestsEditsAndRemovesProfiles()
        {
            int ftpPort = FreePort();
            // This FTP server's root is the test folder itself.
            servers.Add(Start("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {ftpPort} -w -d {folder} -u tester -P secret", ftpPort));
            // Both names share one suffix and differ in the first letter, e.g. "A1b2c3d" and
            // "B1b2c3d".
            string first = "A" + Guid.NewGuid().ToString("N").Substring(0, 6), second = "B" + first.Substring(1);
            var outcomes = new List<bool?>();
            // This step is used for every FtpTestForm. A WinForms timer polls every 100 ms on the
            // UI thread until Succeeded is set, records the result and closes the form.
            Action<Form> test = f =>
            {
                var form = (FtpTestForm)f;
                var wait = new Timer { Interval = 100 };
                wait.Tick += (s, e) =>
                {
                    if (form.Succeeded != null)
                    {
                        wait.Dispose();
                        outcomes.Add(form.Succeeded);
                        form.Close();
                    }
                };
                wait.Start();
            };

            // Add selects the new profile, and its fields are set straight on the selected object
            // rather than through the dialog's controls.
            Through(() => Dialogs.GetMethod("ConfirmFtpSetup").Invoke(null, new object[] { app.Form }), (typeof(ManageFtpUploadProfilesForm), f =>
            {
                foreach (var profileName in new[] { first, second })
                {
                    Click(f, "Add");
                    var added = (FtpUploadProfile)Field<ListBox>(f, "list").SelectedItem;
                    added.ProfileName = profileName;
                    added.Host = "127.0.0.1";
                    added.Port = ftpPort;
                    added.UserName = "tester";
                    added.Password = "secret";
                }

                // Test runs against the selected profile, which is the second one added. Its
                // result comes through the FtpTestForm step.
                Click(f, "Test...");
                Click(f, "OK");
            }), (typeof(FtpTestForm), test));
            // The assertions below treat stored[0] as the first profile and stored[1] as the
            // second.
            var stored = FtpProfileManager.Instance.FtpUploadProfiles.Cast<IFtpUploadProfile>().Where(p => p.ProfileName == first || p.ProfileName == second).ToList();
            // The profiles are registered for cleanup before any assertion can fail.
            profiles.AddRange(stored.Select(p => p.Guid));
            Assert.Equal(2, stored.Count);

            // Opened at the second profile: a closed port fails its test; the first profile is removed.
            int closed = FreePort();
            // The port change and the Test click apply to the preselected profile. Only then is
            // the selection moved to the first profile for Remove.
            Through(() => Dialogs.GetMethod("EditFtpUploadProfile").Invoke(null, new object[] { app.Form, stored[1] }), (typeof(ManageFtpUploadProfilesForm), f =>
            {
                var list = Field<ListBox>(f, "list");
                ((FtpUploadProfile)list.SelectedItem).Port = closed;
                Click(f, "Test...");
                list.SelectedItem = list.Items.Cast<IUploadProfile>().Single(p => p.ProfileName == first);
                Click(f, "Remove");
                Click(f, "OK");
            }), (typeof(FtpTestForm), test));

            // The results come in test order: the first test, on the working port, succeeds; the
            // second, on the closed port, fails.
            Assert.Equal(new bool?[] { true, false }, outcomes);
            Assert.Null(FtpProfileManager.Instance.GetProfile(stored[0].Guid));
            // OK saved the changed port of the kept profile.
            Assert.Equal(closed, ((IFtpUploadProfile)FtpProfileManager.Instance.GetProfile(stored[1].Guid)).Port);
        }

        [Fact]
        public void TheUploadSettingsReachTheProfileListAndTheirChoiceShowsItsChanges()
        {
            // One profile already exists before the dialog opens.
            AddProfile("Old", 21);
            string added = "New" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // These settings belong to no camera.
            var settings = CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            List<string> choice = null;
            // The upload form's step clicks Profiles..., which opens the profiles form handled by
            // the second step. The list is read after that click returns, so the name added in the
            // profiles dialog must already be in it.
            Through(
                () => Dialogs.GetMethod("EditFtpUploadSettings").Invoke(null, new object[] { app.Form, settings }),
                (typeof(FtpUploadSettingsForm), f =>
                {
                    Click(f, "Profiles...");
                    choice = Field<ComboBox>(f, "profiles").Items.Cast<IUploadProfile>().Select(p => p.ProfileName).ToList();
                    Click(f, "Cancel");
                }),
                (typeof(ManageFtpUploadProfilesForm), f =>
                {
                    Click(f, "Add");
                    var profile = (FtpUploadProfile)Field<ListBox>(f, "list").SelectedItem;
                    (profile.ProfileName, profile.Host, profile.UserName, profile.Password) = (added, "127.0.0.1", "tester", "secret");
                    // The profile is recorded for cleanup before OK saves it.
                    profiles.Add(profile.Guid);
                    Click(f, "OK");
                }));

            Assert.Contains(added, choice);
        }

        [Fact]
        public void TheCopyDialogOpensWithTheFirstCamerasSettingsListed()
        {
            app.EnsureCameras(2);
            var settings = ((ICamera)app.AllCameras()[0]).Settings;
            Type copyForm = Program.GetType("CameraActionDialogs.CameraActionForm", true);
            bool filled = app.Ui(() =>
            {
                // The form is created through a constructor that may be non-public, given the
                // first camera's settings, checked and disposed without ever being shown.
                using (var form = (Form)Activator.CreateInstance(copyForm, Any, null, new object[] { settings }, null))
                    return Field<ListView>(form, "availableActionsListView").Items.Count > 0 && Field<Button>(form, "addAllButton").Enabled;
            });
            Assert.True(filled, "the copy dialog opened empty");
        }

        private static void Alarms(ICameraSettings settings, string profileGuid)
        {
            settings.MonitoringSettings.EnableTakePhoto = true;
            settings.MonitoringSettings.EnableUploadMediaFiles = true;
            settings.FtpUploadSettings.FtpProfileId = profileGuid;
            settings.FtpUploadSettings.UploadAction = UploadAction.Photo;
        }

        /// <summary>Adds an IP camera on a local picture, as the camera manager does for the add-camera dialog.</summary>
        private string AddCamera(string prefix, Action<ICameraSettings> setup)
        {
            // The HTTP server is started once per test instance, on the first camera, serving a
            // gray frame from the test folder.
            if (served == null)
            {
                int port = FreePort();
                LocalServers.ServeFrame(folder, Color.Gray);
                servers.Add(Start("/usr/bin/python3", $"-m http.server {port} --bind 127.0.0.1 --directory {folder}", port));
                served = $"http://127.0.0.1:{port}/frame.png";
            }

            // The random six-character suffix keeps names unique among cameras that share the one
            // main window.
            string name = prefix + Guid.NewGuid().ToString("N").Substring(0, 6);
            string database = app.Get<string>("databaseFilePath");
            app.Ui(() =>
            {
                // The static database path is set to the value held in the window's private field
                // before the camera manager adds the camera.
                Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = database;
                var settings = (CameraSettingsDecor)CameraSettingsFactoryEx.Instance.CreateCameraSettings();
                settings.DisplayName = name;
                settings.RecordingFolder = Path.Combine(folder, name);
                settings.CaptureSettings = new IPCameraCaptureSettings { Url = served, IPAddress = "127.0.0.1" };
                settings.MonitoringSettings.MonitoringType = MonitoringType.MotionDetection;
                settings.MonitoringSettings.EnableVideoRecording = settings.MonitoringSettings.EnableAudioAlarm = false;
                // Setup runs last, so it can override any value set above.
                setup?.Invoke(settings);
                Manager("AddNewCamera", settings);
            });
            Assert.True(MainWindowFixture.Wait(() => Camera(name) != null));
            // A name is recorded for cleanup only once the camera has appeared.
            cameras.Add(name);
            return name;
        }

        private string served;

        private FtpUploadProfile AddProfile(string prefix, int port)
        {
            // The credentials match the tester/secret account given to every FTP server started
            // here.
            var profile = new FtpUploadProfile { ProfileName = prefix + Guid.NewGuid().ToString("N").Substring(0, 6), Host = "127.0.0.1", Port = port, UserName = "tester", Password = "secret" };
            FtpProfileManager.Instance.AddProfile(profile);
            profiles.Add(profile.Guid);
            return profile;
        }

        private static void Manager(string method, params object[] args)
        {
            Type manager = Program.GetType("Application.CameraManager", true);
            // Both the type and the singleton are looked up on each call. Every caller here runs
            // it inside app.Ui.
            manager.GetMethod(method, Any).Invoke(manager.GetMethod("GetInstance", Any).Invoke(null, null), args);
        }

        /// <summary>
        /// Returns the first camera with that display name, or null if there is none.
        /// </summary>
        private ICamera Camera(string name) => app.AllCameras().Cast<ICamera>().FirstOrDefault(c => c.Settings.DisplayName == name);

        private List<LogEntry> Entries()
        {
            object log = app.Get<object>("eventLog");
            // The entries are copied into a list on the UI thread, so callers can enumerate them
            // after the call returns.
            return app.Ui(() => ((IEnumerable<LogEntry>)log.GetType().GetProperty("Entries").GetValue(log)).ToList());
        }

        /// <summary>Waits for an entry about the camera with a link of that command on its text, and returns the link.</summary>
        private LinkInfo WaitForLink(string cameraName, string command)
        {
            // The match takes the first entry whose text contains the camera name and that has a
            // link whose command type is named as given, such as "FtpUploadCommand".
            Func<HyperlinkedLogEntry> find = () => Entries().OfType<HyperlinkedLogEntry>()
                .FirstOrDefault(e => e.Description.Contains(cameraName) && e.Links.Any(l => l.Command.GetType().Name == command));
            Assert.True(MainWindowFixture.Wait(() => find() != null, 40), "no " + command + " link for " + cameraName);
            var entry = find();
            var link = entry.Links.First(l => l.Command.GetType().Name == command);
            // The link must lie inside the text. For a 40-character description, a link with Start
            // 30 and Length 10 passes, and one with Length 11 fails.
            Assert.True(link.Start >= 0 && link.Start + link.Length <= entry.Description.Length, "the link is not on the text: " + entry.Description);
            return link;
        }

        /// <summary>Runs a link's command as a click on it does.</summary>
        private static Action Follow(LinkInfo link) => () =>
        {
            // When CanExecute is false nothing runs, and the Through that follows fails for want
            // of its dialog.
            if (link.Command.CanExecute(link.CommandArgs))
                link.Command.Execute(link.CommandArgs);
        };

        /// <summary>
        /// Runs the action on the UI thread; each dialog it opens of the next step's type runs that step
        /// once shown, other dialogs are closed. Waits until every step ran and its dialog closed.
        /// </summary>
        private void Through(Action open, params (Type Type, Action<Form> Step)[] steps)
        {
            var queue = new Queue<(Type Type, Action<Form> Step)>(steps);
            var handled = new List<Form>();
            app.Answer = f =>
            {
                // A form already handled returns true again without running its step a second
                // time.
                if (handled.Contains(f))
                    return true;
                // Only the head of the queue is matched. A form that fits a later step still gets
                // false.
                if (queue.Count == 0 || !queue.Peek().Type.IsInstanceOfType(f))
                    return false;
                handled.Add(f);
                var step = queue.Dequeue().Step;
                // The step is posted to the form's own message loop, so it runs once the hook has
                // returned and the form is shown.
                f.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        step(f);
                    }
                    catch (Exception e)
                    {
                        // Only the first error is kept. Closing the form lets the wait below end
                        // instead of running out its time.
                        stepError = stepError ?? e;
                        f.Close();
                    }
                }));
                return true;
            };
            app.Form.BeginInvoke(open);
            // Done means the queue is empty and every handled form is disposed or hidden, checked
            // on the UI thread.
            bool done = MainWindowFixture.Wait(() => app.Ui(() => queue.Count == 0 && handled.All(f => f.IsDisposed || !f.Visible)), 60);
            app.Answer = null;
            // A step's exception is reported before the timeout message.
            Assert.Null(stepError);
            Assert.True(done, "dialogs left: " + string.Join(", ", queue.Select(s => s.Type.Name)));
        }

        private static void Click(Control root, string text)
        {
            var button = All(root).OfType<Button>().First(b => b.Text == text);
            // Calling the protected OnClick raises Click directly, without the check PerformClick
            // makes that the button can be selected.
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Walks the tree depth-first, each control before its children. First in Click throws if
        /// no button has exactly that text.
        /// </summary>
        private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        private static T Copy<T>(Form form) => (T)form.GetType().GetProperty("Copy", Any).GetValue(form);

        /// <summary>
        /// Type.GetField does not return private fields declared on a base type, so the field must
        /// be declared on the owner's runtime type.
        /// </summary>
        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Any).GetValue(owner);
    }
}
