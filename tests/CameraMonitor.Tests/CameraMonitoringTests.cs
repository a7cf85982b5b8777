/*
 * Tests the per-camera monitor and the camera manager together, with each monitor driven by the
 * base class's camera settings and capture helpers. Each test builds a monitor in the shared
 * `monitor` field and starts a manual or scheduled action, answering the purchase reminder where
 * the test needs it. The tests then wait for the state to change and check the event log, the
 * `ActionToStartNextTime` flags and the monitor's private timers. Instead of waiting out the
 * two-hour trial limits, they call the private timer handlers directly through reflection. The
 * `Field` and `Invoke` helpers at the end do that reflection against the monitor's runtime type.
 */
namespace CameraMonitor.Tests
{
    using static LocalServers;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using AppEventLog;
    using ApplicationHost;
    using Cameras;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using Monitoring2;
    using Resources2;
    using SecurityMonitorPro;
    using SecurityMonitorPro.StringResource;
    using Settings.DBPersisters;
    using Xunit;

    /// <summary>
    /// The per-camera monitor (CameraMonitoring.CameraMonitor2) and the camera manager as the program
    /// joins them, over an IP camera that is a local HTTP server serving a picture.
    /// </summary>
    public sealed class CameraMonitoringTests : HttpCameraMonitorTests
    {
        public CameraMonitoringTests()
            : base("monitoring-tests-")
        {
            // The database path is static, so it is set here. xUnit builds a new instance for
            // every test, so each test points the path at a database inside its own folder.
            ApplicationDatabaseManager.DatabaseFilePath = Path.Combine(folder, "app.db");
        }

