/*
 * Runs camera jobs as the main program handles them. Each test builds a camera monitor over the
 * local HTTP camera from the HttpCameraMonitorTests base. It sets off the job by changing the
 * served frame, by an interval or by a call, then checks files, local servers, events and the
 * program's log entries. Program types that are not public, such as the camera manager, the dialog
 * helper and the broadcast settings page, are reached by reflection through Program.GetType. The
 * camera list, the low-disk limits and the notification manager are changed for a test and put
 * back in finally blocks. Dialogs opened along the way are answered by Answering.
 */
namespace CameraMonitor.Tests
{
    using static LocalServers;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using AppEventLog;
    using ApplicationHost;
    using Cameras;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using Monitoring2;
    using SecurityMonitorPro.StringResource;
    using Xunit;

    /// <summary>
    /// The camera jobs of the main window as CameraMonitor2 runs them: preview, actions on motion,
    /// photos, broadcasting, alarm actions and low disk space, over a local HTTP server as IP camera.
    /// </summary>
    public sealed class CameraJobsTests : HttpCameraMonitorTests
    {
        public CameraJobsTests()
            : base("camera-jobs-")
        {
            // Earlier tests may have pointed the program's database at a folder they deleted; this one stays.
            Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = Path.Combine(Path.GetTempPath(), "camera-jobs.db");
        }

        [Fact]
        public void AnUnreachableCameraShowsCaptureFailedAndLogsItWithTheSettingsLink()
        {
            // FreePort gives a port on which no server is started, so every request to the camera
            // is refused and capture ends in Failed.
            var settings = CreateSettings("Lost");
            ((IPCameraCaptureSettings)settings.CaptureSettings).Url = $"http://127.0.0.1:{FreePort()}/frame.png";
            monitor = Create(settings);
            monitor.StartCapture();
            Assert.True(WaitFor(() => monitor.CaptureStatus == CaptureState.Failed), "capture did not fail");
            // Exactly one entry may carry the camera name joined to the settings-verification
            // message, and it must be a hyperlinked entry with at least one link.
            var entry = Assert.IsAssignableFrom<HyperlinkedLogEntry>(Assert.Single(Logged(), e => e.Description == string.Format(Strings.FormatColonAnd, "Lost", Strings.VerifyCameraSettingsLogMessage)));
            Assert.NotEmpty(entry.Links);
        }

        [Fact]
        public void MotionRecordsTakesPhotosAndLaunchesTheProgram()
        {
            var settings = CreateSettings("Hall");
            // touch creates the marker file passed as its parameter, so the file's existence
            // proves the program was launched.
            string marker = Path.Combine(folder, "launched");
            settings.MonitoringSettings.EnableVideoRecording = true;
            settings.MonitoringSettings.EnableTakePhoto = true;
            settings.MonitoringSettings.EnableLaunchProgram = true;
            settings.LaunchProgramSettings.ProgramName = "/usr/bin/touch";
            settings.LaunchProgramSettings.Parameters = marker;
            settings.RecordingSettings.RecordingDuration = 1;
            monitor = StartCapturing(settings);
            var completed = new List<string>();
            // Completed recordings are collected from the public event; the one-second duration
            // lets the first one complete soon.
            monitor.RecordingCompleted += (sender, e) => completed.Add(e.RecordingFileFullName);
            StartMonitoring();

            // Red replaces the earlier frame, which counts as motion.
            LocalServers.ServeFrame(served, Color.Red);
            Assert.True(WaitFor(() => completed.Count > 0 && File.Exists(marker)), "no recording or launch on motion");
            // The recording lands in the camera's own recording folder and is not empty.
            Assert.Equal(settings.RecordingFolder, Path.GetDirectoryName(completed[0]));
            Assert.True(new FileInfo(completed[0]).Length > 0);
            // Photos are found as .jpg files in that same folder.
            Assert.True(WaitFor(() => Directory.GetFiles(settings.RecordingFolder, "*.jpg").Any()), "no photo on motion");
            // Stopping ends the photo action; its entry links the first photo.
            monitor.StopMonitoring();
            Assert.True(WaitFor(() => LinkedFiles().Any(file => file.EndsWith(".jpg", StringComparison.Ordinal))), "photo not logged with its link");
        }

