/*
 * Handles a camera's recording lifecycle: a timer that ends monitoring when it fires, and the
 * failed, stopped and completed recording events. Each event handler first applies the current
 * culture, then acts on the queued start type in queuedStartAction. That value picks how a stop or
 * completion is logged and whether a scheduled action is reported as finished. Failures during
 * active monitoring queue a stop reason and stop monitoring on a separate thread. Failures after
 * monitoring has already stopped notify the user right away. Each handler calls its base
 * implementation, so base subscribers still get the event.
 */
using System.IO;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using SecurityMonitorPro;
using StringResource = SecurityMonitorPro.StringResource;

namespace CameraMonitoring
{
    internal sealed partial class CameraMonitor2 : Monitoring2.CameraMonitorBase
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StartTimer() {
            // The timer is created and wired once and then reused, so repeated calls never attach
            // OnTimerElapsed twice. CheckInterval is read only at creation, so a later change to
            // it does not reach an existing timer.
            if (scheduleTimer == null)
            {
                scheduleTimer = new System.Timers.Timer();
                scheduleTimer.Elapsed += OnTimerElapsed;
                scheduleTimer.Interval = CheckInterval;
            }

            // Starting only when disabled makes a second call while the timer runs a no-op. It
            // does not restart the interval.
            if (scheduleTimer.Enabled == false)
            {
                scheduleTimer.Start();
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartMonitoringWithoutConfirmation() {
            // A camera whose decorated settings mark it disabled is ignored. Otherwise actions
            // start with the Manual start type and the false argument, which the method name ties
            // to skipping confirmation.
            if (((Cameras.Settings.Ex.CameraSettingsDecor)this.Settings).Disabled)
            {
                return;
            }
            TryStartActions(false, ActionStartType.Manual);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e) {
            // System.Timers.Timer raises Elapsed on a thread-pool thread. The culture is therefore
            // applied on that thread before any resource string is formatted.
            ApplyCurrentCulture();

            // Stopping first makes this a one-shot check. With the timer's default auto-reset it
            // would otherwise keep firing every interval, even after monitoring ends.
            this.scheduleTimer.Stop();

            // If the camera is no longer monitoring, there is nothing to end. The timer stays
            // stopped until StartTimer runs again.
            if (this.Camera.MonitoringStatus != Cameras.MonitoringState.Monitoring)
            {
                return;
            }

            // Only a manual start writes the warning log entry. The monitoring type picks which of
            // the two stop messages is combined with the limitation message.
            if (this.GetStartAction() == ActionStartType.Manual)
            {
                string message;
                if (this.Settings.MonitoringSettings.MonitoringType == Cameras.Settings.MonitoringType.MotionDetection)
                {
                    message = string.Format(Resources2.StringLookup.GetString(2252), this.Camera.Settings.DisplayName, StringResource.Strings.MotionDetectionMonitoringStoppedLogMessage);
                }
                else
                {
                    message = string.Format(Resources2.StringLookup.GetString(2252), this.Camera.Settings.DisplayName, StringResource.Strings.MonitoringAtRegularInterval);
                }

                string logMessage = string.Format(Resources2.StringLookup.GetString(2656), message, StringResource.Strings.TrialVersionlimitationMessage);
                this.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMessage, AppEventLog.LogEntryType.Warning)));
            }

            // The stop reason is recorded before base.StopMonitoring runs, so the stop path sees
            // why monitoring ended.
            this.SetStopAction(ActionStopType.UnregisteredVersionLimit);