        [Fact]
        public void ManagerMakesAMonitorOfEveryStoredCameraWithUniqueNamesAndTrialLabels()
        {
            // Every camera's recording folder is expected to be this media folder plus its display
            // name, as the check below confirms.
            SettingsProvider.GetInstance().GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath = Path.Combine(folder, "media");
            var persister = new CameraSettingsPersisterUsingSQLite(ApplicationDatabaseManager.GetDMLManager());
            // A random six-hex-digit suffix makes the name unique, so the final check can look for
            // it in the database without matching other cameras.
            string first = "Gate" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var gate = CreateSettings(first);
            // The twin differs only in case. For example, "Gate1a2b3c" and "GATE1A2B3C" clash, so
            // the twin is expected to be renamed to brand plus model, "AcmeGate1a2b3c".
            var twin = CreateSettings(first.ToUpperInvariant());
            ((IPCameraCaptureSettings)twin.CaptureSettings).BrandName = "Acme";
            ((IPCameraCaptureSettings)twin.CaptureSettings).ModelName = first;
            persister.InsertCameraSettings(gate);
            persister.InsertCameraSettings(twin);

            Type managerType = Program.GetType("Application.CameraManager", true);
            // The `true` argument lets Activator use the type's non-public constructor.
            var manager = (IDisposable)Activator.CreateInstance(managerType, true);
            // `Cameras` is a non-public static property, so it can hold cameras from other tests.
            // Filtering on this test's folder keeps only the two cameras inserted above.
            var cameras = ((IEnumerable<ICamera>)managerType.GetProperty("Cameras", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                .Where(camera => camera.Settings.RecordingFolder.StartsWith(folder, StringComparison.Ordinal)).ToList();

            Assert.Equal(2, cameras.Count);
            Assert.All(cameras, camera => Assert.Equal("CameraMonitor2", camera.GetType().Name));
            // The second camera's name clashes (ignoring case), so it is named after brand and model.
            Assert.Equal(new[] { first, "Acme" + first }, cameras.Select(camera => camera.Settings.DisplayName).OrderBy(name => name.Length));
            Assert.All(cameras, camera => Assert.Equal(Path.Combine(folder, "media", camera.Settings.DisplayName), camera.Settings.RecordingFolder));
            // An unregistered copy puts the trial label on every camera.
            Assert.All(cameras, camera => Assert.Single(camera.Settings.PreviewSettings.TextLabels, label => label.IsTrialMessage));

            // Removing a camera drops it from the list and the database and tells the listeners.
            var removed = new List<ICamera>();
            // The removal listener collects the cameras in the order their events arrive.
            managerType.GetMethod("AddCameraRemoved").Invoke(manager, new object[] { new EventHandler<CameraEventArgs>((sender, e) => removed.Add(e.Camera)) });
            foreach (var camera in cameras)
                managerType.GetMethod("RemoveCamera", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { ((CameraSettingsDecor)camera.Settings).Id, true });
            // Assert.Equal on two sequences compares them element by element, so the events must
            // arrive in removal order.
            Assert.Equal(cameras, removed);
            // The case-insensitive `EndsWith` matches both the original name and the renamed twin,
            // so neither row may remain.
            Assert.DoesNotContain(persister.GetAllCameraSettings(), stored => stored.DisplayName.EndsWith(first, StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void ManualMotionMonitoringIsLoggedRememberedAndLimitedToTwoHours()
        {
            var settings = CreateSettings("Door");
            monitor = StartCapturing(settings);

            WithPurchaseReminderAnswered(true, () => monitor.StartMonitoring());
            Assert.True(WaitFor(() => monitor.MonitoringStatus == MonitoringState.Monitoring), "monitoring did not start");
            // The text from `GetActions` is compared without its trailing periods.
            string actions = settings.MonitoringSettings.GetActions().TrimEnd('.');
            Assert.Contains(Logged(), entry => entry.Description == string.Format(Strings.MotionDectionMonitoringStartedManually + StringLookup.GetString(4236) + Strings.ActionWillBePerformed, "Door", actions));
            // The StartMonitoring flag on ActionToStartNextTime is how the start is remembered.
            Assert.True(settings.ActionToStartNextTime.HasFlag(CameraAction.StartMonitoring));
            // `scheduleTimer` is the timer the monitor arms as the trial limit on monitoring, here
            // two hours, or 7,200,000 ms.
            var limit = Field<System.Timers.Timer>("scheduleTimer");
            Assert.True(limit.Enabled);
            Assert.Equal(TimeSpan.FromHours(2).TotalMilliseconds, limit.Interval);

            monitor.StopMonitoring();
            Assert.True(WaitFor(() => monitor.MonitoringStatus == MonitoringState.Stopped));
            Assert.Contains(Logged(), entry => entry.Description == string.Format(StringLookup.GetString(2252), "Door", Strings.MotionDetectionMonitoringStopped));
            // A manual stop must clear the remembered flag and disarm the limit.
            Assert.False(settings.ActionToStartNextTime.HasFlag(CameraAction.StartMonitoring));
            Assert.False(limit.Enabled);
        }

        [Fact]
        public void ClosingThePurchaseReminderRefusesAManualStartInTheTrial()
        {
            monitor = StartCapturing(CreateSettings("Porch"));
            int before = Logged().Count;
            // Answering `false` closes the reminder without accepting it.
            WithPurchaseReminderAnswered(false, () => monitor.StartMonitoring());
            // The start is refused, not delayed, so there is no state to wait for. A fixed half
            // second gives a wrongly accepted start time to show up.
            Thread.Sleep(500);
            Assert.Equal(MonitoringState.Stopped, monitor.MonitoringStatus);
            // A refused start must not write any log entry.
            Assert.Equal(before, Logged().Count);
        }

        [Fact]
        public void TheTrialLimitStopsMonitoringWithAWarningNotAManualStop()
        {
            var settings = CreateSettings("Yard");
            monitor = StartCapturing(settings);
            WithPurchaseReminderAnswered(true, () => monitor.StartMonitoring());
            Assert.True(WaitFor(() => monitor.MonitoringStatus == MonitoringState.Monitoring));
            int before = Logged().Count;

            // This calls the limit handler at once, with a null sender and null arguments, instead
            // of waiting two hours.
            Invoke("OnTimerElapsed", null, null);
            Assert.True(WaitFor(() => monitor.MonitoringStatus == MonitoringState.Stopped), "the limit did not stop monitoring");
            // Only the entries written after the limit fired are examined.
            var written = Logged().Skip(before).ToList();
            Assert.Contains(written, entry => entry.EntryType == LogEntryType.Warning);
            // The manual-stop message must not appear, so the limit's stop is logged differently
            // from a user's stop.
            Assert.DoesNotContain(written, entry => entry.Description == string.Format(StringLookup.GetString(2252), "Yard", Strings.MotionDetectionMonitoringStopped));
            Assert.False(settings.ActionToStartNextTime.HasFlag(CameraAction.StartMonitoring));
        }

        [Fact]
        public void TheTrialLimitStopsAManualRecordingAndAManualStopEndsTheLimit()
        {
            monitor = StartCapturing(CreateSettings("Shed"));
            string file = null;
            // The saved file name is captured so that it can be matched inside the log message.
            monitor.RecordingStopped += (sender, e) => file = Path.GetFileName(e.RecordingFileFullName);
            WithPurchaseReminderAnswered(true, () => monitor.StartRecording());
            Assert.True(WaitFor(() => monitor.RecordingStatus == RecordingState.Recording), "recording did not start");
            // For recording, the two-hour trial limit is held in `diskCheckTimer`.
            var limit = Field<System.Timers.Timer>("diskCheckTimer");
            Assert.True(limit.Enabled);
            Assert.Equal(TimeSpan.FromHours(2).TotalMilliseconds, limit.Interval);

            Invoke("OnTrialLimitElapsed", null, null);
            // The wait covers both the status and the event, because the file name is needed for
            // the log check.
            Assert.True(WaitFor(() => monitor.RecordingStatus == RecordingState.None && file != null), "the limit did not stop recording");
            Assert.Contains(Logged(), entry => entry.Description == string.Format(StringLookup.GetString(0x117C), "Shed", Strings.VideoRecordingStoppedAndSavedAsMessage, file, Strings.TrialVersionlimitationMessage));
            // The manual-stop text must not be logged for a stop caused by the limit.
            Assert.DoesNotContain(Logged(), entry => entry.Description == string.Format(StringLookup.GetString(0x10D0), "Shed", Strings.VideoRecordingStoppedManually, Strings.AndSavedAs, file));

            WithPurchaseReminderAnswered(true, () => monitor.StartRecording());
            Assert.True(WaitFor(() => monitor.RecordingStatus == RecordingState.Recording));
            // Starting again re-arms the same timer.
            Assert.True(limit.Enabled);
            monitor.StopRecording();
            Assert.True(WaitFor(() => monitor.RecordingStatus == RecordingState.None));
            // A manual stop has to disarm the limit too, or it would fire against a recording that
            // has already ended.
            Assert.False(limit.Enabled, "the limit outlives the recording");
        }

        [Fact]
        public void BroadcastStopsByHandAndByTheTrialLimitAreLogged()
        {
            var settings = CreateSettings("Drive");
            // Broadcasting is bound to loopback on a port from `FreePort`, so the test does not
            // depend on a fixed port being open.
            settings.BroadcastingSettings.BroadcastingIpAddress = "127.0.0.1";
            settings.BroadcastingSettings.Port = FreePort();
            monitor = StartCapturing(settings);

            WithPurchaseReminderAnswered(true, () => monitor.StartBroadcasting(ReasonForStartingBroadcasting.Manual));
            Assert.True(WaitFor(() => monitor.BroadcastingStatus == BroadcastingState.Broadcasting), "broadcasting did not start");
            monitor.StopBroadcasting(ReasonForStoppingBroadcasting.Manual);
            Assert.True(WaitFor(() => monitor.BroadcastingStatus == BroadcastingState.Stopped));
            Assert.Contains(Logged(), entry => entry.Description == string.Format(Strings.FormatColonAnd, "Drive", Strings.VideoBroadcastingWasStoppedManually));

            WithPurchaseReminderAnswered(true, () => monitor.StartBroadcasting(ReasonForStartingBroadcasting.Manual));
            Assert.True(WaitFor(() => monitor.BroadcastingStatus == BroadcastingState.Broadcasting));
            // For broadcasting, the trial limit is held in `folderCheckTimer`.
            Assert.True(Field<System.Timers.Timer>("folderCheckTimer").Enabled, "no trial limit on broadcasting");
            Invoke("OnUnregisteredLimitTimerElapsed", null, null);
            Assert.True(WaitFor(() => monitor.BroadcastingStatus == BroadcastingState.Stopped));
            // The trial-limit stop joins the stopped message and the trial message with ". "
            // inside the same colon format.
            Assert.Contains(Logged(), entry => entry.Description == string.Format(Strings.FormatColonAnd, "Drive", $"{Strings.VideoBroadcastingWasStoppedMessage}. {Strings.TrialVersionlimitationMessage}"));
        }

        [Fact]
        public void TheEndOfAScheduledBroadcastExpiresTheScheduleAction()
        {
            var settings = CreateSettings("Gate");
            settings.BroadcastingSettings.BroadcastingIpAddress = "127.0.0.1";
            settings.BroadcastingSettings.Port = FreePort();
            monitor = StartCapturing(settings);
            var expired = new List<ScheduleActionStopType>();
            // `AddScheduleActionExpired` is private, so the listener is attached through
            // reflection.
            Invoke("AddScheduleActionExpired", new EventHandler<BroadcastingEventArgs>((sender, e) => expired.Add(e.GetStopType())));

            // With no further arguments, `params` passes an empty array, which matches the
            // parameterless method.
            Invoke("StartScheduledBroadcasting");
            Assert.True(WaitFor(() => monitor.BroadcastingStatus == BroadcastingState.Broadcasting), "scheduled broadcasting did not start");
            Invoke("StopScheduledBroadcasting", ScheduleActionStopType.Completed);
            Assert.True(WaitFor(() => monitor.BroadcastingStatus == BroadcastingState.Stopped));
            // Exactly one expiry must be raised, and it must carry the stop type passed in.
            Assert.Equal(ScheduleActionStopType.Completed, Assert.Single(expired));
            // A scheduled broadcast never sets the Broadcasting flag in ActionToStartNextTime,
            // unlike a manual monitoring start.
            Assert.False(settings.ActionToStartNextTime.HasFlag(CameraAction.Broadcasting));
        }

        [Fact]
        public void DisablingAnIdleCameraDoesNotStartItsCapture()
        {
            var settings = CreateSettings("Barn");
            // `Create` builds the monitor without starting capture, so the camera starts idle.
            monitor = Create(settings);
            // A clone with `Disabled` set is applied, so the monitor receives a new settings
            // object while `settings` stays enabled.
            var disabled = (CameraSettingsDecor)settings.Clone();
            disabled.Disabled = true;
            monitor.ApplySettings(disabled);
            // Nothing should happen here, so a fixed wait stands in for a state change.
            Thread.Sleep(1000);
            Assert.Equal(CaptureState.None, monitor.CaptureStatus);
        }

        [Fact]
        public void ARecordingRestartedForNewVideoParametersOnAnIpCameraIsLoggedWithoutAnAudioWarning()
        {
            monitor = Create(CreateSettings("Lane"));
            // The event is raised directly with the reason VideoParametersChanged, without a real
            // recording.
            Invoke("RaiseRecordingStartedEvent", new RecordingStartedEventArgs(RecordingStartReason.VideoParametersChanged));
            // Exactly one Information entry is expected, so an IP camera writes no audio warning
            // alongside it.
            Assert.Equal(LogEntryType.Information, Assert.Single(Logged()).EntryType);
        }

        /// <summary>
        /// This reads a non-public instance field by name. If no such field exists, GetField
        /// returns null and the GetValue call throws.
        /// </summary>
        private T Field<T>(string name) => (T)monitor.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monitor);

        /// <summary>
        /// This finds a public or non-public instance method by name and passes `arguments` as its
        /// parameter list. An overloaded name makes GetMethod throw an AmbiguousMatchException.
        /// </summary>
        private void Invoke(string method, params object[] arguments) =>
            monitor.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(monitor, arguments);
    }
}