        [Fact]
        public void AProgramThatCannotStartIsLoggedWithItsFixLink()
        {
            var settings = CreateSettings("Attic");
            // Interval monitoring fires the launch action without motion; the program path names a
            // file that does not exist in the test folder.
            settings.MonitoringSettings.MonitoringType = MonitoringType.RegularInterval;
            settings.MonitoringSettings.Interval = 1;
            settings.MonitoringSettings.EnableLaunchProgram = true;
            settings.LaunchProgramSettings.ProgramName = Path.Combine(folder, "missing-program");
            monitor = StartCapturing(settings);
            StartMonitoring();
            string expected = string.Format(Strings.UnableToLaunchSelectedProgram, "Attic", settings.LaunchProgramSettings.ProgramName);
            // The entry's text is the program's own message formatted with the camera name and the
            // path, and the entry must have a link.
            Assert.True(WaitFor(() => Logged().OfType<HyperlinkedLogEntry>().Any(e => e.Description == expected && e.Links.Any())), "launch failure not logged");
        }

        [Fact]
        public void EmailOnMotionReachesTheSmtpServerWithItsPictureAndAFailureIsLoggedWithItsLink()
        {
            int smtpPort = FreePort();
            // aiosmtpd runs an SMTP server on a free local port; what it receives is read from its
            // standard output line by line.
            var sink = StartServer("/usr/bin/python3", $"-m aiosmtpd -n -l 127.0.0.1:{smtpPort}", smtpPort);
            var settings = CreateSettings("Gate");
            settings.MonitoringSettings.EnableEmailNotification = true;
            settings.EmailSettings.SmtpServerSettings = new SmtpServerSettings { Host = "127.0.0.1", Port = smtpPort };
            settings.EmailSettings.From = "camera@example.org";
            settings.EmailSettings.To = "owner@example.org, second@example.org";
            settings.EmailSettings.Subject = "Motion";
            settings.EmailSettings.AttachMedia = true;
            var received = new List<string>();
            // Output lines arrive on another thread, hence the lock; Data is null at the end of
            // the stream, hence the null checks below.
            sink.OutputDataReceived += (sender, e) => { lock (received) received.Add(e.Data); };
            sink.BeginOutputReadLine();
            monitor = StartCapturing(settings);
            StartMonitoring();
            LocalServers.ServeFrame(served, Color.Red);
            // The second address from the comma-separated To list and the subject must both show
            // up in the printed mail.
            Assert.True(WaitFor(() => { lock (received) return received.Any(line => line != null && line.Contains("second@example.org")) && received.Any(line => line != null && line.StartsWith("Subject: Motion", StringComparison.Ordinal)); }), "no mail reached both recipients");
            // The first motion's mail already carries a picture.
            Assert.True(WaitFor(() => { lock (received) return received.Any(line => line != null && line.Contains("image/jpeg")); }), "the mail has no picture");
            // The first monitor is disposed before the second camera starts.
            monitor.Dispose();

            var failing = CreateSettings("Side");
            failing.MonitoringSettings.EnableEmailNotification = true;
            // The assignment shares the email settings object, so the new port also changes the
            // disposed camera's settings; nothing listens there, so sending fails.
            failing.EmailSettings = settings.EmailSettings;
            failing.EmailSettings.SmtpServerSettings.Port = FreePort();
            monitor = StartCapturing(failing);
            StartMonitoring();
            LocalServers.ServeFrame(served, Color.White);
            // Any error entry with links counts; when none appears, every logged description goes
            // into the failure message.
            Assert.True(WaitFor(() => Logged().OfType<HyperlinkedLogEntry>().Any(e => e.EntryType == LogEntryType.Error && e.Links.Any())), "the failed e-mail was not logged: " + string.Join(" | ", Logged().Select(e => e.Description)));
        }

