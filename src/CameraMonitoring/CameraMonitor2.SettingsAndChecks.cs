/*
 * Checks and applies a camera's settings. ApplySettings compares the incoming settings with the
 * current ones, logs display-name and monitoring changes, and asks the user before it interrupts
 * running monitoring, recording or broadcasting. It then restarts actions when the licence state
 * has changed, handles the FTP profile and passes the settings to the base class last. A second
 * group of methods decides whether an action may start by checking the media folder and the
 * temporary working folder for network availability, access and free space, and can show a dialog
 * that opens the matching settings tab. Helpers build camera log entries, some with clickable
 * links, and keep the camera's next-start action flags.
 */
namespace CameraMonitoring
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using ApplicationHost;
    using ApplicationSettings;
    using AppEventLog;
    using BackgroundServices;
    using CameraLogs;
    using Cameras;
    using Cameras.Gdip;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using FtpTransferCore;
    using Helpers;
    using Licensing;
    using Monitoring2;
    using Resources2;
    using SecurityMonitorPro;
    using StringResource = SecurityMonitorPro.StringResource;
    using SettingsContract;
    using DSUtilities;
    using DSUtilities.IO;
    using NativeMethods = SecurityMonitorPro.NativeMethods;


    internal sealed partial class CameraMonitor2 : CameraMonitorBase
    {
        /// <summary>
        /// Applies newSettings on top of the current Settings. Every comparison here reads the
        /// current Settings before base.ApplySettings runs at the end. If the user declines the
        /// confirmation, the method returns early, and the display-name step and the
        /// captureFailureLogged reset have already run by then.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ApplySettings(ICameraSettings newSettings)
        {
            if (newSettings == null)
            {
                throw new ArgumentNullException(StringLookup.GetString(3370));
            }

            // This is true only when the critical capture settings are equal and
            // IsAudioDeviceChanged also returns true. IsAudioDeviceChanged returns true for any
            // non-USB capture and, for USB capture, only when the audio device settings are equal.
            // When the value is false, the failure flag is reset and a confirmation is asked if
            // actions are running.
            var criticalSettingsChange = Settings.CaptureSettings.CriticalSettingsEquals(newSettings.CaptureSettings) && IsAudioDeviceChanged(newSettings);

            // The names are compared ordinally, so a change in letter case alone counts as a
            // rename.
            if (string.CompareOrdinal(Settings.DisplayName, newSettings.DisplayName) != 0)
            {
                AppEventLog.Factory.Instance.GetEventLog().AddEntry(CreateCameraLogEntry(string.Format(StringLookup.GetString(3396), Settings.DisplayName, StringResource.Strings.CameraDisplayNameUpdated, newSettings.DisplayName), AppEventLog.LogEntryType.Information));

                // The new recording folder becomes a sibling of the old one, named after the new
                // display name. For example, "D:\Rec\Cam1" renamed to "Front" becomes
                // "D:\Rec\Front". When GetDirectoryName returns null, as for a root path,
                // RecordingFolder is left as supplied.
                var cameraRecFolderPath = Path.GetDirectoryName(Settings.RecordingFolder);
                if (cameraRecFolderPath != null)
                {
                    newSettings.RecordingFolder = Path.Combine(cameraRecFolderPath, newSettings.DisplayName);
                }

                // Records the rename as the stop reason for whatever is stopped afterwards.
                SetStopType(ActionStopType.CameraDisplayNameChanged);
            }

            if (!criticalSettingsChange)
            {
                // Clears the flag so that a later capture failure is logged again under the new
                // settings.
                captureFailureLogged = false;
            }

            // The message is non-empty only while the camera is monitoring, recording or
            // broadcasting, so the dialog appears only when something would be interrupted.
            var message = GetPendingActionsMessage(Camera);
            if (!string.IsNullOrEmpty(message) && !criticalSettingsChange)
            {
                // If user doesn't want to stop the actions, then just return without saving settings
                if (ConfirmRestartActions(message) != DialogResult.Yes)
                {
                    return;
                }
            }

            if (MonitoringStatus == MonitoringState.Watching)
            {
                // The change is logged only while the camera is watching and the critical
                // monitoring settings differ.
                if (!Settings.MonitoringSettings.CriticalSettingsEquals(newSettings.MonitoringSettings))
                {
                    LogMonitoringActionChange(newSettings);
                }
            }

            // Reads the disabled state from the camera's current settings and compares it with the
            // incoming state, so that capture is started or stopped only on a real transition.
            var wasCameraDisabled = ((CameraSettingsDecor)Camera.Settings).Disabled;
            var cameraDisabled = newSettings.Disabled;

            // if user is going to enable camera
            if (wasCameraDisabled && !cameraDisabled)
            {
                this.StartCaptureIfAllowed(newSettings);
            }
            // if user is going to disable camera
            else if (!wasCameraDisabled && cameraDisabled)
            {
                // The incoming settings are disabled, so capture is not started and a running
                // camera's activity is stopped.
                this.StartCaptureIfAllowed(newSettings);
            }
            else
            {
                // When enabled stays unchanged, capture is re-evaluated only if the feature was
                // enabled earlier but the licence is no longer valid.
                if (this.isFeatureEnabled && !LicenseService.Instance2().LicenseValid())
                {
                    this.StartCaptureIfAllowed(newSettings);
                }
            }

            // Runs after the capture decisions. It acts only when the licence has become valid
            // while the feature flag is still off.
            RestartAffectedActions();

            // Profile ids are compared case-insensitively. A new id clears ftpUploadReset and is
            // stored for the next comparison, while an unchanged id aborts any transfer that is
            // still running.
            if (string.Compare(newSettings.FtpUploadSettings.FtpProfileId, this.ftpProfileId, StringComparison.OrdinalIgnoreCase) != 0)
            {
                this.ftpUploadReset = false;
                this.ftpProfileId = newSettings.FtpUploadSettings.FtpProfileId;
            }
            else
            {
                // If profile hasn't changed, then abort the running FTP transfer
                if (this.ftpClient != null && this.ftpClient.IsBusy)
                {
                    this.ftpClient.AbortTransfer();
                }
            }

            base.ApplySettings(newSettings);
        }

        /// <summary>
        /// Builds a log line that describes the new monitoring mode and its actions. Motion
        /// detection lists only the actions, while any other type also includes the interval
        /// string. The text is then wrapped in a format that carries the camera's display name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LogMonitoringActionChange(ICameraSettings newSettings)
        {
            var actionList = GetMonitoringActionsText(newSettings);
            var monitoringSettings = newSettings.MonitoringSettings;
            var monitoringMessage = monitoringSettings.MonitoringType == MonitoringType.MotionDetection
                ? string.Format(StringResource.Strings.MonitoringActionChangedToMotionDetection, actionList)
                : string.Format(StringResource.Strings.MonitoringActionChangedToRegularInterval, monitoringSettings.IntervalString, actionList);

            var message = string.Format(StringLookup.GetString(2252), newSettings.DisplayName, monitoringMessage);
            LogCameraEvent(message);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LogCameraEvent(string message)
        {
            // The entry is tied to the camera by the Id in the current Settings, not by the id in
            // the incoming settings.
            AppEventLog.Factory.Instance.GetEventLog().AddEntry(LogEntryFactory.CreateEntry(message, AppEventLog.LogEntryType.Information, ((CameraSettingsDecor)this.Settings).Id));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DialogResult ConfirmRestartActions(string actions)
        {
            // Joins the lead text, a line break, the list of running actions and the closing
            // question into one message for the dialog.
            var question = string.Format(StringLookup.GetString(2186), new object[]
            {
                StringResource.Strings.ActionsRunningForCamera_RestartActionMsg,
                Environment.NewLine,
                actions,
                StringResource.Strings.StopActionAndChangeSettingQuestion
            });

            // Returns the user's choice. ApplySettings treats anything other than Yes as a refusal
            // and leaves the settings unapplied.
            return DialogHelper.ShowConfirmationDialogWithDetails(question, 
                StringResource.Strings.ActionsRunningForCameraMsgTitle, MessageBoxIcon.Asterisk,
                ConfirmationDialogType.YesNo,
                StringResource.Strings.RestartActionsAfterChange);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsAudioDeviceChanged(ICameraSettings newSettings)
        {
            // Non-USB capture has no audio device to compare here, so it counts as matching.
            if (!IsUsbCameraCapture(newSettings))
            {
                return true;
            }

            // The cast in GetAudioDeviceSettings is reached only after IsUsbCameraCapture has
            // confirmed that the capture settings implement IUsbCameraCaptureSettings.
            var thisSettings = GetAudioDeviceSettings(this.Settings);
            return GetAudioDeviceSettings(newSettings).CriticalSettingsEquals(thisSettings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsUsbCameraCapture(ICameraSettings settings)
        {
            var captureSettings = settings.CaptureSettings as IUsbCameraCaptureSettings;
            return captureSettings != null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IAudioDeviceSettings GetAudioDeviceSettings(ICameraSettings settings)
        {
            // This cast expects the concrete UsbCameraCaptureSettings type, so callers must first
            // check with IsUsbCameraCapture.
            return ((UsbCameraCaptureSettings)settings.CaptureSettings).AudioDeviceSettings;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RaiseAudioDeviceFailure()
        {
            // Formats the failure text with the camera's display name, then attaches a link to the
            // part of the text that matches the link string. Clicking that link runs an
            // AudioDeviceLinkCommand.
            var errorMessage = string.Format(StringLookup.GetString(2252), 
                Camera.Settings.DisplayName, StringResource.Strings.CameraManager_AudioDeviceFailedMessage);

            this.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(this.CreateCameraLogEvent(errorMessage, AppEventLog.LogEntryType.Information,
                new List<AppEventLog.LinkInfo>
                {
                    CreateLinkInfo(errorMessage, StringResource.Strings.CameraManager_AudioDeviceFailedMessageLinkPart, new AudioDeviceLinkCommand(), null)
                })));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetDriveVolumeLabel(string rootFolder)
        {
            string driveLabel = string.Empty;

            // Network paths return a fixed message instead of a volume label.
            if (NativeMethods.IsNetworkDrive(rootFolder))
            {
                return StringResource.Strings.NetworkFolderMessage;
            }

            // Finds the drive whose root name matches the folder's root, ignoring case. The first
            // readable label ends the search.
            foreach (var drive in DriveInfo.GetDrives().Where(x => x.Name.Equals(Path.GetPathRoot(rootFolder), StringComparison.OrdinalIgnoreCase)))
            {
                try
                {
                    // VolumeLabel can throw for drives that are not ready or not accessible. Each
                    // of the three exceptions caught below returns an empty label instead of
                    // failing.
                    driveLabel = drive.VolumeLabel;
                    break;
                }
                catch (IOException)
                {
                    return driveLabel;
                }
                catch (UnauthorizedAccessException)
                {
                    return driveLabel;
                }
                catch (System.Security.SecurityException)
                {
                    return driveLabel;
                }
            }

            return driveLabel;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RestartAffectedActions()
        {
            // Acts only on a change from unlicensed to licensed. At the end the flag is refreshed
            // from the licence service, so the block does not run again on the next apply.
            if (!this.isFeatureEnabled && LicenseService.Instance2().LicenseValid())
            {
                // Monitoring is only stopped here, and its stop handler starts it again for the
                // application-registered reason; recording is stopped and restarted here. The two
                // are checked as alternatives, as in GetPendingActionsMessage.
                if (Camera.MonitoringStatus == MonitoringState.Watching)
                {
                    this.SetStopAction(ActionStopType.ApplicationRegistered);
                    Camera.StopMonitoring();
                }
                else if (Camera.RecordingStatus == RecordingState.Recording)
                {
                    this.SetStopType(ActionStopType.ApplicationRegistered);
                    Camera.StopRecording();

                    this.SetStartType(ActionStartType.ApplicationRegistered);
                    Camera.StartRecording();
                }

                // Broadcasting is checked on its own, not as an alternative to monitoring or
                // recording, and is stopped and started again with the application's close and
                // open reasons.
                if (Camera.BroadcastingStatus == BroadcastingState.Broadcasting)
                {
                    this.StopAction = ActionStopType.ApplicationRegistered;
                    Camera.StopBroadcasting(ReasonForStoppingBroadcasting.ApplicationClosing);

                    this.StartAction = ActionStartType.ApplicationRegistered;
                    Camera.StartBroadcasting(ReasonForStartingBroadcasting.ApplicationOpening);
                }

                this.isFeatureEnabled = LicenseService.Instance2().LicenseValid();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StopCameraActivity()
        {
            // Monitoring and recording are treated as alternatives, as in
            // GetPendingActionsMessage. Broadcasting is stopped separately with the error reason.
            if (Camera.MonitoringStatus == MonitoringState.Watching)
            {
                Camera.StopMonitoring();
            }
            else if (Camera.RecordingStatus == RecordingState.Recording)
            {
                Camera.StopRecording();
            }

            if (Camera.BroadcastingStatus == BroadcastingState.Broadcasting)
            {
                Camera.StopBroadcasting(ReasonForStoppingBroadcasting.Error);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetMonitoringActionsText(ICameraSettings settings)
        {
            // Trims any trailing periods so the action list can be embedded in a sentence that
            // adds its own punctuation.
            return settings.MonitoringSettings.GetActions().TrimEnd('.');
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static AppEventLog.LinkInfo CreateLinkInfo(string linkLabel, string linkText, AppEventLog.ICommand command, AppEventLog.CommandArgs commandArgs)
        {
            var linkInfo = new AppEventLog.LinkInfo();
            // Start is the ordinal position of linkText inside linkLabel. For example, the label
            // "Audio device failed. Fix" with linkText "Fix" gives Start 21 and Length 3. If
            // linkText does not occur in the label, IndexOf returns -1.
            linkInfo.Start = linkLabel.IndexOf(linkText, StringComparison.Ordinal);
            linkInfo.Length = linkText.Length;
            linkInfo.Command = command;
            linkInfo.CommandArgs = commandArgs;

            return linkInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private EventLogEntry CreateCameraLogEntry(string label, AppEventLog.LogEntryType entryType)
        {
            return LogEntryFactory.CreateEntry(label, entryType, ((CameraSettingsDecor)Camera.Settings).Id);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private CameraLogEntry CreateCameraLogEvent(string label, AppEventLog.LogEntryType entryType, IEnumerable<AppEventLog.LinkInfo> commandLinkList)
        {
            return LogEntryFactory.CreateEntryWithLinks(label, entryType, commandLinkList, ((CameraSettingsDecor)Camera.Settings).Id);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private CameraLogEntry CreateCameraLogEventWithData(string label, AppEventLog.LogEntryType entryType, IEnumerable<AppEventLog.LinkInfo> commandLinkList, object data)
        {
            // Unlike the two helpers above, this one reads Id directly from Camera.Settings,
            // without a cast to CameraSettingsDecor.
            return LogEntryFactory.CreateEntryWithLinksAndData(label, entryType, commandLinkList, Camera.Settings.Id, data);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetPendingActionsMessage(ICameraProperties camera)
        {
            // Adds one formatted line per running action. Recording is listed only when monitoring
            // is not watching, and broadcasting is listed independently. An idle camera yields an
            // empty string.
            var myString = string.Empty;

            if (camera.MonitoringStatus == MonitoringState.Watching)
            {
                myString += string.Format(StringLookup.GetString(3432), StringResource.Strings.FormManager_MonitoringAction, Environment.NewLine);
            }
            else if (camera.RecordingStatus == RecordingState.Recording)
            {
                myString += string.Format(StringLookup.GetString(3432), StringResource.Strings.FormManager_RecordingAction, Environment.NewLine);
            }

            if (camera.BroadcastingStatus == BroadcastingState.Broadcasting)
            {
                myString += string.Format(StringLookup.GetString(3432), StringResource.Strings.FormManager_BroadcastingAction, Environment.NewLine);
            }

            return myString;
        }

        /// <summary>
        /// ActionToStartNextTime is a flag set. This OR adds the given bits and keeps any bits that
        /// were already set, while the method below replaces the whole set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddActionToStartNextTime(CameraAction action)
        {
            ((CameraSettingsDecor)Camera.Settings).ActionToStartNextTime |= action;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetActionToStartNextTime(CameraAction action)
        {
            ((CameraSettingsDecor)Camera.Settings).ActionToStartNextTime = action;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private CameraAction GetActionToStartNextTime()
        {
            return ((CameraSettingsDecor)Camera.Settings).ActionToStartNextTime;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemoveActionToStartNextTime(CameraAction action)
        {
            // XOR clears the bits only because HasFlag has confirmed that all of them are set. For
            // example, removing Monitoring from Monitoring|Recording leaves Recording. An action
            // value of zero passes HasFlag and the XOR then changes nothing.
            if (((CameraSettingsDecor)Camera.Settings).ActionToStartNextTime.HasFlag(action))
            {
                ((CameraSettingsDecor)Camera.Settings).ActionToStartNextTime ^= action;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsActionLimitedInTrial()
        {
            // When the feature is enabled, no reminder dialog appears. Otherwise the result of the
            // purchase reminder decides.
            return IsFeatureEnabled() || DialogHelper.ShowPurchaseReminder(PurchaseReminderType.StartingActionsLimitedInTrialVersion);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool CanStartActionInternal(bool showErrorMsg, CameraAction action)
        {
            // Checks folder access, where CanStartAction checks free space. Broadcasting, and any
            // action not listed, needs no folder check.
            switch (action)
            {
                case CameraAction.Broadcasting:
                    return true;
                case CameraAction.Monitoring:
                    // The media folder matters for monitoring only if monitoring writes video or
                    // photos.
                    if (Camera.Settings.MonitoringSettings.EnableVideoRecording ||
                        Camera.Settings.MonitoringSettings.EnableTakePhoto)
                    {
                        if (!this.CanWriteMediaFolder(showErrorMsg, action))
                        {
                            return false;
                        }
                    }

                    // E-mail notification depends on the temporary working folder, so access to
                    // that folder is checked.
                    if (Camera.Settings.MonitoringSettings.EnableEmailNotification &&
                        !CheckTempFolderAccess(showErrorMsg))
                    {
                        return false;
                    }

                    return true;
                case CameraAction.Recording:
                case CameraAction.TakePhotoFromMedia:
                    return this.CanWriteMediaFolder(showErrorMsg, action);
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CanStartAction(bool showErrorMsg, CameraAction action)
        {
            // Checks free space instead of access. Monitoring needs space in the recording folder
            // only when it writes video or photos, and space in the temporary folder only when
            // e-mail notification is on.
            switch (action)
            {
                case CameraAction.Broadcasting:
                    return true;
                case CameraAction.Monitoring:
                    if (Camera.Settings.MonitoringSettings.EnableVideoRecording ||
                        Camera.Settings.MonitoringSettings.EnableTakePhoto)
                    {
                        if (!this.CanWriteRecordingFolder(showErrorMsg))
                        {
                            return false;
                        }
                    }

                    if (Camera.Settings.MonitoringSettings.EnableEmailNotification &&
                        !CheckTempFolderFreeSpace(showErrorMsg))
                    {
                        return false;
                    }

                    return true;
                case CameraAction.Recording:
                case CameraAction.TakePhotoFromMedia:
                    return this.CanWriteRecordingFolder(showErrorMsg);
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckTempFolderAccess(bool showErrorMsg)
        {
            var temporaryDirPath = SettingsProvider.GetInstance().ReadSettings().GeneralSettings.TemporaryWorkingFolder;
            // Only an AccessDenied result fails this check. Any other validation result lets the
            // action start.
            DirectoryValidationResult result = IOFactory.Instance.CreateDirectoryValidator().Validate(temporaryDirPath, true, true);
            if (result.DirectoryValidationResultType != DirectoryValidationResultType.AccessDenied)
            {
                return true;
            }

            string msgBoxTitle = StringResource.Strings.Temporary_Folder_Access_Denied;
            string msgBoxMsg = string.Format(CultureInfo.InvariantCulture, StringLookup.GetString(2186), new object[]
                               {
                                   StringResource.Strings.UnableToStartMonitoring,
                                   Environment.NewLine,
                                   StringResource.Strings.AccesstoTemporaryWorking_folder_is_denied,
                                   StringResource.Strings.WhatWouldYouLikeToDo
                               });

            // With showErrorMsg false, the check returns false silently, so background callers can
            // test access without any UI.
            if (showErrorMsg)
            {
                DialogHelper.ShowConnectionCheckDialog(temporaryDirPath, msgBoxMsg, msgBoxTitle, SettingsForm.ApplicationSettingsTab.Advanced);
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckTempFolderFreeSpace(bool showErrorMsg)
        {
            var temporaryDirPath = SettingsProvider.GetInstance().ReadSettings().GeneralSettings.TemporaryWorkingFolder;
            // Less than Constants.OneGb of free space fails the check. Exactly that amount passes
            // here, while IsDiskSpaceLow, which uses <=, would report the same amount as low.
            if (GetFreeDiskSpace(temporaryDirPath) < Constants.OneGb)
            {
                if (showErrorMsg)
                {
                    DialogHelper.ShowFolderCheckDialog(SettingsForm.ApplicationSettingsTab.Advanced, temporaryDirPath);
                }
                return false;
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static ulong GetFreeDiskSpace(string folderPath)
        {
            return IOFactory.Instance.CreateDirectoryValidator().GetFreeDiskSpace(folderPath);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsDiskSpaceLow(string mediaFolderPath)
        {
            return (GetFreeDiskSpace(mediaFolderPath) <= Constants.OneGb);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReportFolderAccessFailure(CameraAction action, SettingsForm.ApplicationSettingsTab tabToOpen, string mediaFolderPath)
        {
            // Only monitoring and recording write a low-disk-space log entry. For other actions
            // only the notification is queued.
            if (action == CameraAction.Monitoring)
            {
                var settingType = StringResource.Strings.Monitoring;
                LogLowDiskSpace(mediaFolderPath, settingType, tabToOpen);
            }
            else if (action == CameraAction.Recording)
            {
                var settingType = StringResource.Strings.Video_recording;
                LogLowDiskSpace(mediaFolderPath, settingType, tabToOpen);
            }

            // The notification is keyed by the drive root. When GetPathRoot returns null, nothing
            // is queued.
            var root = Path.GetPathRoot(mediaFolderPath);
            if (root != null)
            {
                QueueLowDiskSpaceNotification(tabToOpen, root);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsFolderInaccessible(string mediaFolderPath)
        {
            var result = IOFactory.Instance.CreateDirectoryValidator().Validate(mediaFolderPath, true, true);
            return result.DirectoryValidationResultType == DirectoryValidationResultType.AccessDenied;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CanWriteMediaFolder(bool showErrorMsg, CameraAction action)
        {
            string mediaFolderPath = Camera.Settings.RecordingFolder;
            string msgBoxTitle = StringResource.Strings.Media_Folder_Access_Denied;

            // The availability check runs only for network paths. Local paths go straight to the
            // access check below.
            if (NativeMethods.IsNetworkDrive(mediaFolderPath) && IsRecordingFolderUnavailable())
            {
                if (showErrorMsg)
                {
                    // Picks the text for the action. Broadcasting and other unlisted actions get
                    // an empty message.
                    var msg = GetActionFailureMessage(action);
                    DialogHelper.ShowNetworkFolderError(msg, mediaFolderPath, SettingsForm.ApplicationSettingsTab.VideoAndPhoto);
                }

                return false;
            }

            if (IsFolderInaccessible(mediaFolderPath))
            {    
                if (showErrorMsg)
                {
                    var msg = GetAccessDeniedMessage(action);
                    DialogHelper.ShowConnectionCheckDialog(mediaFolderPath, msg, msgBoxTitle, SettingsForm.ApplicationSettingsTab.VideoAndPhoto);
                }
                return false;
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetActionFailureMessage(CameraAction action)
        {
            if (action == CameraAction.Recording)
            {
                return BuildFailureMessage(StringResource.Strings.UnableToStartRecording);
            }

            if (action == CameraAction.Monitoring)
            {
                return BuildFailureMessage(StringResource.Strings.UnableToStartMonitoring);
            }

            if (action == CameraAction.TakePhotoFromMedia)
            {
                return BuildFailureMessage(StringResource.Strings.UnableToStartTakePhoto);
            }

            // Actions other than recording, monitoring and taking a photo produce no failure text.
            return string.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string BuildFailureMessage(string message)
        {
            // Joins the action's failure line, the unavailable-folder text and the network hint,
            // separated by line breaks, into one message.
            return String.Format(StringLookup.GetString(3450), new[]
                                                                                         {
                                                                                             message, Environment.NewLine,
                                                                                             StringResource.Strings.MediaFolderIsNotAvailable, Environment.NewLine,
                                                                                             StringResource.Strings.PleaseCheckYourNetworkConnectionOrSelectADifferentFolder
                                                                                         });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetAccessDeniedMessage(CameraAction action)
        {
            if (action == CameraAction.Recording)
            {
                return BuildAccessDeniedMessage(StringResource.Strings.UnableToStartRecording);
            }

            if (action == CameraAction.Monitoring)
            {
                return BuildAccessDeniedMessage(StringResource.Strings.UnableToStartMonitoring);
            }

            if (action == CameraAction.TakePhotoFromMedia)
            {
                return BuildAccessDeniedMessage(StringResource.Strings.UnableToStartTakePhoto);
            }

            // Like GetActionFailureMessage, this returns an empty string for actions it does not
            // list.
            return string.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string BuildAccessDeniedMessage(string message)
        {
            // Has the same layout as BuildFailureMessage, but states that access is denied and
            // ends with a question instead of a network hint.
            return string.Format(CultureInfo.InvariantCulture, StringLookup.GetString(3450),
                                        new[]
                                        {
                                            message, 
                                            Environment.NewLine,
                                            StringResource.Strings.AccessToMediaFolderIsDenied,
                                            Environment.NewLine,
                                            StringResource.Strings.WhatWouldYouLikeToDo
                                        });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CanWriteRecordingFolder(bool showErrorMsg)
        {
            var recordingFolder = Camera.Settings.RecordingFolder;
            // Uses the same threshold as CheckTempFolderFreeSpace. A free space below
            // Constants.OneGb fails, and only then is the dialog for the Video and Photo tab
            // offered.
            if (GetFreeDiskSpace(recordingFolder) < Constants.OneGb)
            {
                if (showErrorMsg)
                {
                    DialogHelper.ShowFolderCheckDialog(SettingsForm.ApplicationSettingsTab.VideoAndPhoto, recordingFolder);
                }

                return false;
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IAutoFileDeletionSettings CreateAutoFileDeletionSettings()
        {
            // Copies the folder path, age threshold and free-space threshold from the general
            // media file settings into a new deletion settings object.
            IMediaFileSettings mediaFileSettings = SettingsProvider.GetInstance().ReadSettings().GeneralSettings.MediaFileSettings;

            var iSetting = new AutoFileDeletionSettings();
            iSetting.TargetFolderPath = mediaFileSettings.RecordingFolderPath;
            iSetting.MaxFileAgeInDays = mediaFileSettings.MaxFileAgeInDaysThreshold;
            iSetting.MinFreeDiskSpace = mediaFileSettings.MinFreeDiskSpaceThreshold;

            // Each deletion mode maps to exactly one deletion criterion. A mode value outside the
            // listed cases throws ArgumentOutOfRangeException instead of returning partly filled
            // settings.
            switch (mediaFileSettings.DeletionMode)
            {
                case MediaFileDeletionMode.None:
                    iSetting.DeletionCriteria = AutoFileDeletionCriteria.None;
                    break;
                case MediaFileDeletionMode.All:
                    iSetting.DeletionCriteria = AutoFileDeletionCriteria.All;
                    break;
                case MediaFileDeletionMode.FileAge:
                    iSetting.DeletionCriteria = AutoFileDeletionCriteria.MaxFileAge;
                    break;
                case MediaFileDeletionMode.DiskSpaceThreshold:
                    iSetting.DeletionCriteria = AutoFileDeletionCriteria.MinSpaceThreshold;
                    break;
                case MediaFileDeletionMode.FolderSize:
                    iSetting.DeletionCriteria = AutoFileDeletionCriteria.MaxFolderSize;
                    break;
                case MediaFileDeletionMode.FilesCount:
                    iSetting.DeletionCriteria = AutoFileDeletionCriteria.MaxFilesCount;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return iSetting;
        }
    }
}
