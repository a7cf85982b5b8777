/*
 * Reacts to the end of a camera's recording and of its monitoring. Each handler reads a stop type
 * from this instance (GetStopType for recording, GetStopAction for monitoring) and switches on it.
 * Under ActionStopType.None the recording handler switches again on the event's own reason, while
 * the monitoring handler checks only for a capture-settings change. Depending on the case, a
 * handler clears scheduledCaptureActive or scheduledMonitoringActive, passes a
 * ScheduleActionStopType to RaiseScheduleActionStopped or RaiseScheduleActionCancelled, and writes
 * a localized entry through RaiseWriteLogEntryEvent. In each handler ApplicationRegistered is the
 * one case that logs, sets a start type and then starts the scheduled work again.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using App.Commands.FileAccessCheck;
using AppEventLog;
using ApplicationHost;
using Cameras;
using Cameras.Settings;
using Logging;
using Media;
using Monitoring2;
using RecordingSupport;
using Recordings;
using SecurityMonitorPro;
using SecurityMonitorPro.SettingsForm;
using SecurityMonitorPro.StringResource;
using Storage;

namespace CameraMonitoring
{
    internal sealed partial class CameraMonitor2 : CameraMonitorBase
    {
        /// <summary>
        /// Handles the end of a recording: writes one log entry for why it stopped and, for stop
        /// kinds that end a scheduled action, clears scheduledCaptureActive and reports the action as
        /// stopped. When a file was saved, the entry carries a link to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRecordingStopped(RecordingStoppedEventArgs e)
        {
            // Each branch that builds its text in logMsg assigns it before logging. The two audio
            // branches without a file and ApplicationRegistered format their text inline instead.
            string logMsg = "";

            // These two objects are built before the switch, whatever the stop type. Every
            // CreateLinkInfo call below shares them.
            FileAccessCheckCommand fileAccessCheck = new FileAccessCheckCommand();
            RecordingFile recordingFile = new RecordingFile(e.RecordingFileFullName);
            // Path.GetFileName returns null for a null path and an empty string for a path ending
            // in a separator, so string.IsNullOrEmpty(fileName) covers both. For example, a full
            // name ending in "rec_01.mp4" gives "rec_01.mp4". Several cases test
            // e.RecordingFileFullName instead; the two tests differ only for a non-empty path that
            // ends in a separator.
            string fileName = Path.GetFileName(e.RecordingFileFullName);
            // The as cast yields null for capture settings of any other kind. Both audio cases
            // check for that and break at once, writing no entry.
            IUsbCameraCaptureSettings captureSettings = Settings.CaptureSettings as IUsbCameraCaptureSettings;

            // The stop type alone picks the branch, and e.Reason is read only under
            // ActionStopType.None. In the four stop types above None, e.Reason is just passed on
            // as extra data to CreateCameraLogEventWithData.
            switch (GetStopType())
            {
                case ActionStopType.Manual:
                    // The flag is cleared before the stop is raised, so any handler of that call
                    // that reads scheduledCaptureActive already finds it false.
                    scheduledCaptureActive = false;
                    RaiseScheduleActionStopped(ScheduleActionStopType.Manual);
                    // With no file name a plain entry is written. Otherwise
                    // CreateCameraLogEventWithData attaches a single link to the saved file along
                    // with e.Reason.
                    if (string.IsNullOrEmpty(fileName))
                    {
                        logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraX_LogFormat, Camera.Settings.DisplayName, Strings.ScheduleRecordingStoppedManually);
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                    }
                    else
                    {
                        logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.ScheduleRecordingStoppedManuallyAndSaveAsX_Format, Camera.Settings.DisplayName, Strings.ScheduleRecordingStoppedManuallyAndSaveAs, fileName);
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEventWithData(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) }, e.Reason)));
                    }
                    break;

                case ActionStopType.UnregisteredVersionLimit:
                    scheduledCaptureActive = false;
                    // The trial limit is passed through under its own ScheduleActionStopType and
                    // not reported as Manual or Completed.
                    RaiseScheduleActionStopped(ScheduleActionStopType.UnregisteredVersionLimit);
                    if (string.IsNullOrEmpty(fileName))
                    {
                        // Both trial messages end with TrialVersionlimitationMessage as their last
                        // format argument, after the display name, the phrase and (when saved) the
                        // file name.
                        logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraX__SchedulesRecordingStoppedY_Trial, Camera.Settings.DisplayName, Strings.ScheduleRecordingStopped, Strings.TrialVersionlimitationMessage);
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                    }
                    else
                    {
                        logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXScheduledRecordingStoppedManuallyAndSaveAsYZ_Trial_Format, Camera.Settings.DisplayName, Strings.ScheduleRecordingStoppedManuallyAndSaveAs, fileName, Strings.TrialVersionlimitationMessage);
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEventWithData(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) }, e.Reason)));
                    }
                    break;

                case ActionStopType.Scheduled:
                    scheduledCaptureActive = false;
                    // A stop of type Scheduled is reported to listeners as Completed.
                    RaiseScheduleActionStopped(ScheduleActionStopType.Completed);
                    if (string.IsNullOrEmpty(fileName))
                    {
                        // lastScheduleStopType picks the wording only. If the last schedule stop
                        // was Manual, the entry says the recording was stopped manually even
                        // though this stop type is Scheduled; otherwise it says completed.
                        if (lastScheduleStopType == ScheduleActionStopType.Manual)
                            logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraX_LogFormat, Camera.Settings.DisplayName, Strings.ScheduleRecordingStoppedManually);
                        else
                            logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraX_LogFormat, Camera.Settings.DisplayName, Strings.ScheduleRecordingCompleted);
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                    }
                    else
                    {
                        // Both file branches share one format string and differ only in the middle
                        // phrase, stopped manually or completed.
                        if (lastScheduleStopType == ScheduleActionStopType.Manual)
                            logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.ScheduleRecordingStoppedManuallyAndSaveAsX_Format, Camera.Settings.DisplayName, Strings.ScheduleRecordingStoppedManuallyAndSaveAs, fileName);
                        else
                            logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.ScheduleRecordingStoppedManuallyAndSaveAsX_Format, Camera.Settings.DisplayName, Strings.ScheduleRecordingCompletedAndSaveAs, fileName);

                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEventWithData(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) }, e.Reason)));
                    }
                    break;

                // A preview failure reports the action as stopped but leaves scheduledCaptureActive as
                // it is. This differs from Manual, Scheduled and the trial limit.
                case ActionStopType.PreviewFailure:
                    // The action is reported as PreviewFailed, but unlike the three cases above
                    // the capture flag is left set.
                    RaiseScheduleActionStopped(ScheduleActionStopType.PreviewFailed);
                    if (string.IsNullOrEmpty(fileName))
                    {
                        logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXPreviewFailedZRecordingStoppedY_Format, Camera.Settings.DisplayName, Strings.CameraPreviewFailedLogMessage, Strings.ScheduleRecordingStopped);
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                    }
                    else
                    {
                        // The five arguments are the display name, the preview failure text, the
                        // stopped phrase, the "and saved as" phrase and the file name.
                        logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXPreviewFailedZRecordingStoppedXAndSavedAsY_Format_, Camera.Settings.DisplayName, Strings.CameraPreviewFailedLogMessage, Strings.ScheduleRecordingStopped, Strings.AndSavedAs, fileName);
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEventWithData(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) }, e.Reason)));
                    }
                    break;

                case ActionStopType.None:
                    // Each inner case logs through CreateCameraLogEvent without e.Reason, and only
                    // CaptureSettingsChanged can end the scheduled action. A reason with no case
                    // here falls through and writes nothing.
                    switch (e.Reason)
                    {
                        case RecordingStopReason.CaptureSettingsChanged:
                            // This case tests the full path rather than fileName when choosing
                            // between the two entries.
                            if (string.IsNullOrEmpty(e.RecordingFileFullName))
                            {
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXPreviewFailedZRecordingStoppedY_Format, Camera.Settings.DisplayName, Strings.CameraSettingsWereChanged, Strings.VideoRecordingWasStopped);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                            }
                            else
                            {
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXScheduledRecordingStoppedManuallyAndSaveAsYZ_Trial_Format, Camera.Settings.DisplayName, Strings.CameraSettingsWereChanged, Strings.VideoRecordingStoppedAndSavedAsMessage, fileName);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) })));
                            }
                            // The general settings are read from SettingsProvider at the moment of
                            // the stop, so a changed confirmation preference applies to the very
                            // next stop.
                            var settings = SettingsProvider.GetInstance().GetSettings().GeneralSettings;
                            // The action is ended only when the user has not disabled the
                            // camera-settings-updated confirmation. Otherwise scheduledCaptureActive
                            // stays set so capture can carry on.
                            if (((int)settings.DisabledConfirmationDialogs & (int)ConfirmationDialogs.CameraSettingsUpdated) != (int)ConfirmationDialogs.CameraSettingsUpdated)
                            {
                                // Example: with no dialogs disabled the mask gives 0, which
                                // differs from the flag, so the action ends. With
                                // CameraSettingsUpdated set among other flags the mask returns the
                                // flag itself and this block is skipped.
                                scheduledCaptureActive = false;
                                RaiseScheduleActionStopped(ScheduleActionStopType.CameraSettingsUpdated);
                            }
                            break;

                        // This stop type neither clears scheduledCaptureActive nor ends the scheduled
                        // action, so recording can continue after the file is saved.
                        case RecordingStopReason.RecordingDurationLimitReached:
                            // The entry is written and the case breaks. The scheduled action and
                            // scheduledCaptureActive are not touched.
                            if (string.IsNullOrEmpty(fileName))
                            {
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraX_LogFormat, Camera.Settings.DisplayName, Strings.OneHourVideoRecordingWasSaved);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                            }
                            else
                            {
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXPreviewFailedZRecordingStoppedY_Format, Camera.Settings.DisplayName, Strings.OneHourVideoRecordingWasSavedAs, fileName);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) })));
                            }
                                break;

                        // Despite its name, this reason only writes a log entry. It neither clears
                        // scheduledCaptureActive nor raises a stop.
                        case RecordingStopReason.ScheduledActionEnded:
                            if (string.IsNullOrEmpty(fileName))
                            {
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXVideoRecordingStoppedMessage, Camera.Settings.DisplayName, Strings.ScheduleActionVideoRecordingStopped);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                            }
                            else
                            {
                                // This format takes just two arguments, the display name and the
                                // file name.
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.ScheduleRecordingStopped_ResolutionChanged, Camera.Settings.DisplayName, fileName);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) })));
                            }
                            break;

                        // Unlike CaptureSettingsChanged, this reason never ends the scheduled
                        // action, whatever the confirmation setting says.
                        case RecordingStopReason.VideoCaptureSettingsChanged: 
                            if (string.IsNullOrEmpty(e.RecordingFileFullName))
                            {
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXPreviewFailedZRecordingStoppedY_Format, Camera.Settings.DisplayName, Strings.VideoRecordingSettingsWereChanged, Strings.ScheduleRecordingStopped);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                            }
                            else
                            {
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXVideoYZAndSavedAsO_Format, Camera.Settings.DisplayName, Strings.VideoRecordingSettingsWereChanged, Strings.ScheduleRecordingStopped, Strings.AndSavedAs, fileName);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) })));
                            }
                            break;

                        // A change of recording folder only logs. The capture flag and the
                        // scheduled action stay as they are.
                        case RecordingStopReason.RecordingFolderChanged:
                            if (string.IsNullOrEmpty(e.RecordingFileFullName))
                            {
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXPreviewFailedZRecordingStoppedY_Format, Camera.Settings.DisplayName, Strings.MediaFolderLocationChanged, Strings.ScheduleRecordingStopped);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                            }
                            else
                            {
                                logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXVideoYZAndSavedAsO_Format, Camera.Settings.DisplayName, Strings.MediaFolderLocationChanged, Strings.ScheduleRecordingStopped, Strings.AndSavedAs, fileName);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) })));
                            }
                            break;

                        case RecordingStopReason.AudioDeviceFailed:
                            // For a camera whose capture settings are not the USB kind the case
                            // ends here, so neither the failure event nor a log entry is raised.
                            if (captureSettings == null)
                                break;
                            if (string.IsNullOrEmpty(e.RecordingFileFullName))
                            {
                                // RaiseAudioDeviceFailure runs before the log entry in both
                                // branches. The audio cases call string.Format with no provider,
                                // so they format with CultureInfo.CurrentCulture rather than
                                // CurrentUICulture.
                                RaiseAudioDeviceFailure();
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Strings.CameraXPreviewFailedZRecordingStoppedY_Format, Camera.Settings.DisplayName, Strings.CameraManager_AudioDeviceFailed, Strings.CameraManager_ScheduledVideoRecordingWasStopped), LogEntryType.Information)));
                            }
                            else
                            {
                                RaiseAudioDeviceFailure();
                                logMsg = string.Format(Strings.CameraXVideoYZAndSavedAsO_Format, Camera.Settings.DisplayName, Strings.CameraManager_AudioCapturingStopped, Strings.CameraManager_ScheduledVideoRecordingWasStopped, Strings.AndSavedAs, fileName);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) })));
                            }
                            break;

                        // This case has the same null check and the same two entries as the audio
                        // failure, but it never calls RaiseAudioDeviceFailure.
                        case RecordingStopReason.WindowsAudioServiceNotRunning:
                            if (captureSettings == null)
                                break;
                            if (string.IsNullOrEmpty(e.RecordingFileFullName))
                            {
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Strings.CameraXPreviewFailedZRecordingStoppedY_Format, Camera.Settings.DisplayName, Strings.CameraManager_WindowsAudioServicesNotRunning, Strings.CameraManager_ScheduledVideoRecordingWasStopped), LogEntryType.Information)));
                            }
                            else
                            {
                                logMsg = string.Format(Strings.CameraXVideoYZAndSavedAsO_Format, Camera.Settings.DisplayName, Strings.CameraManager_WindowsAudioServicesNotRunning, Strings.CameraManager_ScheduledVideoRecordingWasStopped, Strings.AndSavedAs, fileName);
                                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) })));
                            }
                            break;
                    }
                    
                // Ends the None case after the inner switch on e.Reason has run.
                break;

                // A display-name change only logs the stop; the scheduled action and
                // scheduledCaptureActive are left as they are.
                case ActionStopType.CameraDisplayNameChanged:
                    if (string.IsNullOrEmpty(e.RecordingFileFullName))
                    {
                        logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXMediaFolderRenamedY_Format, Camera.Settings.DisplayName, Strings.MediaFolderRenamed, Strings.ScheduleRecordingStopped);
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(logMsg, LogEntryType.Information)));
                    }
                    else
                    {
                        // The five arguments are the display name, the renamed-folder text, the
                        // stopped phrase, the "and saved as" phrase and the file name.
                        logMsg = string.Format(CultureInfo.CurrentUICulture, Strings.CameraXMediaFolderRenamedYAndSavedAsZ_Format, Camera.Settings.DisplayName, Strings.MediaFolderRenamed, Strings.ScheduleRecordingStopped, Strings.AndSavedAs, fileName);
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(logMsg, LogEntryType.Information, new List<LinkInfo> { CreateLinkInfo(logMsg, fileName, fileAccessCheck, recordingFile) })));
                    }
                    break;

                case ActionStopType.ApplicationRegistered:
                    // The stop is logged first; then the start type is set so it is in place when
                    // StartScheduledCapture runs. Here the restart runs on the calling thread,
                    // whereas the monitoring handler restarts on a new thread.
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(CultureInfo.CurrentUICulture, Strings.CameraXVideoRecordingStoppedMessage, Camera.Settings.DisplayName, Strings.VideoRecordingWasStopped), LogEntryType.Information)));
                    SetStartType(ActionStartType.ApplicationRegistered);
                    StartScheduledCapture();
                    break;

                // These stop types, and any value without a case, write no entry and change no
                // flag. Folder access and disk space stops are reported by OnMonitoringStopped
                // instead.
                case ActionStopType.CaptureSettingsChanged:
                case ActionStopType.AccessDeniedToMediaFolder:
                case ActionStopType.AccessDeniedToTempWorkingFolder:
                case ActionStopType.LowDiscSpaceForMediaFolder:
                case ActionStopType.LowDiscSpaceForTemporaryWorkingFolder:
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the end of monitoring. It clears scheduledMonitoringActive and cancels the scheduled
        /// action for stop types that end it, and reports folder access and disk space problems.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMonitoringStopped(MonitoringStoppedEventArgs e)
        {
            // All four helper objects are built before the switch, whatever the stop type. Only
            // the folder access and disk space cases pass them on. Both argument objects point at
            // Settings.RecordingFolder.
            FolderOpenAction folderOpenAction = new FolderOpenAction();
            ChangePermissionsCommand changePermissionsCommand = new ChangePermissionsCommand();
            SettingsTabCommandArgs settingsTabArgs = new SettingsTabCommandArgs(ApplicationSettingsTab.VideoAndPhoto, true, Settings.RecordingFolder);
            ChangePermissionsArgs changePermissionsArgs = new ChangePermissionsArgs(Settings.RecordingFolder);
            // The stop type comes from GetStopAction here, not GetStopType. e.Reason is read only
            // under ActionStopType.None.
            ActionStopType reason = GetStopAction();
            switch (reason)
            {
                case ActionStopType.Manual:
                    // Of Manual, Scheduled and the trial limit, only Manual writes a log entry;
                    // the other two cancel without one.
                    scheduledMonitoringActive = false;
                    RaiseScheduleActionCancelled(ScheduleActionStopType.Manual);
                    var monitoringStoppedMsg = CreateCameraLogEntry(BuildStoppedManuallyMessage(), LogEntryType.Information);
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(monitoringStoppedMsg));
                    break;

                case ActionStopType.Scheduled:
                    scheduledMonitoringActive = false;
                    // As in the recording handler, a Scheduled stop is reported as Completed.
                    RaiseScheduleActionCancelled(ScheduleActionStopType.Completed);
                    break;

                case ActionStopType.UnregisteredVersionLimit:
                    scheduledMonitoringActive = false;
                    RaiseScheduleActionCancelled(ScheduleActionStopType.UnregisteredVersionLimit);
                    break;

                // As with recording, a preview failure leaves scheduledMonitoringActive unchanged.
                case ActionStopType.PreviewFailure:
                    RaiseScheduleActionCancelled(ScheduleActionStopType.PreviewFailed);
                    break;

                case ActionStopType.None:
                    // Only a CaptureSettingsChanged reason can end monitoring here, by the same
                    // bit test as in the recording handler. For example, with no dialogs disabled
                    // the mask is 0 and the action is cancelled. Any other reason under None does
                    // nothing.
                    if ((e.Reason == MonitoringStopReason.CaptureSettingsChanged) && (((int)SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs & (int)ConfirmationDialogs.CameraSettingsUpdated) != (int)ConfirmationDialogs.CameraSettingsUpdated))
                    {
                        scheduledMonitoringActive = false;
                        RaiseScheduleActionCancelled(ScheduleActionStopType.CameraSettingsUpdated);
                    }
                    break;

                case ActionStopType.NetworkLocationNotAccessable:
                    // Each of the network, folder access and disk space cases clears the flag and
                    // cancels the action as Manual before handing off to its helper.
                    scheduledMonitoringActive = false;
                    RaiseScheduleActionCancelled(ScheduleActionStopType.Manual);
                    NotifyMediaFolderUnavailable();
                    break;

                case ActionStopType.AccessDeniedToMediaFolder:
                    scheduledMonitoringActive = false;
                    RaiseScheduleActionCancelled(ScheduleActionStopType.Manual);
                    // Access denied to the media folder gets both the settings-tab arguments and
                    // the permission arguments; the temporary folder helper below gets neither
                    // argument object.
                    HandleMediaFolderAccessDenied(folderOpenAction, settingsTabArgs, changePermissionsCommand, changePermissionsArgs);
                    break;

                case ActionStopType.AccessDeniedToTempWorkingFolder:
                    scheduledMonitoringActive = false;
                    RaiseScheduleActionCancelled(ScheduleActionStopType.Manual);
                    HandleTempFolderAccessDenied(folderOpenAction, changePermissionsCommand);
                    break;

                case ActionStopType.LowDiscSpaceForMediaFolder:
                    scheduledMonitoringActive = false;
                    RaiseScheduleActionCancelled(ScheduleActionStopType.Manual);
                    // A full media folder gets the folder action and the settings-tab arguments; a
                    // full temporary folder gets only the folder action.
                    HandleRecordingDiskFull(folderOpenAction, settingsTabArgs);
                    break;

                case ActionStopType.LowDiscSpaceForTemporaryWorkingFolder:
                    scheduledMonitoringActive = false;
                    RaiseScheduleActionCancelled(ScheduleActionStopType.Manual);
                    HandleTempFolderDiskFull(folderOpenAction);
                    break;

                case ActionStopType.ApplicationRegistered:
                    // MotionDetection gets its own stop text; every other monitoring type gets the
                    // regular-interval text.
                    string stopMsg = Camera.Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection ?
                                        string.Format(CultureInfo.CurrentUICulture, Strings.MotionDetectionMonitoringStoppedLogMessage) :
                                        string.Format(CultureInfo.CurrentUICulture, Strings.MotionDetectionAtRegularIntervalStopped);
                    // No format provider is passed here, so the current culture is used.
                    string message = string.Format(Strings.CameraX_LogFormat, Camera.Settings.DisplayName, stopMsg);
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(message, LogEntryType.Information)));
                    // The start action is set before the new thread exists, so
                    // StartScheduledMonitoring finds it in place.
                    SetStartAction(ActionStartType.ApplicationRegistered);
                    // StartScheduledMonitoring runs on a new thread and this handler returns
                    // without waiting for it. A new Thread is a foreground thread by default, so
                    // it can keep the process alive until it ends.
                    var thr = new Thread(StartScheduledMonitoring);
                    thr.Start();
                    break;

                // A CaptureSettingsChanged stop type does nothing here; only the None case handles
                // a settings change. CameraDisplayNameChanged also does nothing, whereas the
                // recording handler logs it.
                case ActionStopType.CaptureSettingsChanged:
                case ActionStopType.CameraDisplayNameChanged:
                default:
                    break;
            }
        }
    }
}