        [Fact]
        public void APhotoByHandIsAJpegInTheMediaFolder()
        {
            var settings = CreateSettings("Desk");
            monitor = StartCapturing(settings);
            string photo = null;
            monitor.PhotoTaken += (sender, e) => photo = e.FileFullName;
            // The photo by hand runs inside WithPurchaseReminderAnswered(true, …), as do the other
            // jobs these tests start by hand.
            WithPurchaseReminderAnswered(true, () => monitor.TakePhoto());
            Assert.True(WaitFor(() => photo != null), "no photo");
            // The photo is written in the camera's recording folder, decodes as a JPEG and is
            // linked from a log entry.
            Assert.Equal(settings.RecordingFolder, Path.GetDirectoryName(photo));
            using (var image = Image.FromFile(photo))
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
            Assert.Contains(photo, LinkedFiles());
        }

        [Fact]
        public void BroadcastingServesTheFrameAndLogsTheUrl()
        {
            var settings = CreateSettings("Porch");
            settings.BroadcastingSettings.BroadcastingIpAddress = "127.0.0.1";
            settings.BroadcastingSettings.Port = FreePort();
            monitor = StartCapturing(settings);
            WithPurchaseReminderAnswered(true, () => monitor.StartBroadcasting(ReasonForStartingBroadcasting.Manual));
            Assert.True(WaitFor(() => monitor.BroadcastingStatus == BroadcastingState.Broadcasting), "broadcasting did not start");
            using (var viewer = WebRequest.Create($"http://127.0.0.1:{settings.BroadcastingSettings.Port}/").GetResponse())
            using (var image = FirstFrame(viewer))
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
            // The link argument's type is not referenced here, so its Url property is read by
            // reflection and compared with the broadcast address.
            Assert.Contains(Logged().OfType<HyperlinkedLogEntry>().SelectMany(e => e.Links), link => link.CommandArgs?.GetType().GetProperty("Url")?.GetValue(link.CommandArgs) as string == $"http://127.0.0.1:{settings.BroadcastingSettings.Port}/");
        }