            base.StopMonitoring();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName]
        private ActionStartType GetStartType() {
            // Reads the start type queued in queuedStartAction. The recording event handlers below
            // branch on this value.
            return queuedStartAction;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetStartType(ActionStartType value) {
            queuedStartAction = value;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName]
        private ActionStopType GetStopType() {
            return queuedStopAction;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetStopType(ActionStopType value) {
            queuedStopAction = value;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RaiseRecordingFailedEvent(object sender, Cameras.RecordingFailedEventArgs e) {
            ApplyCurrentCulture();

            // When a scheduled capture fails with no capture restart pending, the scheduled
            // capture is marked inactive and Stopped is raised. Both happen before the base event
            // and before the reason-specific handling below.
            if ((this.GetStartType() == ActionStartType.Scheduled) && (!this.captureRestartPending))
            {
                this.scheduledCaptureActive = false;
                this.RaiseStopped();
            }

            base.RaiseRecordingFailedEvent(sender, e);

            // These command objects and arguments are built for every failure. Only the media-file
            // and disk-space cases pass them on.
            RecordingSupport.FolderOpenAction folderOpenAction = new RecordingSupport.FolderOpenAction();
            Storage.ChangePermissionsCommand changePermissionsCommand = new Storage.ChangePermissionsCommand();
            Logging.SettingsTabCommandArgs settingsTabArgs = new Logging.SettingsTabCommandArgs(SettingsForm.ApplicationSettingsTab.VideoAndPhoto, true, this.Settings.RecordingFolder);
            Media.ChangePermissionsArgs changePermissionsArgs = new Media.ChangePermissionsArgs(this.Settings.RecordingFolder);

            switch (e.RecordingFailureReason)
            {
                case Cameras.RecordingFailureReason.NetworkLocationNotAccessible:
                    // Each case below follows the same pattern. If monitoring has already stopped,
                    // the user is notified directly. Otherwise a stop reason is queued and
                    // monitoring is stopped.
                    if (this.MonitoringStatus == Cameras.MonitoringState.Stopped)
                    {
                        // Here the folder notification is raised before the schedule-completed
                        // event. The other two cases report the schedule first.
                        this.NotifyMediaFolderUnavailable();

                        if (this.GetStartType() == ActionStartType.Scheduled)
                        {
                            this.scheduledCaptureActive = false;
                            this.RaiseScheduleActionStopped(ScheduleActionStopType.Completed);
                        }
                    }
                    else
                    {
                        this.SetStopAction(ActionStopType.NetworkLocationNotAccessable);
                        // The stop runs on a background thread, so this event handler returns
                        // without waiting for monitoring to stop. Being a background thread, it
                        // does not keep the process alive at exit.
                        Thread stopThread = new Thread(base.StopMonitoring);
                        stopThread.IsBackground = true;
                        stopThread.Start();
                    }
                    break;
                case Cameras.RecordingFailureReason.FailedToOpenMediaFile:
                    if (this.MonitoringStatus == Cameras.MonitoringState.Stopped)
                    {
                        if (this.GetStartType() == ActionStartType.Scheduled)
                        {
                            this.scheduledCaptureActive = false;
                            this.RaiseScheduleActionStopped(ScheduleActionStopType.Completed);
                        }

                        this.HandleMediaFolderAccessDenied(folderOpenAction, settingsTabArgs, changePermissionsCommand, changePermissionsArgs);
                    }
                    else
                    {
                        this.SetStopAction(ActionStopType.AccessDeniedToMediaFolder);
                        Thread stopThread = new Thread(base.StopMonitoring);
                        stopThread.IsBackground = true;
                        stopThread.Start();
                    }
                    break;
                case Cameras.RecordingFailureReason.NoFreeDiskSpace:
                case Cameras.RecordingFailureReason.NoSpaceOnDevice:
                    if (this.MonitoringStatus == Cameras.MonitoringState.Stopped)
                    {
                        if (this.GetStartType() == ActionStartType.Scheduled)
                        {
                            this.scheduledCaptureActive = false;
                            this.RaiseScheduleActionStopped(ScheduleActionStopType.Completed);
                        }

                        this.HandleRecordingDiskFull(folderOpenAction, settingsTabArgs);
                    }
                    else
                    {
                        this.SetStopAction(ActionStopType.LowDiscSpaceForMediaFolder);
                        Thread stopThread = new Thread(base.StopMonitoring);
                        stopThread.IsBackground = true;
                        stopThread.Start();
                    }
                    break;
                // Other failure reasons get only the base handling and the scheduled-capture reset
                // above.
                default:
                    break;
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LogRecordingStopped(Cameras.RecordingStoppedEventArgs e) {
            App.Commands.FileAccessCheck.FileAccessCheckCommand command = new App.Commands.FileAccessCheck.FileAccessCheckCommand();
            Recordings.RecordingFile recordingFile = new Recordings.RecordingFile(e.RecordingFileFullName);
            // Path.GetFileName returns null for a null path, so taking the name before the
            // emptiness check does not fail for a missing file name.
            string fileName = Path.GetFileName(e.RecordingFileFullName);

            // With no file name, a plain warning is logged. Otherwise the message names the saved
            // file and carries a link built from the file-access command and the recording file.
            if (string.IsNullOrEmpty(e.RecordingFileFullName))
            {
                this.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(
                    string.Format(Resources2.StringLookup.GetString(2766), this.Camera.Settings.DisplayName, Resources2.StringLookup.GetString(4388), StringResource.Strings.VideoRecordingWasStopped),
                    AppEventLog.LogEntryType.Warning)));
            }
            else
            {
                string message = string.Format(Resources2.StringLookup.GetString(4342),
                    this.Camera.Settings.DisplayName,
                    Resources2.StringLookup.GetString(4388),
                    StringResource.Strings.VideoRecordingWasStopped,
                    StringResource.Strings.AndSavedAs,
                    fileName);

                this.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(message, AppEventLog.LogEntryType.Warning,
                                new List<AppEventLog.LinkInfo> {CreateLinkInfo(message, fileName, command, recordingFile)})));
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RaiseRecordingStoppedEvent(Cameras.RecordingStoppedEventArgs e) {
            ApplyCurrentCulture();
            // The trial limit belongs to the recording that stopped.
            StopMonitoringIntervalCaptureAction();

            // A GraphStopped reason keeps the recorder subscription. Every other reason drops it,
            // so later recorder events for this recording stop arriving.
            if (e.Reason != Cameras.RecordingStopReason.GraphStopped)
            {
                this.UnsubscribeFromRecorder();
            }

            Cameras.Settings.Ex.CameraAction cameraAction = Application.CameraManager.GetCameraActions();

            // Any camera action other than Standby means a confirmation dialog may be open. It is
            // cancelled because the recording it concerns has ended.
            bool isActionPending = cameraAction != Cameras.Settings.Ex.CameraAction.Standby;
            if (isActionPending)
            {
                Helpers.DialogHelper.CancelConfirmationDialog();
            }

            // A device disconnect or a camera-side resolution change takes priority over the start
            // type. These two reasons bypass the start-type dispatch below.
            if (e.Reason == Cameras.RecordingStopReason.DeviceDisconnected)
            {
                this.LogRecordingStopped(e);
            }
            else if (e.Reason == Cameras.RecordingStopReason.ResolutionChanged)
            {
                this.LogResolutionChanged(e);
                // This queues the stop type directly through SetStopType, unlike the failure
                // handler, which uses SetStopAction.
                this.SetStopType(ActionStopType.ResolutionChangedFromCameraSide);
            }
            else
            {
                // Example: a recording started by motion detection that stops for any reason other
                // than the two above goes to HandleMonitoringRecordingStopped. A scheduled one
                // goes to OnRecordingStopped.
                switch (this.GetStartType())
                {
                    case ActionStartType.None:
                    case ActionStartType.ApplicationLaunch:
                    case ActionStartType.Manual:
                    case ActionStartType.ApplicationRegistered:
                        this.HandleManualRecordingStopped(e);
                        break;
                    case ActionStartType.Scheduled:
                        this.OnRecordingStopped(e);
                        break;

                    case ActionStartType.MotionDetection:
                    case ActionStartType.RegularInterval:
                        this.HandleMonitoringRecordingStopped(e);
                        break;
                    default:
                        break;
                }
            }

            // The base event is raised only after the per-type handling, so subscribers observe
            // any stop type queued above.
            base.RaiseRecordingStoppedEvent(e);

            // A stop that monitoring was waiting for clears the flag and resumes monitoring if
            // monitoring ended in the meantime.
            if (this.startMonitoringAfterRecordingStops)
            {
                this.startMonitoringAfterRecordingStops = false;
                if (this.MonitoringStatus == Cameras.MonitoringState.Stopped)
                {
                    this.ResumeMonitoring(false);
                }
            }
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RaiseRecordingCompletedEvent(Cameras.RecordingCompletedEventArgs e) {
            ApplyCurrentCulture();

            // A completed recording always drops the recorder subscription, whatever the start
            // type.
            this.UnsubscribeFromRecorder();

            // The upload runs only when a file name exists and an upload action is configured. It
            // comes before logging and before the base event.
            if (string.IsNullOrEmpty(e.RecordingFileFullName) == false)
            {
                if (this.Settings.FtpUploadSettings.UploadAction != Cameras.Settings.UploadAction.None)
                {
                    this.UploadFile(e.RecordingFileFullName, Uploads.UploadMode.Video);
                }
            }

            string fileName = Path.GetFileName(e.RecordingFileFullName);

            // Only recordings triggered by motion detection or regular interval are logged here.
            // Other start types go straight to the base event.
            switch (this.GetStartType())
            {
                case ActionStartType.MotionDetection:
                case ActionStartType.RegularInterval:
                    // Without a file name, the entry is a plain warning. With one, the message
                    // includes the file name and a link, as in LogRecordingStopped. Both are
                    // formatted with the current UI culture.
                    if (string.IsNullOrEmpty(fileName))
                    {
                        this.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2798), this.Camera.Settings.DisplayName, StringResource.Strings.ActionVideoRecordingWasCompleted), AppEventLog.LogEntryType.Warning)));
                    }
                    else
                    {
                        string message = string.Format(CultureInfo.CurrentUICulture, Resources2.StringLookup.GetString(2822), this.Camera.Settings.DisplayName, StringResource.Strings.ActionVideoRecordingCompletedAndSavedAsMessage, fileName);
                        this.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(message, AppEventLog.LogEntryType.Warning,
                            new List<AppEventLog.LinkInfo> { CreateLinkInfo(message, fileName, new App.Commands.FileAccessCheck.FileAccessCheckCommand(), new Recordings.RecordingFile(e.RecordingFileFullName))})));
                    }
                    break;
                default:
                    break;
            }

            base.RaiseRecordingCompletedEvent(e);
        }
    }
}
