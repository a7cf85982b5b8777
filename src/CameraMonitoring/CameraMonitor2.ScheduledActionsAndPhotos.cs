/*
 * Handles the scheduled start and stop of capture, monitoring and broadcasting for one camera, and
 * turns photo events into event-log entries. Each scheduled start first drops queued "start next
 * time" actions and then branches on CaptureStatus. When capture is not running, it sets the
 * matching scheduled flag and starts capture. When capture is running, it starts the action or
 * marks it pending. When capture is starting, it only sets the flag. Each stop clears the flag,
 * records the stop type in the shared lastScheduleStopType, and stops the activity only if it is
 * running. The photo overrides share broadcastUrl: it is reset when a take-photo action starts,
 * filled from the first motion or interval photo, and used as the link target when the action
 * stops or completes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using App.Commands.FileAccessCheck;
using Helpers;
using Monitoring2;
using Recordings;
using Resources2;
using Uploads;

namespace CameraMonitoring
{
    internal sealed partial class CameraMonitor2 : CameraMonitorBase
    {
        /// <summary>
        /// Runs once before CameraMonitor2 is first used and sets the shared CheckInterval to two
        /// hours in milliseconds: 2 × 3,600 × 1,000 = 7,200,000, which fits in an int.
        /// </summary>
        static CameraMonitor2()
        {
            CheckInterval = (int)TimeSpan.FromHours(2d).TotalMilliseconds;
        }

        /// <summary>
        /// Chooses the motion-detection or regular-interval wording through IsMotionDetectionMode,
        /// then places the camera's display name and that wording into lookup string 2252.
        /// </summary>
        private string BuildStoppedManuallyMessage()
        {
            string strStopReason = IsMotionDetectionMode() ?
                SecurityMonitorPro.StringResource.Strings.ScheduledMotionDetectionMonitoringWasStoppedManually :
                SecurityMonitorPro.StringResource.Strings.ScheduledRegularIintervalActionWasStoppedManually;
            return string.Format(
                StringLookup.GetString(2252),
                Camera.Settings.DisplayName,
                strStopReason);
        }

        public void StartScheduledCapture()
        {
            // Both queued actions are removed first in every capture state, even when the switch
            // below starts nothing.
            RemoveActionToStartNextTime(Cameras.Settings.Ex.CameraAction.Alarm);
            RemoveActionToStartNextTime(Cameras.Settings.Ex.CameraAction.MotionDetectionTrigger);
            switch (CaptureStatus)
            {
                case Cameras.CaptureState.Disconnected:
                case Cameras.CaptureState.Disconnecting:
                case Cameras.CaptureState.Stopped:
                    // The flag is set before StartCapture is called; in the Starting case further
                    // down, setting the flag is the only effect.
                    scheduledCaptureActive = true;
                    StartCapture();
                    break;
                case Cameras.CaptureState.Capturing:
                    scheduledCaptureActive = true;
                    if (MonitoringStatus == Cameras.MonitoringState.Stopped)
                    {
                        // While recording, or alert-recording during an alarm, the action is not
                        // started here. The start type is labelled Scheduled and
                        // captureRestartPending is set instead.
                        if (RecordingStatus == Cameras.RecordingState.Recording || 
                            RecordingStatus == Cameras.RecordingState.AlertRecordingDuringAlarm)
                        {
                            SetStartType(SecurityMonitorPro.ActionStartType.Scheduled);
                            captureRestartPending = true;
                        }
                        else
                        {
                            StartActionWithConfirmation(false, SecurityMonitorPro.ActionStartType.Scheduled);
                        }
                    }
                    else
                    {
                        StartActionWithConfirmation(false, SecurityMonitorPro.ActionStartType.Scheduled);
                    }
                    break;
                case Cameras.CaptureState.Starting:
                    scheduledCaptureActive = true;
                    break;
            }
        }

        /// <summary>
        /// lastScheduleStopType is shared with the monitoring and broadcasting stops, so it holds
        /// whichever scheduled stop ran last. Only the plain Recording state is stopped here;
        /// AlertRecordingDuringAlarm continues.
        /// </summary>
        public void StopScheduledCapture(SecurityMonitorPro.ScheduleActionStopType stopType)
        {
            scheduledCaptureActive = false;
            lastScheduleStopType = stopType;
            SetStopType(SecurityMonitorPro.ActionStopType.Scheduled);
            if (RecordingStatus == Cameras.RecordingState.Recording)
            {
                base.StopRecording();
            }
        }

        /// <summary>
        /// Mirrors StartScheduledCapture for monitoring. If monitoring is already running, only the
        /// start type is relabelled as scheduled and scheduledMonitoringStarted is set, so monitoring is
        /// not started a second time.
        /// </summary>
        public void StartScheduledMonitoring()
        {
            RemoveActionToStartNextTime(Cameras.Settings.Ex.CameraAction.Alarm);
            RemoveActionToStartNextTime(Cameras.Settings.Ex.CameraAction.MotionDetectionTrigger);
            switch (CaptureStatus)
            {
                case Cameras.CaptureState.Disconnected:
                case Cameras.CaptureState.Disconnecting:
                case Cameras.CaptureState.Stopped:
                    scheduledMonitoringActive = true;
                    StartCapture();
                    break;
                case Cameras.CaptureState.Capturing:
                    scheduledMonitoringActive = true;
                    if (MonitoringStatus == Cameras.MonitoringState.Monitoring)
                    {
                        SetStartAction(SecurityMonitorPro.ActionStartType.Scheduled);
                        scheduledMonitoringStarted = true;
                    }
                    else
                    {
                        // Capture is running but monitoring is not, so the actions are started
                        // with the Scheduled start type.
                        TryStartActions(false, SecurityMonitorPro.ActionStartType.Scheduled);
                    }
                    break;
                case Cameras.CaptureState.Starting:
                    scheduledMonitoringActive = true;
                    break;
            }
        }

        public void StopScheduledMonitoring(SecurityMonitorPro.ScheduleActionStopType stopType)
        {
            // The flag, the stop type and the stop action are always updated, even when monitoring
            // is not running and nothing is stopped.
            scheduledMonitoringActive = false;
            lastScheduleStopType = stopType;
            SetStopAction(SecurityMonitorPro.ActionStopType.Scheduled);
            if (MonitoringStatus == Cameras.MonitoringState.Monitoring)
            {
                // Wording depends on both stopType and monitoring type. For example, Completed
                // with Motion logs ScheduleMonitoringCompleted, and Completed with any other type
                // logs ScheduleRegularIntervalCompleted. Other stop types log nothing, but
                // monitoring is still stopped below.
                switch (stopType)
                {
                    case SecurityMonitorPro.ScheduleActionStopType.Manual:
                        RaiseWriteLogEntryEvent(
                            Camera.Settings.MonitoringSettings.MonitoringType == Cameras.Settings.MonitoringType.Motion
                                ? new SecurityMonitorPro.WriteEventLogEventArgs(
                                    CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture,
                                        StringLookup.GetString(2252),
                                        Camera.Settings.DisplayName,
                                        SecurityMonitorPro.StringResource.Strings.ScheduleMonitoringStoppedManually),
                                        AppEventLog.LogEntryType.Information))
                                : new SecurityMonitorPro.WriteEventLogEventArgs(
                                    CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture,
                                        StringLookup.GetString(2252), Camera.Settings.DisplayName,
                                        SecurityMonitorPro.StringResource.Strings
                                            .ScheduleRegulatIntervalStoppedManually),
                                        AppEventLog.LogEntryType.Information)));
                        break;
                    case SecurityMonitorPro.ScheduleActionStopType.Completed:
                        RaiseWriteLogEntryEvent(
                            Camera.Settings.MonitoringSettings.MonitoringType == Cameras.Settings.MonitoringType.Motion
                                ? new SecurityMonitorPro.WriteEventLogEventArgs(
                                    CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture,
                                        StringLookup.GetString(2252),
                                        Camera.Settings.DisplayName,
                                        SecurityMonitorPro.StringResource.Strings.ScheduleMonitoringCompleted),
                                        AppEventLog.LogEntryType.Information))
                                : new SecurityMonitorPro.WriteEventLogEventArgs(
                                    CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture,
                                        StringLookup.GetString(2252),
                                        Camera.Settings.DisplayName,
                                        SecurityMonitorPro.StringResource.Strings.ScheduleRegularIntervalCompleted),
                                        AppEventLog.LogEntryType.Information)));
                        break;
                }

                // Runs after the log entry is raised, so the log entry comes before the stop.
                base.StopMonitoring();
            }
        }

        public void StartScheduledBroadcasting()
        {
            // Only the queued broadcasting action is removed; queued alarm and motion-trigger
            // actions stay, unlike in the capture and monitoring starts.
            RemoveActionToStartNextTime(Cameras.Settings.Ex.CameraAction.StartBroadcasting);
            switch (CaptureStatus)
            {
                case Cameras.CaptureState.Disconnected:
                case Cameras.CaptureState.Disconnecting:
                case Cameras.CaptureState.Stopped:
                    scheduledBroadcastActive = true;
                    StartCapture();
                    break;
                case Cameras.CaptureState.Capturing:
                    scheduledBroadcastActive = true;
                    // Here the start type is set through the StartAction property, not through
                    // SetStartAction.
                    StartAction = SecurityMonitorPro.ActionStartType.Scheduled;
                    switch (BroadcastingStatus)
                    {
                        case Cameras.BroadcastingState.Stopped:
                        case Cameras.BroadcastingState.StoppedDueToError:
                            base.StartBroadcasting(Cameras.ReasonForStartingBroadcasting.Default);
                            break;
                        case Cameras.BroadcastingState.Starting:
                        case Cameras.BroadcastingState.Broadcasting:
                            // A broadcast that is already starting or running is not started
                            // again; broadcastPendingStart is set instead. Broadcasting states not
                            // listed here do nothing.
                            broadcastPendingStart = true;
                            break;
                    }

                    break;
                case Cameras.CaptureState.Starting:
                    scheduledBroadcastActive = true;
                    break;
            }
        }

        public void StopScheduledBroadcasting(SecurityMonitorPro.ScheduleActionStopType stopType)
        {
            scheduledBroadcastActive = false;
            lastScheduleStopType = stopType;
            StopAction = SecurityMonitorPro.ActionStopType.Scheduled;
            // Only the exact Broadcasting state is stopped; a broadcast still in the Starting
            // state is left alone.
            if (BroadcastingStatus == Cameras.BroadcastingState.Broadcasting)
            {
                base.StopBroadcasting(Cameras.ReasonForStoppingBroadcasting.Default);
            }
        }

        protected override void RaisePhotoTakenEvent(Cameras.PhotoTakenEventArgs e)
        {
            // The base event is raised after this switch for every capture reason, including
            // reasons not listed here.
            switch (e.PhotoCaptureReason)
            {
                case Cameras.PhotoCaptureReason.Manual:
                    // Only the file name is kept for the message and link text, for example
                    // "D:\\photos\\a.jpg" becomes "a.jpg", while the RecordingFile link keeps the
                    // full path.
                    string fileName = Path.GetFileName(e.FileFullName);
                    string message = string.Format(StringLookup.GetString(2822),
                        Camera.Settings.DisplayName,
                        SecurityMonitorPro.StringResource.Strings.ActionPhotoTakenAndSavedAs, fileName);
                    RaiseWriteLogEntryEvent(new SecurityMonitorPro.WriteEventLogEventArgs(
                        CreateCameraLogEvent(message, AppEventLog.LogEntryType.Information,
                            new List<AppEventLog.LinkInfo>(1)
                            {
                                CreateLinkInfo(message, fileName, new FileAccessCheckCommand(),
                                    new RecordingFile(e.FileFullName))
                            })));
                    break;
                case Cameras.PhotoCaptureReason.MotionTriggered:
                case Cameras.PhotoCaptureReason.Interval:
                    // broadcastUrl is filled only while it is empty, so it keeps the first photo
                    // file since RaiseTakePhotoActionStartedEvent reset it.
                    if (string.IsNullOrEmpty(broadcastUrl))
                    {
                        broadcastUrl = e.FileFullName;
                    }

                    // Upload is skipped when the file name is empty or when the FTP settings say
                    // DontUpload.
                    if (!string.IsNullOrEmpty(e.FileFullName) && 
                        Settings.FtpUploadSettings.UploadAction != Cameras.Settings.UploadAction.DontUpload)
                    {
                        UploadFile(e.FileFullName, UploadMode.Ftp);
                    }

                    break;
            }

            base.RaisePhotoTakenEvent(e);
        }

        /// <summary>
        /// The base event is raised before the log entry. The photo-count clause is formatted with
        /// the invariant culture, and its link points at broadcastUrl, the first motion or interval
        /// photo of this run.
        /// </summary>
        protected override void RaiseTakePhotoActionStoppedEvent(Cameras.TakePhotoActionStoppedEventArgs e)
        {
            base.RaiseTakePhotoActionStoppedEvent(e);
            string clause = string.Format(CultureInfo.InvariantCulture,
                StringLookup.GetString(2656), e.NumberOfPhotos,
                SecurityMonitorPro.StringResource.Strings.Photos);
            string message = string.Format(StringLookup.GetString(4782),
                Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.ActionTakePhotoStopped, clause,
                SecurityMonitorPro.StringResource.Strings.WereTaken);
            RaiseWriteLogEntryEvent(new SecurityMonitorPro.WriteEventLogEventArgs(
                CreateCameraLogEvent(message, AppEventLog.LogEntryType.Information,
                    new AppEventLog.LinkInfo[]
                    {
                        CreateLinkInfo(message, clause, new FileAccessCheckCommand(),
                            new RecordingFile(broadcastUrl))
                    })));
        }

        /// <summary>
        /// Applies the current culture before raising the base event and formatting. The count
        /// clause here uses CurrentUICulture, and the link points at broadcastUrl as in the stopped
        /// handler.
        /// </summary>
        protected override void RaiseTakePhotoActionCompletedEvent(Cameras.TakePhotoActionCompletedEventArgs e)
        {
            ApplyCurrentCulture();
            base.RaiseTakePhotoActionCompletedEvent(e);
            string clause = string.Format(CultureInfo.CurrentUICulture,
                StringLookup.GetString(2656), e.NumberOfPhotos,
                SecurityMonitorPro.StringResource.Strings.Photos);
            string message = string.Format(StringLookup.GetString(4782),
                Camera.Settings.DisplayName, SecurityMonitorPro.StringResource.Strings.TakePhotoCompleted, clause,
                SecurityMonitorPro.StringResource.Strings.WereTaken);
            RaiseWriteLogEntryEvent(new SecurityMonitorPro.WriteEventLogEventArgs(
                CreateCameraLogEvent(message, AppEventLog.LogEntryType.Information,
                    new AppEventLog.LinkInfo[]
                    {
                        CreateLinkInfo(message, clause, new FileAccessCheckCommand(),
                            new RecordingFile(broadcastUrl))
                    })));
        }

        protected override void RaiseTakePhotoActionStartedEvent(Cameras.TakePhotoActionStartedEventArgs e)
        {
            base.RaiseTakePhotoActionStartedEvent(e);
            ApplyCurrentCulture();
            // Resetting broadcastUrl here lets the next motion or interval photo become the link
            // target for the stopped and completed entries.
            broadcastUrl = string.Empty;
            string reasonText = string.Empty;
            // Passes interval and duration as TotalSeconds doubles; for example, a 5-second
            // interval over one minute passes 5 and 60.
            string detailsText = string.Format(SecurityMonitorPro.StringResource.Strings.ActionTakePhotoDetails,
                e.TakePhotoInterval.TotalSeconds, e.TakePhotoDuration.TotalSeconds);
            // For any other start reason, reasonText stays empty and the log entry carries only the
            // camera name.
            switch (e.ReasonOfStartingTakePhoto)
            {
                case Cameras.ReasonOfStartingTakePhotoAction.MotionDetected:
                    reasonText = string.Format(StringLookup.GetString(2822),
                        SecurityMonitorPro.StringResource.Strings.MotionWasDetected,
                        SecurityMonitorPro.StringResource.Strings.ActionTakePhotoStarted, detailsText);
                    break;
                case Cameras.ReasonOfStartingTakePhotoAction.TakingPhotoAndRecordingInterval:
                    // The interval wording comes from IntervalString in the monitoring settings
                    // and uses lookup string 4822, not the 2822 used for motion.
                    string intervalText = string.Format(SecurityMonitorPro.StringResource.Strings.AtNInterval,
                        Settings.MonitoringSettings.IntervalString);
                    reasonText = string.Format(StringLookup.GetString(4822), intervalText,
                        SecurityMonitorPro.StringResource.Strings.ActionTakePhotoStarted, detailsText);
                    break;
            }

            // The outer message puts the display name in front of reasonText, which may be empty.
            var eventLogItem = CreateCameraLogEntry(
                string.Format(StringLookup.GetString(2252),
                    Camera.Settings.DisplayName, reasonText), AppEventLog.LogEntryType.Information);
            RaiseWriteLogEntryEvent(new SecurityMonitorPro.WriteEventLogEventArgs(eventLogItem));
        }

        protected override void RaiseTakePhotoFailedEvent(Cameras.TakePhotoFailedEventArgs e)
        {
            base.RaiseTakePhotoFailedEvent(e);
            // The base event is raised first. Monitoring is stopped only when it is running, and
            // failure reasons not listed here do nothing more.
            switch (e.TakePhotoFailureReason)
            {
                case Cameras.TakePhotoFailureReason.MediaFolderUnavailable:
                    if (MonitoringStatus == Cameras.MonitoringState.Monitoring)
                    {
                        // The stop action is set before the thread starts, so StopMonitoring runs
                        // with this reason in place. StopMonitoring runs on a new background
                        // thread, so this handler returns without waiting, and the thread does not
                        // keep the process alive at exit.
                        SetStopAction(SecurityMonitorPro.ActionStopType.NetworkLocationNotAccessable);
                        var thread = new Thread(base.StopMonitoring);
                        thread.IsBackground = true;
                        thread.Start();
                    }

                    break;
                case Cameras.TakePhotoFailureReason.MediaFolderPermissionDenied:
                    if (MonitoringStatus == Cameras.MonitoringState.Monitoring)
                    {
                        SetStopAction(SecurityMonitorPro.ActionStopType.AccessDeniedToMediaFolder);
                        var thread = new Thread(base.StopMonitoring);
                        thread.IsBackground = true;
                        thread.Start();
                    }

                    break;
                case Cameras.TakePhotoFailureReason.RouteMediaFolderUnavailable:
                // Both an unavailable route media folder and a full disk map to the
                // LowDiscSpaceForMediaFolder stop type.
                case Cameras.TakePhotoFailureReason.NoDiskSpaceForMediaFolder:
                    if (MonitoringStatus == Cameras.MonitoringState.Monitoring)
                    {
                        SetStopAction(SecurityMonitorPro.ActionStopType.LowDiscSpaceForMediaFolder);
                        var thread = new Thread(base.StopMonitoring);
                        thread.IsBackground = true;
                        thread.Start();
                    }

                    break;
            }
        }

        /// <summary>
        /// Holds rootFolder, which the caller sets before use, for a drive predicate. The match is
        /// ordinal and ignores case, so "C:\\" matches "c:\\" but not "C:" without the separator.
        /// </summary>
        private sealed class DriveRootMatcher
        {
            public string rootFolder;

            public bool IsSameDriveRoot(System.IO.DriveInfo drive)
            {
                return string.Compare(drive.Name, rootFolder, StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        /// <summary>
        /// Returns false when usbSettings is null; otherwise it matches the device instance id
        /// against the configured audio device ID.
        /// </summary>
        private sealed class UsbAudioDeviceMatcher
        {
            public Cameras.Settings.IUsbCameraCaptureSettings usbSettings;
            public bool IsSameUsbAudioDevice(MediaInputDeviceUtilities.DeviceInfo deviceInfo)
            {
                return usbSettings != null && deviceInfo.deviceInstanceId == usbSettings.AudioDeviceSettings.ID;
            }
        }
    }

    partial class CameraMonitor2
    {
        public override void TakePhoto()
        {
            // A camera disabled by the license limit gets a purchase reminder, and no photo is
            // taken.
            if (((Cameras.Settings.Ex.CameraSettingsDecor)Settings).Disabled)
            {
                DialogHelper.ShowPurchaseReminder(
                    SecurityMonitorPro.PurchaseReminderType.StartingActionsOnCameraDisabledDueToLicenseLimit);
                return;
            }

            // Both checks must pass; because && short-circuits, CanStartAction is not called when
            // CanStartActionInternal fails.
            if (CanStartActionInternal(true, Cameras.Settings.Ex.CameraAction.TakePhoto)
                && CanStartAction(true, Cameras.Settings.Ex.CameraAction.TakePhoto))
            {
                base.TakePhoto();
            }
        }

        private static bool ShouldShowTrialMessage(Cameras.Settings.ITextLabelSettings e)
        {
            // True when the label is flagged as a trial message or when IsTrialLabel accepts it.
            return e.IsTrialMessage || IsTrialLabel(e);
        }

        private static void ForceDeleteOldFiles()
        {
            var autoFileDeletionServicesProxy = BackgroundServices.AutoFileDeletionServicesProxy.Instance;
            autoFileDeletionServicesProxy.ForceDeleteFiles(false);
        }

        private static bool IsCameraAudioAlarmRunning(Cameras.ICamera camera)
        {
            return camera.IsAudioAlarmRunning;
        }

        /// <summary>
        /// Compares ordinally and ignores case, so a profile GUID in different letter case still
        /// matches the selected FTP profile id; MatchesSelectedFtpProfile runs the same comparison.
        /// </summary>
        private bool IsSelectedFtpProfile(FileUploader.IUploadProfile profile)
        {
            return string.Compare(profile.Guid, Settings.FtpUploadSettings.FtpProfileId, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static string GetProfileGuid(FileUploader.IUploadProfile profile)
        {
            return profile.Guid;
        }

        private bool MatchesSelectedFtpProfile(FileUploader.IUploadProfile profile)
        {
            return string.Compare(profile.Guid, Settings.FtpUploadSettings.FtpProfileId, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static string GetUploadProfileGuid(FileUploader.IUploadProfile profile)
        {
            return profile.Guid;
        }

        /// <summary>
        /// Polls every 100 ms and blocks the calling thread for as long as RecordingStatus is not
        /// None. After that it applies pendingStartAction as the start type before starting
        /// recording, so the recording begins with that start type.
        /// </summary>
        private void RestartAfterRecordingStops()
        {
            while (RecordingStatus != Cameras.RecordingState.None)
            {
                Thread.Sleep(100);
            }

            SetStartType(pendingStartAction);
            StartRecordingIfAllowed(false);
        }
    }
}
