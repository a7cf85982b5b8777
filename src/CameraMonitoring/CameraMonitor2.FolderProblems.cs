/*
 * Builds the error log entries and queued notifications this camera monitor raises when its
 * recording folder or temporary working folder has low disk space, denied access or is
 * unreachable, and builds the overlay text settings that mark a trial version. Each Log or Handle
 * method picks localized text by settings tab and by whether the path is UNC, attaches clickable
 * links (disk cleanup, change permissions, open a settings tab, check connection) and raises the
 * entry through RaiseWriteLogEntryEvent. Most also queue a notification through
 * NotificationManager, and some notifications receive a static check such as HasEnoughDiskSpace or
 * IsRecordingFolderValid in their constructor. Dispose detaches network, FTP profile and timer
 * handlers before calling the base Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using AppEventLog;
using AppNotificationManager;
using AppNotificationManager.Notifications;
using Application;
using Cameras;
using Cameras.Settings;
using DSUtilities;
using DSUtilities.IO;
using Logging;
using Media;
using Monitoring2;
using RecordingSupport;
using SecurityMonitorPro;
using SecurityMonitorPro.SettingsForm;
using SecurityMonitorPro.StringResource;
using Storage;

namespace CameraMonitoring
{
    sealed partial class CameraMonitor2 : CameraMonitorBase
    {
        #region Private Methods

        #region Checks Related
        /// <summary>
        /// Logs that an action did not start because of low space on the drive holding mediaFolder.
        /// If Path.GetPathRoot returns null, nothing is logged. For a local folder such as
        /// "d:\Media" the root "d:\" becomes "D:\" and then "D:", which goes into the message and
        /// the cleanup link. A UNC root such as "\\host\share" is only uppercased.
        /// </summary>
        private void LogLowDiskSpace(string mediaFolder, string disk, ApplicationSettingsTab mode)
        {
            string pathRoot = Path.GetPathRoot(mediaFolder);

            if (pathRoot == null)
            {
                return;
            }

            // GetSelectDriveMessage throws for any tab except VideoAndPhoto and Advanced, so mode
            // must be one of those two.
            string diskType = GetSelectDriveMessage(mode);
            string truncatedMediaFolder = pathRoot.ToUpper();
            string pathType = GetDriveVolumeLabel(Path.GetFullPath(truncatedMediaFolder));
            // A null or empty volume label falls back to the generic local disk text.
            string realPathType = string.IsNullOrEmpty(pathType) ? Strings.Local_Disk : pathType;
            // UNC roots are not trimmed, because Trim('\\') would also strip their leading double
            // backslash.
            truncatedMediaFolder = mediaFolder.IsUncPath() ? truncatedMediaFolder : truncatedMediaFolder.Trim('\\');
            string mainMessage = string.Format(Strings.ActionWasNotStartedDueToLowDiskSpaceOn, disk);
            // The UNC and local templates take different argument lists. Only the local one names
            // the drive letter and asks for a disk cleanup.
            string eventMessage = mediaFolder.IsUncPath() ? string.Format(AppLocalization.CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0__and_0__1__please_message_2_, Settings.DisplayName, mainMessage, realPathType, Strings.PleaseMessage, diskType) : string.Format(AppLocalization.CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0__and_0__drive__1____please_perform_disk_cleanup_0__using_windows_explorer_on__drive__1_2_Then__2__or_3_, Settings.DisplayName, mainMessage, realPathType, truncatedMediaFolder, Strings.PleasePerformDiskCleanUP, diskType);

            if (mediaFolder.IsUncPath())
            {
                // A network share cannot get a disk cleanup link, so the entry carries only the
                // link that opens the given settings tab at pathRoot.
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(eventMessage, LogEntryType.Error, new[] { LogEntryFactory.CreateLinkInfo(eventMessage, diskType, new FolderOpenAction(), new SettingsTabCommandArgs(mode, true, pathRoot)) })));
                return;
            }

            // Local drives get two links in this order: disk cleanup on the trimmed drive, then
            // the settings tab link.
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(eventMessage, LogEntryType.Error, new[] { LogEntryFactory.CreateLinkInfo(eventMessage, Strings.DiskCleanUP, new DiskCleanupCommand(), new DiskCleanupArgs(truncatedMediaFolder)), LogEntryFactory.CreateLinkInfo(eventMessage, diskType, new FolderOpenAction(), new SettingsTabCommandArgs(mode, true, pathRoot)) })));
        }

        /// <summary>
        /// Formats the "select a different drive" prompt with the name of the settings tab that
        /// holds the folder.
        /// </summary>
        private static string GetSelectDriveMessage(ApplicationSettingsTab mode)
        {
            switch (mode)
            {
                case ApplicationSettingsTab.VideoAndPhoto:
                    return string.Format(Strings.SelectDifferentDriveMessage, Strings.VideoAndPhotoSettingsMessage);
                case ApplicationSettingsTab.Advanced:
                    return string.Format(Strings.SelectDifferentDriveMessage, Strings.AdvancedSettingsMessage);
                default:
                    throw new ArgumentOutOfRangeException("mode");
            }
        }

        /// <summary>
        /// Queues a low disk space notification for folder. The notification's constructor receives
        /// HasEnoughDiskSpace, which checks the folder's free space again.
        /// </summary>
        private static void QueueLowDiskSpaceNotification(ApplicationSettingsTab mode, string folder)
        {
            string path = GetDriveVolumeLabel(Path.GetFullPath(folder));

            string pathType = string.IsNullOrEmpty(path) ? Strings.Local_Disk : path;

            // Same trimming rule as LogLowDiskSpace: local paths lose their leading and trailing
            // backslashes, and UNC paths keep them.
            folder = folder.IsUncPath() ? folder : folder.Trim('\\');

            // For local folders, the display text becomes the DriveXFolderY combination of the
            // volume label and the trimmed folder. UNC folders show only the label or the local
            // disk fallback.
            pathType = !folder.IsUncPath() ? string.Format(CultureInfo.CurrentUICulture,CommonStrings.DriveXFolderY,pathType, folder) : pathType;

            var notificationMessage = string.Format(CultureInfo.CurrentUICulture, Strings.PreviousActionNotStartedDueToLowDiskSpaceMessage, pathType, Environment.NewLine);

            // The link has empty message and link text. It carries a DiskCleanupCommand with the
            // tab and the uppercased folder in DiskSpaceCommandArgs.
            Notification notification = new LowDiskSpaceNotification(HasEnoughDiskSpace, folder)
            {
                Category = NotificationCategory.Error,
                Message = LogEntryFactory.CreateMessage(notificationMessage, LogEntryType.Error, new[] { CreateLinkInfo(string.Empty, string.Empty, new DiskCleanupCommand(), new DiskSpaceCommandArgs(mode, folder.ToUpper())) })
            };
            NotificationManager.QueueNotification(notification);
        }

        /// <summary>
        /// Logs that the action named folderName did not start because of folder. When enoughSpace
        /// is true, the text says the folder is not accessible and the entry has only a settings
        /// link. When it is false, the text says access is denied and asks for a permission change.
        /// </summary>
        private void LogAccessDenied(string folderName, string folder, string uniqueFolderPath, ApplicationSettingsTab mode, bool enoughSpace)
        {
            string driveName = GetSelectFolderMessage(mode);

            var eventMessage = enoughSpace
                ? string.Format(AppLocalization.CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0__and_0__drive__1_____then__2__or_3__, Settings.DisplayName, Strings.Action, folderName, Strings.WasNotStartedSince, folder, Strings.CameraManager_IsNotAccessible, Strings.PleaseMessage, driveName)
                : string.Format(AppLocalization.CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0_and_0__folder___1__is_not_started_due_to_no_access_to_drive__2_____on_the_camera_located_at__3_______Please_change_theirs_permissions___or_4__then__5__or_6__, Settings.DisplayName, Strings.Action, folderName, Strings.WasNotStartedSinceAccessTo, folder, Strings.IsDenied, Strings.PleaseChangeItsPermissionsMessage, Strings.Or, driveName);

            // The settings link is built once and used in both branches. It opens the tab at
            // uniqueFolderPath, not at folder.
            var linkInformation = LogEntryFactory.CreateLinkInfo(eventMessage, driveName, new FolderOpenAction(), new SettingsTabCommandArgs(mode, true, uniqueFolderPath));

            if (enoughSpace)
            {
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(eventMessage, LogEntryType.Error, new[] { linkInformation })));
                return;
            }

            // In the denied case the change-permissions link comes first, then the settings link.
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(eventMessage, LogEntryType.Error, new[] { LogEntryFactory.CreateLinkInfo(eventMessage, Strings.ChnageItsPermission, new ChangePermissionsCommand(), new ChangePermissionsArgs(uniqueFolderPath)), linkInformation })));
        }

        /// <summary>
        /// Unlike GetSelectDriveMessage, returns resource strings as they are, without formatting.
        /// It throws for any other tab in the same way.
        /// </summary>
        private static string GetSelectFolderMessage(ApplicationSettingsTab mode)
        {
            switch (mode)
            {
                case ApplicationSettingsTab.VideoAndPhoto:
                    return Strings.SelectDifferentFolderFromVideoAndPhotoSettings;
                case ApplicationSettingsTab.Advanced:
                    return Strings.SelectDifferentFolderFromAdvancedSettings;
                default:
                    throw new ArgumentOutOfRangeException("mode");
            }
        }

        #endregion

        #region Trial Version Related

        /// <summary>
        /// Builds the settings for the overlay label that marks a trial version: a translucent
        /// black background (alpha 102) with green text at offset 8,15, enabled, at level 0 and
        /// flagged as a trial message.
        /// </summary>
        private static ITextLabelSettings CreateTrialLabelSettings()
        {
            var settings = SettingsFactory.Instance.CreateTextLabelSettings();

            settings.AlphaValue = 102;
            settings.BackColor = Color.Black;
            settings.ForeColor = Color.FromArgb(94, 247, 88);
            settings.RtfString = GetTrialRtfString();
            settings.X = 8;
            settings.Y = 15;
            settings.Enabled = true;
            // The font scaling factor is divided by the horizontal DPI scale. For example, at
            // ScaleFactorX 1.5 it becomes 0.04 / 1.5 ≈ 0.0267, and at 1.0 it stays 0.04.
            settings.FontSizeScalingFactor = 0.04 / DpiScaleFactors.ScaleFactorX;
            settings.IsTrialMessage = true;
            settings.Level = 0;

            return settings;
        }

        /// <summary>
        /// The trial tag text holds the product name and a line break, converted to RTF so the
        /// label keeps color and alignment.
        /// </summary>
        private static string GetTrialRtfString()
        {
            return ConvertToRtf(string.Format(Strings.TrialVersionTag, System.Windows.Forms.Application.ProductName, Environment.NewLine));
        }

        /// <summary>
        /// Detects a trial label by exact string equality with freshly generated RTF. This works
        /// only while ConvertToRtf returns the same text for the same input and the product name is
        /// unchanged.
        /// </summary>
        private static bool IsTrialLabel(IGenericTextLabelSettings textLabelSettings)
        {
            return textLabelSettings.RtfString.Equals(GetTrialRtfString());
        }

        #endregion

        #region Operation On Location Change Notifications and Log Messages

        /// <summary>
        /// Uses a short-lived RichTextBox, disposed by the using block, to turn plain text into RTF
        /// with the green color and centered alignment embedded.
        /// </summary>
        private static string ConvertToRtf(string text)
        {
            using (var rtfBox = new RichTextBox())
            {
                rtfBox.Text = text;
                rtfBox.ForeColor = Color.FromArgb(94, 247, 88);
                rtfBox.SelectionAlignment = HorizontalAlignment.Center;

                return rtfBox.Rtf;
            }
        }

        #endregion
        #endregion

        #region Public Methods

        #region Overrided
        /// <summary>
        /// Detaches this instance from the network utilities, from the static
        /// NetworkChange.NetworkAddressChanged event and from the FTP profile manager singleton. A
        /// static event keeps a reference to the handler's target, so without this step a disposed
        /// monitor would stay reachable and could still receive callbacks.
        /// </summary>
        public override void Dispose()
        {
            networkUtilities.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
            NetworkChange.NetworkAddressChanged -= OnNetworkAvailabilityChanged;
            FtpProfileManager.Instance.ProfileUpdated -= OnProfileUpdated;

            // Each timer has its Elapsed handler removed, then is stopped, closed and set to null.
            // The null checks make a second Dispose call skip the timers.
            if (folderCheckTimer != null)
            {
                folderCheckTimer.Elapsed -= OnUnregisteredLimitTimerElapsed;
                folderCheckTimer.Stop();
                folderCheckTimer.Close();
                folderCheckTimer = null;
            }

            if (diskCheckTimer != null)
            {
                diskCheckTimer.Elapsed -= OnTrialLimitElapsed;
                diskCheckTimer.Stop();
                diskCheckTimer.Close();
                diskCheckTimer = null;
            }

            if (scheduleTimer != null)
            {
                scheduleTimer.Elapsed -= OnTimerElapsed;
                scheduleTimer.Stop();
                scheduleTimer.Close();
                scheduleTimer = null;
            }

            base.Dispose();
        }
        #endregion
        #endregion

        #region Static Internal Methods

        #region Checks Related
        /// <summary>
        /// Passed to LowDiskSpaceNotification as its check. It casts the notification, so it throws
        /// InvalidCastException for any other type. It returns true only when free space is
        /// strictly greater than SpaceLimitToCheckDuringMonitoring; space equal to the limit still
        /// counts as low.
        /// </summary>
        private static bool HasEnoughDiskSpace(Notification notification)
        {
            var directoryValidator = IOFactory.Instance.CreateDirectoryValidator();

            var lowDiskSpaceNotification = ((LowDiskSpaceNotification)notification);

            var freeDiskSpace = directoryValidator.GetFreeDiskSpace(lowDiskSpaceNotification.FolderPath);

            return freeDiskSpace > ValidationInformation.SpaceLimitToCheckDuringMonitoring;
        }

        /// <summary>
        /// Casts to AccessDeniedNotification and validates its folder. Only an InvalidRootFolder
        /// result counts as denied; every other validation result returns true.
        /// </summary>
        private static bool IsFolderNotDenied(Notification notification)
        {
            return IOFactory.Instance.CreateDirectoryValidator().Validate(((AccessDeniedNotification)notification).FolderPath, true, true).DirectoryValidationResultType != DirectoryValidationResultType.InvalidRootFolder;
        }
        #endregion

        #region Trial Version Related
        /// <summary>
        /// Ignores its argument. Returns true when no camera in CameraManager.Cameras has an audio
        /// alarm running, including when the list is empty.
        /// </summary>
        private static bool IsNoAudioAlarmRunning(Notification notification)
        {
            return !CameraManager.Cameras.Any(IsCameraAudioAlarmRunning);
        }


        #endregion

        #region Operations On Camera Stop Locator Methods

        /// <summary>
        /// Fixed to the VideoAndPhoto tab. The log entry pairs the caller's gotoSettings command
        /// and its settings args with the change-permission text, and pairs command and commandArgs
        /// with the select-folder text.
        /// </summary>
        private void HandleMediaFolderAccessDenied(ICommand command, CommandArgs commandArgs, ICommand gotoSettings, CommandArgs settings)
        {
            var mode = ApplicationSettingsTab.VideoAndPhoto;

            var diskType = GetSelectFolderMessage(mode);

            // The log text is formatted with the invariant culture, while the notification text
            // below uses the current UI culture.
            var message = string.Format(CultureInfo.InvariantCulture, Strings.MediaRecordingStoppedCameraSettingsAccessToMediaFolderIsDeniedMessage, Camera.Settings.DisplayName,
                Strings.AllActionsWereStopped, Strings.AccessToMediaFolderIsDenied, Strings.PleaseChangeItsPermissionsMessage, Strings.Or, diskType);

            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(message, LogEntryType.Error, new[] { CreateLinkInfo(message, Strings.ChnageItsPermission, gotoSettings, settings), CreateLinkInfo(message, diskType, command, commandArgs) })));

            var mediaFolderMessage = string.Format(CultureInfo.CurrentUICulture, Strings.ActionStoppedForAccessDeniedMediaFolderMessage, Strings.MediaFolderMessage, Environment.NewLine, diskType);

            // The notification targets Settings.RecordingFolder regardless of the commandArgs
            // supplied for the log links.
            NotificationManager.QueueNotification(CreateAccessDeniedNotification(Settings.RecordingFolder,ApplicationSettingsTab.VideoAndPhoto, mediaFolderMessage));
        }

        /// <summary>
        /// Logs only when the recording folder has a path root, but always queues the low disk
        /// space notification.
        /// </summary>
        private void HandleRecordingDiskFull(ICommand command, CommandArgs commandArgs)
        {
            var diskType = GetSelectDriveMessage(ApplicationSettingsTab.VideoAndPhoto);

            var mediaDriveName = Path.GetPathRoot(Settings.RecordingFolder);

            if (mediaDriveName != null)
            {
                var driveType = GetDriveVolumeLabel(Path.GetFullPath(mediaDriveName));

                var driveName = string.IsNullOrEmpty(driveType) ? Strings.Local_Disk : driveType;

                // Example: "E:\Rec" has root "E:\", shown as "E:" after TrimEnd. A UNC recording
                // folder uses the shorter template without cleanup advice.
                var message = NativeMethods.IsUncPath(Settings.RecordingFolder) ?
                    string.Format(AppLocalization.CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0__and_0__1__please_message_2_, Strings.AllActionsWereStopped, Strings.InSuffiocientDiscSpaceOn, driveName, Strings.PleaseMessage, diskType) :
                    string.Format(AppLocalization.CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0__and_0__and_there_is_insuffiions_disk_sapce_exist_on__1__Drive_0____2_____please_perform_disk_cleanup_to_clear_up_some_space__for___Then__3__or_4__, Strings.AllActionsWereStopped, Strings.InSuffiocientDiscSpaceOn, driveName, mediaDriveName.TrimEnd('\\'), Strings.PleasePerform, Strings.DiskCleanUP, Strings.Or, diskType);

                // UNC folders get only the caller's settings link. Local folders get a disk
                // cleanup link on the untrimmed root first, then the settings link.
                LinkInfo[] linksInfo = NativeMethods.IsUncPath(Settings.RecordingFolder) ? new[] { CreateLinkInfo(message, diskType, command, commandArgs) } : new[] { CreateLinkInfo(message, Strings.DiskCleanUP, new DiskCleanupCommand(), new DiskCleanupArgs(mediaDriveName)), CreateLinkInfo(message, diskType, command, commandArgs) };

                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(message, LogEntryType.Error, linksInfo)));
            }

            // The UNC test result is passed as the third argument, so the notification knows
            // whether the folder is a network path.
            NotificationManager.QueueNotification(CreateLowDiskSpaceNotification(Settings.RecordingFolder, ApplicationSettingsTab.VideoAndPhoto,NativeMethods.IsUncPath(Settings.RecordingFolder)));
        }

        /// <summary>
        /// Logs that the camera's media folder is unavailable, with advice to check the connection
        /// or pick another folder. It then queues a network unavailable notification built from the
        /// same "all actions stopped" text.
        /// </summary>
        private void NotifyMediaFolderUnavailable()
        {
            var allActionStopped = string.Format(AppLocalization.CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings_and_stop_all_actions_on_the___1__camera_located_at_address___0___, Strings.AllActionsWereStopped);

            var message = string.Format(AppLocalization.CameraChecker_CheckMediaFolderLocation_Camera_s_media_folder_is_not_available___Please_check_network_connection___or__select_different_folder_from_Video_and__Photo_settings_tab_, Camera.Settings.DisplayName, allActionStopped, Strings.MediaFolderIsNotAvailable, Strings.PleaseCheckConnection, Strings.Or, Strings.SelectDifferentFolderFromVideoAndPhotoSettings);

            LogFolderAccessError(message);

            NotificationManager.QueueNotification(CreateNetworkUnavailableNotification(allActionStopped));
        }

        /// <summary>
        /// The notification category is Warning, but its message entry is typed Error.
        /// IsRecordingFolderValid is passed to the constructor as its check.
        /// </summary>
        private NetworkNotAvailableNotification CreateNetworkUnavailableNotification(string allActionStopped)
        {
            var messageToShow = GetFolderUnavailableMessage(allActionStopped);

            var links = CreateFolderUnavailableLinks(messageToShow);

            NetworkNotAvailableNotification notification = new NetworkNotAvailableNotification(IsRecordingFolderValid){
                Category = NotificationCategory.Warning,
                Message = LogEntryFactory.CreateMessage(messageToShow, LogEntryType.Error, links)
            };

            return notification;
        }

        /// <summary>
        /// Same advice as the log text, but with a line break before the connection hint so the
        /// notification reads on two lines.
        /// </summary>
        private static string GetFolderUnavailableMessage(string allActionStopped)
        {
            return string.Format(
                AppLocalization.CameraChecker_CreateNetworkNotAvailableNotification__0__camera_s_media_folder_is_not_available__1_Please_check_network_connection__2_Or_select_different_folder_from_Video_and__Photo_settings_tab, 
                allActionStopped, Strings.MediaFolderIsNotAvailable, Environment.NewLine, Strings.PleaseCheckConnection, Strings.Or, Strings.SelectDifferentFolderFromVideoAndPhotoSettings);
        }

        private IEnumerable<LinkInfo> CreateFolderUnavailableLinks(string messageToShow)
        {
            var settings = new SettingsTabCommandArgs(ApplicationSettingsTab.VideoAndPhoto, true, Settings.RecordingFolder);
            // The check-connection link has no command args. The second link opens the
            // VideoAndPhoto tab at the recording folder.
            return new[] { CreateLinkInfo2(messageToShow, Strings.PleaseCheckConnection, new CheckConnectionCommand(), null), CreateLinkInfo2(messageToShow, Strings.SelectDifferentFolderFromVideoAndPhotoSettings, new FolderOpenAction(), settings) };
        }

        /// <summary>
        /// A static pass-through to LogEntryFactory.CreateLinkInfo, usable where no instance link
        /// helper is needed.
        /// </summary>
        private static LinkInfo CreateLinkInfo2(string message, string linkText, ICommand command, CommandArgs commandArgs)
        {
            return LogEntryFactory.CreateLinkInfo(message, linkText, command, commandArgs);
        }

        /// <summary>
        /// Fixed to the Advanced tab for the temporary working folder. The root is not checked for
        /// null and keeps its trailing backslash, unlike HandleRecordingDiskFull.
        /// </summary>
        private void HandleTempFolderDiskFull(ICommand command)
        {
            var mode = ApplicationSettingsTab.Advanced;

            var diskType = GetSelectDriveMessage(mode);

            var mediaDriveName = Path.GetPathRoot(Settings.TemporaryWorkingFolder);

            var message = string.Format(SecurityMonitorPro.StringResource.Strings.AllActionsStoppedActionsToTempFolderDenied, Camera.Settings.DisplayName, mediaDriveName, Strings.PleasePerform, Strings.DiskCleanUP,Strings.Or,diskType);
            // Disk cleanup link on the drive root first, then the caller's command opening the
            // Advanced tab at the temporary folder.
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(message, LogEntryType.Error, new[] { CreateLinkInfo(message, Strings.DiskCleanUP, new DiskCleanupCommand(), new DiskCleanupArgs(mediaDriveName)), CreateLinkInfo(message, diskType, command, new SettingsTabCommandArgs(ApplicationSettingsTab.Advanced, true, Settings.TemporaryWorkingFolder)) })));

            // Passes false where HandleRecordingDiskFull passes its UNC test, so this notification
            // never uses the UNC form.
            NotificationManager.QueueNotification(CreateLowDiskSpaceNotification(Settings.TemporaryWorkingFolder, ApplicationSettingsTab.Advanced,false));
        }

        /// <summary>
        /// Same pattern as HandleMediaFolderAccessDenied, but for the temporary working folder.
        /// Here gotoSettings gets ChangePermissionsArgs for that folder rather than caller-supplied
        /// args.
        /// </summary>
        private void HandleTempFolderAccessDenied(ICommand command, ICommand gotoSettings)
        {
            var mode = ApplicationSettingsTab.Advanced;

            var diskType = GetSelectFolderMessage(mode);

            var message = string.Format(CultureInfo.InvariantCulture, AppLocalization.CameraChecker_OnTempFolderPermissionsCommandExecuted_Clicking_the_message_will_open_setting_and_stop_all_actions_on_the___0__and_access_denied_to_temporary_working_folder___please_change_theirs_permissions__Or_, Camera.Settings.DisplayName, Strings.AllActionsWereStopped, Strings.AccessToTemporaryWorkingFolderIsDenied, Strings.PleaseChangeItsPermissionsMessage, Strings.Or, diskType);
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEvent(message, LogEntryType.Error, new[] { CreateLinkInfo(message, Strings.ChnageItsPermission, gotoSettings, new ChangePermissionsArgs(Settings.TemporaryWorkingFolder)),  CreateLinkInfo(message, diskType, command, new SettingsTabCommandArgs(ApplicationSettingsTab.Advanced, true, Settings.TemporaryWorkingFolder)) })));

            var mediaFolderMessage = string.Format(CultureInfo.InvariantCulture, Strings.TempFolderAccessDeniedActionStoppedMessage, Strings.Temporary_working_folder, Environment.NewLine, diskType);

            NotificationManager.QueueNotification(CreateAccessDeniedNotification(Settings.TemporaryWorkingFolder, ApplicationSettingsTab.Advanced, mediaFolderMessage));
        }

        #endregion
        #endregion
    }
}