        [Fact]
        public void LowDiskSpaceWarnsWithLinksAndDeletesOldRecordings()
        {
            var settings = CreateSettings("Cellar");
            // These are the program-wide media file settings from SettingsProvider, switched to
            // deletion by age with a limit of 2 days.
            var media = SettingsProvider.GetInstance().GetSettings().GeneralSettings.MediaFileSettings;
            media.RecordingFolderPath = Path.Combine(folder, "media");
            media.DeletionMode = ApplicationSettings.MediaFileDeletionMode.FileAge;
            media.MaxFileAgeInDaysThreshold = 2;
            Directory.CreateDirectory(settings.RecordingFolder);
            string old = Path.Combine(settings.RecordingFolder, "old.mjpeg"), recent = Path.Combine(settings.RecordingFolder, "recent.mjpeg");
            File.WriteAllText(old, "x");
            File.WriteAllText(recent, "x");
            // old.mjpeg is dated 10 days back, past the 2-day limit; recent.mjpeg keeps the
            // current time and must survive.
            File.SetLastWriteTimeUtc(old, DateTime.UtcNow.AddDays(-10));
            ulong limit = ValidationInformation.LowDiscSpaceNotificationUpperLimit;
            // With the upper limit at ulong.MaxValue, any free space counts as low; the old limit
            // is put back in finally.
            ValidationInformation.LowDiscSpaceNotificationUpperLimit = ulong.MaxValue;
            try
            {
                monitor = Create(settings);
                // The low-space event is raised directly, by reflection on its non-public Raise
                // method; the warning it logs must have more than one link.
                monitor.GetType().GetMethod("RaiseEncounteredLowDiscSpaceEvent", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(monitor, new object[] { new EncounteredLowDiscSpaceEventArgs(settings.RecordingFolder) });
            }
            finally
            {
                ValidationInformation.LowDiscSpaceNotificationUpperLimit = limit;
            }

            Assert.True(WaitFor(() => !File.Exists(old)), "the old recording was kept");
            Assert.True(File.Exists(recent));
            Assert.Contains(Logged().OfType<HyperlinkedLogEntry>(), e => e.Links.Count() > 1);
        }

        [Fact]
        public void LowDiskSpaceOnTheRecordingFoldersOwnFileSystemWarnsWhileMonitoring()
        {
            // The camera's recordings go to a folder on /dev/shm, a memory file system, while the
            // test folder lies on the temporary folder's file system.
            string shm = Path.Combine("/dev/shm", Path.GetFileName(folder));
            var settings = CreateSettings("Vault");
            settings.RecordingFolder = Directory.CreateDirectory(Path.Combine(shm, "Vault")).FullName;
            // Deletion is off, so only the warning is at stake.
            SettingsProvider.GetInstance().GetSettings().GeneralSettings.MediaFileSettings.DeletionMode = ApplicationSettings.MediaFileDeletionMode.None;
            ulong own = Available("/dev/shm"), other = Available(folder), limit = ValidationInformation.LowDiscSpaceNotificationUpperLimit;
            // The limit lies midway between the two free amounts, halved before adding so the
            // ulong sum cannot overflow. With 4 GB free on /dev/shm and 10 GB by the test folder,
            // the limit is 7 GB and only the recording folder's file system is under it. A warning
            // is therefore expected exactly when own < other.
            ValidationInformation.LowDiscSpaceNotificationUpperLimit = (own / 2) + (other / 2);
            ValidationInformation.EnableLowDiscSpaceNotificationToBeTriggered = true;
            try
            {
                monitor = StartCapturing(settings);
                StartMonitoring();
                LocalServers.ServeFrame(served, Color.Red);
                Assert.Equal(own < other, WaitFor(() => Logged().Any(e => e.EntryType == LogEntryType.Warning && e.Description.Contains(Strings.DiskCleanUP))));
            }
            finally
            {
                ValidationInformation.LowDiscSpaceNotificationUpperLimit = limit;
                ValidationInformation.EnableLowDiscSpaceNotificationToBeTriggered = false;
                // The /dev/shm folder is removed here, since Dispose only cleans the test folder.
                Directory.Delete(shm, true);
            }
        }

        [Fact]
        public void TheAudioAlarmOnMotionShowsTheAlarmWindowAndTurningItOffStopsIt()
        {
            var settings = CreateSettings("Yard");
            settings.MonitoringSettings.EnableAudioAlarm = true;
            settings.AudioAlarmSettings.AudioFilePath = Path.Combine(folder, "alarm.wav");
            // WriteMinuteOfSound writes the sound file that the monitor plays as its alarm on
            // motion.
            LocalServers.WriteMinuteOfSound(settings.AudioAlarmSettings.AudioFilePath);

            AppNotificationManager.Notification shown = null;
            // The handler keeps the last notification the manager is asked to show.
            EventHandler<AppNotificationManager.ShowNotificationRequestedEventArgs> onShow = (sender, e) => shown = e.Notification;
            AppNotificationManager.NotificationManager.ShowNotificationRequested += onShow;
            AppNotificationManager.NotificationManager.Enabled = true;
            // The camera manager's static camera list is read by reflection; it holds this monitor
            // during the test and loses it in finally.
            var cameras = (IList<ICamera>)Program.GetType("Application.CameraManager", true).GetField("_cameras", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            try
            {
                monitor = StartCapturing(settings);
                cameras.Add(monitor);
                StartMonitoring();
                LocalServers.ServeFrame(served, Color.Red);
                // Notifications of earlier tests that wait in the queue are closed as the user would.
                Assert.True(WaitFor(() => shown is AppNotificationManager.Notifications.AudioAlarmStartedNotification || CloseShownNotification()), "no alarm window on motion");
                Assert.True(monitor.IsAudioAlarmRunning);
                Assert.Equal(AppNotificationManager.NotificationCategory.Alert, shown.Category);
                // The alarm window has a single link; executing its command must turn the alarm
                // off and resolve the notification.
                var turnOff = Assert.Single(shown.Message.Links);
                turnOff.Command.Execute(turnOff.CommandArgs);
                Assert.False(monitor.IsAudioAlarmRunning);
                Assert.True(shown.IsResolved());
            }
            finally
            {
                cameras.Remove(monitor);
                AppNotificationManager.NotificationManager.ShowNotificationRequested -= onShow;
                AppNotificationManager.NotificationManager.Enabled = false;
            }
        }

        [Fact]
        public void AnAudioAlarmFileThatCannotBePlayedIsLogged()
        {
            var settings = CreateSettings("Porch");
            settings.MonitoringSettings.EnableAudioAlarm = true;
            // A text file given as the alarm sound cannot be played; the error entry must contain
            // string 2352 of the program's string lookup.
            settings.AudioAlarmSettings.AudioFilePath = Path.Combine(folder, "alarm.txt");
            File.WriteAllText(settings.AudioAlarmSettings.AudioFilePath, "no sound");
            monitor = StartCapturing(settings);
            StartMonitoring();
            LocalServers.ServeFrame(served, Color.Red);
            Assert.True(WaitFor(() => Logged().Any(e => e.EntryType == LogEntryType.Error && e.Description.Contains(Resources2.StringLookup.GetString(2352)))), "the alarm that did not sound was not logged");
        }

        [Fact]
        public void FtpUploadOnMotionReachesTheServerAndIsCountedForTheSummary()
        {
            int ftpPort = FreePort();
            string remote = Directory.CreateDirectory(Path.Combine(folder, "ftp")).FullName;
            // pyftpdlib serves the remote folder on a free port with write permission (-w) for
            // user tester with password secret.
            StartServer("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {ftpPort} -w -d {remote} -u tester -P secret", ftpPort);
            var profile = new FileUploader.FtpUploadProfile { ProfileName = "Local", Host = "127.0.0.1", Port = ftpPort, UserName = "tester", Password = "secret" };
            // The profile is registered with the program's FTP profile manager; the camera refers
            // to it by its Guid and uploads photos.
            SecurityMonitorPro.FtpProfileManager.Instance.AddProfile(profile);
            var settings = CreateSettings("Shed");
            settings.MonitoringSettings.EnableTakePhoto = true;
            settings.MonitoringSettings.EnableUploadMediaFiles = true;
            settings.FtpUploadSettings.FtpProfileId = profile.Guid;
            settings.FtpUploadSettings.UploadAction = UploadAction.Photo;
            monitor = StartCapturing(settings);
            StartMonitoring();
            LocalServers.ServeFrame(served, Color.Red);
            // Files are searched in every subfolder of the FTP root, whatever remote path the
            // uploader chooses.
            Assert.True(WaitFor(() => Directory.GetFiles(remote, "*.jpg", SearchOption.AllDirectories).Any()), "nothing reached the FTP server");
            // The upload service must also count the file under the profile's Guid.
            Assert.True(WaitFor(() => SecurityMonitorPro.UploadServiceLocator.GetInstance().GetCurrentUploadedFilesCount(profile.Guid) > 0), "the upload was not counted");
            monitor.Dispose();

            // A server that is not there: the uploader reports the failed file of this camera, which the main window logs.
            var failing = new FileUploader.FtpUploadProfile { ProfileName = "Gone", Host = "127.0.0.1", Port = FreePort(), UserName = "tester", Password = "secret" };
            SecurityMonitorPro.FtpProfileManager.Instance.AddProfile(failing);
            var failed = new List<FileUploader.LogLinkEntry>();
            // The handler collects, under a lock, each file whose status changed to
            // FailedToUpload; the file specification is cast through object to a LogLinkEntry to
            // read its camera id.
            SecurityMonitorPro.UploadServiceLocator.GetInstance().AddFileUploaderStatusChangedEventHandler(failing.Guid, (sender, e) =>
            {
                if (e.NewStatus == FileUploader.FileUploaderStatus.FailedToUpload)
                    lock (failed) failed.Add((FileUploader.LogLinkEntry)(object)e.FileSpecifications);
            });
            settings = CreateSettings("Barn");
            settings.MonitoringSettings.EnableTakePhoto = true;
            settings.MonitoringSettings.EnableUploadMediaFiles = true;
            settings.FtpUploadSettings.FtpProfileId = failing.Guid;
            settings.FtpUploadSettings.UploadAction = UploadAction.Photo;
            monitor = StartCapturing(settings);
            StartMonitoring();
            LocalServers.ServeFrame(served, Color.White);
            // Only a failed file of the second camera, Barn, counts; settings already refers to
            // Barn's settings when the lambda runs.
            Assert.True(WaitFor(() => { lock (failed) return failed.Any(file => file.GetCameraId() == settings.Id); }), "the failed upload was not reported");
        }

        [Fact]
        public void TheTrialCapRefusesACameraAndACameraIsEditedThenRemovedAfterItsConfirmation()
        {
            // The camera is added through the manager, so it is in the static list and in the test
            // database.
            var (manager, instance, added) = AddManagedCamera("Loft");
            var dialogs = Program.GetType("Helpers.DialogHelper", true);
            var cameras = (IList<ICamera>)manager.GetField("_cameras", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            int id = ((CameraSettingsDecor)added.Settings).Id, count = cameras.Count;
            try
            {
                // The list is padded with the same camera up to 16; adding one more through the
                // license check shows only the purchase reminder and leaves 16.
                while (cameras.Count < 16)
                    cameras.Add(added);
                Assert.Equal(new[] { Strings.PurchaseReminderDialogTitle }, Answering(() => dialogs.GetMethod("AddCameraWithLicenseCheck").Invoke(null, new object[] { null })));
                Assert.Equal(16, cameras.Count);
            }
            finally
            {
                // Whatever the outcome, the list is trimmed back to its earlier count.
                while (cameras.Count > count)
                    cameras.RemoveAt(count);
            }

            // UpdateCamera, given an edited clone, changes the camera's own settings.
            var edited = (ICameraSettings)added.Settings.Clone();
            edited.DisplayName = "Attic room";
            manager.GetMethod("UpdateCamera", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(instance, new object[] { edited });
            Assert.Equal("Attic room", added.Settings.DisplayName);
            // Removal asks for one confirmation, which Answering answers with Yes, and the camera
            // then leaves the list.
            Assert.Single(Answering(() => dialogs.GetMethod("RemoveCameraWithConfirmation").Invoke(null, new object[] { null, id, "Attic room" })));
            Assert.DoesNotContain(added, cameras);
        }

        [Fact]
        public void TheBroadcastSettingsPageRefusesAPortInUse()
        {
            // Port 0 lets the OS pick a free port, which the listener then holds; the page must
            // reject that port.
            var holder = new TcpListener(IPAddress.Any, 0);
            holder.Start();
            try
            {
                var pageType = Program.GetType("CameraSettingsUi.BroadcastSettingsPage", true);
                using (var page = (Control)Activator.CreateInstance(pageType, CreateSettings("Roof")))
                {
                    ((Control)pageType.GetField("_portTextBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).Text = ((IPEndPoint)holder.LocalEndpoint).Port.ToString();
                    Assert.False((bool)pageType.GetMethod("ValidatePage").Invoke(page, null));
                }
            }
            finally
            {
                holder.Stop();
            }
        }

        [Fact]
        public void AfterTheBroadcastPageMovesATakenPortTheDialogsEditsStayInTheDialog()
        {
            var (manager, instance, camera) = AddManagedCamera("Tower");
            // The listener takes the camera's broadcast port before the page is built on a clone
            // of the camera's settings.
            var holder = new TcpListener(IPAddress.Any, camera.Settings.BroadcastingSettings.Port);
            holder.Start();
            try
            {
                var working = (ICameraSettings)camera.Settings.Clone();
                using ((Control)Activator.CreateInstance(Program.GetType("CameraSettingsUi.BroadcastSettingsPage", true), working))
                {
                    // The page has moved the port off the taken one, and the move shows in the
                    // camera's settings as well as in the clone. A later edit of the clone's name
                    // does not reach the camera.
                    Assert.Equal(working.BroadcastingSettings.Port, camera.Settings.BroadcastingSettings.Port);
                    Assert.NotEqual(((IPEndPoint)holder.LocalEndpoint).Port, camera.Settings.BroadcastingSettings.Port);
                    working.DisplayName = "Cancelled";
                    Assert.Equal("Tower", camera.Settings.DisplayName);
                }
            }
            finally
            {
                holder.Stop();
                // The camera is removed through the manager in finally, even when an assertion
                // failed.
                manager.GetMethod("RemoveCamera", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(instance, new object[] { ((CameraSettingsDecor)camera.Settings).Id, true });
            }
        }

        [Fact]
        public void StartRecordingWhileMonitoringAsksYesOrNoAndYesStartsTheRecording()
        {
            monitor = StartCapturing(CreateSettings("Stairs"));
            StartMonitoring();
            // Starting a recording while monitoring shows a yes-or-no dialog; Answering clicks
            // Yes.
            Answering(() => monitor.StartRecording());
            Assert.True(WaitFor(() => monitor.RecordingStatus == RecordingState.Recording), "recording did not start");
        }

        [Fact]
        public void AScheduleRunWhoseCamerasAreRemovedEndsReportingTheRemoval()
        {
            // The schedule service is disposed at the start and again in finally, around this
            // test's handler and schedule.
            ScheduleServices.ScheduleService.GetInstance().Dispose();
            var log = new List<string>();
            // Each elapsed run adds its log description under the lock.
            ScheduleServices.ScheduleService.GetInstance().AddCameraScheduleElapsed((sender, e) => { lock (log) log.Add(e.LogEntry.Description); });
            var (manager, instance, disabled) = AddManagedCamera("Kennel");
            var (_, _, removed) = AddManagedCamera("Coop");
            ((CameraSettingsDecor)disabled.Settings).Disabled = true;
            int disabledId = ((CameraSettingsDecor)disabled.Settings).Id, removedId = ((CameraSettingsDecor)removed.Settings).Id;
            // A broadcast schedule for both cameras with one trigger that starts now and lasts 2
            // s.
            var schedule = new Scheduler.Schedule { Name = "Coop", CameraIds = { disabledId, removedId }, CameraActions = ScheduleEx.CameraActions.Broadcast, Triggers = { new ScheduleEx.ScheduleTrigger { StartDateTime = DateTime.Now, Duration = TimeSpan.FromSeconds(2) } } };
            ScheduleServices.ScheduleService.GetInstance().AddSchedule(schedule);
            MethodInfo remove = manager.GetMethod("RemoveCamera", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                // The run is started by hand instead of waiting for its trigger.
                ScheduleServices.ScheduleService.GetInstance().GetSchedules().Single(entry => entry.GetSchedule() == schedule).RunScheduledActions();
                remove.Invoke(instance, new object[] { removedId, true });
                Assert.True(WaitFor(() => { lock (log) return log.Contains("Coop: CamerasRemoved"); }), "the removal was not reported: " + string.Join(" | ", log));
                Assert.Equal(ScheduleEx.CameraScheduleLastRunStatus.Interrupted, schedule.LastRunStatus);
            }
            finally
            {
                // The disabled camera is removed in finally as well, so neither camera outlives
                // the test.
                remove.Invoke(instance, new object[] { disabledId, true });
                ScheduleServices.ScheduleService.GetInstance().Dispose();
            }
        }

        /// <summary>Adds a camera as the camera manager does, stored through the test database; returns the manager's type, the manager and the camera.</summary>
        private (Type, object, ICamera) AddManagedCamera(string name)
        {
            // _cameraPersister is replaced by an SQLite persister before AddNewCamera stores the
            // camera, so storage goes through the database the constructor chose; the new camera
            // is the last in the static list.
            var manager = Program.GetType("Application.CameraManager", true);
            object instance = manager.GetMethod("GetInstance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            manager.GetField("_cameraPersister", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(instance, Settings.DBPersisters.DbPersisterFactory.Instance.CreateCameraSettingsPersisterUsingSQLite());
            manager.GetMethod("AddNewCamera", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(instance, new object[] { CreateSettings(name) });
            return (manager, instance, ((IList<ICamera>)manager.GetField("_cameras", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Last());
        }

        /// <summary>
        /// Monitoring is started like a job by hand, then 1.5 s pass with the picture unchanged
        /// before a test changes it.
        /// </summary>
        private void StartMonitoring()
        {
            WithPurchaseReminderAnswered(true, () => monitor.StartMonitoring());
            Assert.True(WaitFor(() => monitor.MonitoringStatus == MonitoringState.Monitoring), "monitoring did not start");
            Thread.Sleep(1500);
        }

        /// <summary>The bytes free on the file system holding the path, as df reports them.</summary>
        private static ulong Available(string path)
        {
            // df -B1 --output=avail prints a header line and then the free bytes, so the second
            // line is parsed.
            using (var df = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("df", "-B1 --output=avail " + path) { UseShellExecute = false, RedirectStandardOutput = true }))
                return ulong.Parse(df.StandardOutput.ReadToEnd().Split('\n')[1].Trim());
        }

        /// <summary>
        /// File names of every RecordingFile that a hyperlinked log entry links to.
        /// </summary>
        private List<string> LinkedFiles() =>
            Logged().OfType<HyperlinkedLogEntry>().SelectMany(e => e.Links).Select(link => (link.CommandArgs as Recordings.RecordingFile)?.FileName).Where(file => file != null).ToList();

        /// <summary>Runs the action, answering each dialog it shows with OK, Yes or Continue; returns their titles.</summary>
        private static List<string> Answering(Action action)
        {
            // A WinForms timer ticks on the UI thread, also inside the message loop of a modal
            // dialog that the action opens. It answers each new modal form once: it clicks Yes, OK
            // or Continue, or else closes the form.
            var answered = new List<Form>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(form => form.Modal && !answered.Contains(form)).ToList())
                    {
                        answered.Add(form);
                        var button = Descendants(form).OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes || b.DialogResult == DialogResult.OK || b.Text == Strings.ContinueWithMnemonic);
                        if (button != null)
                            button.PerformClick();
                        else
                            form.Close();
                    }
                };
                timer.Start();
                // The action returns once its dialogs are answered, and the timer is disposed
                // after it.
                action();
            }

            // The titles of the answered forms, in the order they were found.
            return answered.Select(form => form.Text).ToList();
        }

        /// <summary>
        /// Closes the shown notification so that the next one waiting can be shown, and returns
        /// false so that WaitFor keeps polling.
        /// </summary>
        private static bool CloseShownNotification()
        {
            AppNotificationManager.NotificationManager.OnNotificationClosed();
            return false;
        }

        /// <summary>
        /// Each child is followed by its own descendants, depth first.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
    }
}
