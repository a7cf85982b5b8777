/*
 * Manages the main form's event log: it saves entries when the form closes and on a timer, reports
 * an unusable log folder, and keeps the splitter limits in line with the log panel's height.
 * Closing and each timer tick read the general settings and check the configured folder before
 * calling bottomBar.ExportEntries. A problem with the folder produces a warning notification and a
 * log entry whose links open permissions or settings. The form's eventLog field is the list that
 * gets exported and cleared, while some helpers write to the event log returned by
 * AppEventLog.Factory. SubscribeEventsAndLanguage attaches the bottom bar and camera-selection
 * handlers, and SubscribeEvents detaches the same four.
 */
using AppEventLog;
using AppNotificationManager;
using AppNotificationManager.Notifications;
using ApplicationSettings;
using DSUtilities.Localization;
using DSUtilities.IO;
using SecurityMonitorPro.SettingsForm;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Forms;
using ThumbnailStripControl.Utilities;
using System.Security;
using SecurityMonitorPro.StringResource;
using SecurityMonitorPro;
using Helpers;
using Confirmation;
using Connectivity;
using CameraEvents;
using Media;
using Resources2;
using Logging;
using RecordingSupport;
using Storage;
using ApplicationHost;

namespace CameraMonitor
{
    /// <summary>
    /// Displays cameras windows
    /// </summary>
    internal sealed partial class MainForm : System.Windows.Forms.Form,
        AuthenticationManager.IAuthenticator, AuthenticationManager.ILockable
    {
        #region Private Methods

        /// <summary>
        /// Builds a link over the first ordinal match of url inside content. The link text must
        /// appear verbatim in the message, or Start becomes -1. For example, content "Save or
        /// Retry" with url "Retry" gives Start 8 and Length 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AppEventLog.LinkInfo CreateLink(string content, string url, ICommand linkCommand,
            CommandArgs commandArgs)
        {
            var linkInfo = new LinkInfo {Start = content.IndexOf(url, StringComparison.Ordinal), Length = url.Length, Command = linkCommand, CommandArgs = commandArgs};
            return linkInfo;
        }
        /// <summary>
        /// Attaches the handlers that keep the log menu items and camera windows in step with the
        /// bottom bar, and gives the bar the shared language manager. Each handler is attached once
        /// here; calling this twice would attach it twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeEventsAndLanguage()
        {
            bottomBar.EntriesUpdated += EnableLogMenuItems;
            bottomBar.ListReset += DisableLogMenuItems;
            bottomBar.ModeChanged += OnEventLogModeChanged;
            DialogHelper.AddCameraChangedHandler(OnCameraSelected);
            bottomBar.AttachLanguageManager(LanguageManager.Instance);
        }
        /// <summary>
        /// Removes exactly the handlers that SubscribeEventsAndLanguage added, except the language
        /// manager attachment, which is left in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeEvents()
        {
            bottomBar.EntriesUpdated -= EnableLogMenuItems;
            bottomBar.ListReset -= DisableLogMenuItems;
            bottomBar.ModeChanged -= OnEventLogModeChanged;
            DialogHelper.RemoveCameraChangedHandler(OnCameraSelected);
        }
        /// <summary>
        /// A change of log mode can resize the camera area, so the last frame of every camera
        /// window is drawn again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEventLogModeChanged(object sender, EventArgs e)
        {
            layoutPanel.DrawLastFrameOfAllCamerasWindows();
        }

        /// <summary>
        /// Decides whether unsaved log entries are written out as the form closes. The checks run
        /// in order, and the first one that fails ends the method without saving.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleFormClosing(FormClosingEventArgs e)
        {
            // There is nothing to save if the log is empty or disabled, or if the folder doesn't
            // exist. Nothing is saved either while a notification for this folder is already
            // queued.
            if (!HasLogEntries() || !IsEventLogEnabled() || IsFolderUnavailable(GetEventLogFolder()) || LogEntryFactory.IsNotificationQueued(GetEventLogFolder())) 
                return;

            // Exports without asking when the persisting mode includes the Disabled flag or an
            // exit was requested.
            if (IsPersistingEnabled() || exitRequested)
            {
                bottomBar.ExportEntries(false);
                return;
            }

            // The dialog is shown only for a user close, when this confirmation hasn't been turned
            // off and the form isn't already exiting.
            if (!ShouldConfirmClose(e.CloseReason))
                return;

            // The main form is restored first so the modal dialog isn't hidden behind a minimized
            // window.
            DialogHelper.RestoreMainFormIfMinimized();

            var openDialog = ShowSaveLogDialog();
            if (openDialog.ShowDialog() != DialogResult.Yes) 
                return;

            // ExportEntries runs only on Yes. Any other answer lets the form close without saving.
            bottomBar.ExportEntries(false);

            // The dialog's checkbox stores the choice, so later closes take the silent export path
            // above.
            if (openDialog.CheckBoxIsChecked()) 
                EnableEventLogPersisting();
        }
        /// <summary>
        /// ORs the Disabled flag into PersistingMode and leaves other flags as they are. After
        /// this, IsPersistingEnabled returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EnableEventLogPersisting()
        {
            SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.PersistingMode |= EventLogPersistingModes.Disabled;
        }
        /// <summary>
        /// Format item 0 of the looked-up text is the save question and item 1 is a line break. The
        /// dialog is tied to the EventLog confirmation type, which AreConfirmationsDisabled checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SaveConfirmationResult ShowSaveLogDialog()
        {
            return DialogHelper.ShowConfirmationDialog(
                string.Format(StringLookup.Get(24022), Strings.SaveEventLogAndClose, Environment.NewLine), Strings.SaveEventLogMsgTitle,
                MessageBoxIcon.Question, ConfirmationDialogType.EventLog);
        }
        /// <summary>
        /// Returns true exactly when PersistingMode includes the Disabled flag. HasFlag tests all
        /// bits of that flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsPersistingEnabled()
        {
            bool isSaveEventLogMessageDisabled;
            var eventLogPersistingModes = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.PersistingMode;
            if (eventLogPersistingModes.HasFlag(EventLogPersistingModes.Disabled))
            {
                isSaveEventLogMessageDisabled = true;
            }
            else
            {
                isSaveEventLogMessageDisabled = false;
            }
            return isSaveEventLogMessageDisabled;
        }
        /// <summary>
        /// All three conditions must hold. A close caused by shutdown, the task manager or code
        /// never triggers the dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShouldConfirmClose(CloseReason closeReason)
        {
            return !AreConfirmationsDisabled() && closeReason == CloseReason.UserClosing && !isExiting;
        }
        /// <summary>
        /// True when the user has switched off the EventLog confirmation dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool AreConfirmationsDisabled()
        {
            var isSaveEventLogMessageDisabled = SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs.HasFlag(ConfirmationDialogType.EventLog);
            return isSaveEventLogMessageDisabled;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsEventLogEnabled()
        {
            return SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetEventLogFolder()
        {
            return SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogLocationFolder;
        }

        /// <summary>
        /// Checks the form's own eventLog field, not the log returned by AppEventLog.Factory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasLogEntries()
        {
            return eventLog.Entries.Any();
        }

        /// <summary>
        /// Returns a network-folder message for network paths. Otherwise it returns the label of
        /// the drive whose root matches the path's root, for example "C:\" for "C:\Logs". It
        /// returns an empty string when no drive matches or the label can't be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetVolumeLabel(string directoryPath)
        {
            var volumeLabel = string.Empty;
            if (NativeMethods.IsNetworkPath(directoryPath))
            {
                return Strings.NetworkFolderMessage;
            }

            // Matching is exact string equality with DriveInfo.Name, so a root that differs in
            // case or form finds no drive.
            var drives = DriveInfo.GetDrives().Where(driveInfo => driveInfo.Name == Path.GetPathRoot(directoryPath));
            foreach (var subItem in drives)
            {
                // Reading VolumeLabel can throw for unready drives or when access is refused. Each
                // of these cases falls back to the empty label.
                try
                {
                    volumeLabel = subItem.VolumeLabel;
                    break;
                }
                catch (IOException)
                {
                    return volumeLabel;
                }
                catch (UnauthorizedAccessException)
                {
                    return volumeLabel;
                }
                catch (SecurityException)
                {
                    return volumeLabel;
                }
            }
            return volumeLabel;
        }
        /// <summary>
        /// True only when validation reports DirectoryDoesntExist. Other failures, such as an
        /// unavailable server, count as available here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFolderUnavailable(string eventLogLocationFolder)
        {
            return IOFactory.Instance.CreateDirectoryValidator().Validate(eventLogLocationFolder, true, true).DirectoryValidationResultType == DirectoryValidationResultType.DirectoryDoesntExist;
        }
        /// <summary>
        /// Places the link by finding linkElementText inside message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LinkInfo CreateCommandLink(ICommand linkCommand, CommandArgs commandArgs, string message, string linkElementText)
        {
            return LogEntryFactory.BuildLinkInfo(message, linkElementText, linkCommand, commandArgs);
        }
        /// <summary>
        /// Builds a warning whose message has two links: one opens the permissions command for the
        /// folder and one opens the given settings tab. IsFolderStillDenied is passed in and
        /// receives the notification as its argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AccessDeniedNotification CreateAccessDeniedNotification(string eventLogLocationFolder,
            ApplicationSettingsTab applicationSettingsTab, string message)
        {
            var folderPermissionDialog = new ChangePermissionsArgs(eventLogLocationFolder);
            var changePermissionsCommand = new ChangePermissionsCommand();
            var linkCommand = new FolderOpenAction();
            var goToApplicationSettingsTabArgs = new SettingsTabCommandArgs(applicationSettingsTab,true,eventLogLocationFolder);

            // Format item 0 is a line break. Both link texts must occur in the formatted title, or
            // CreateLink gives Start -1.
            var titleText = string.Format(Strings.UnableToSaveEventLogPleaseChangeItsPermissionOrSelectDifferentFolder, Environment.NewLine);

            var accessDeniedNotification = new AccessDeniedNotification(eventLogLocationFolder, IsFolderStillDenied)
            {
                Category = NotificationCategory.Warning,
                Message = LogEntryFactory.BuildMessage(titleText, LogEntryType.Error, new[]
                {
                    CreateLink(titleText, Strings.ChangeItsPermissions_LinkMessage, changePermissionsCommand, folderPermissionDialog),
                    CreateLink(titleText, Strings.SelectDifferentFolderFromEventLoggingSettings_LinkMessage, linkCommand, goToApplicationSettingsTabArgs)
                })
            };
            return accessDeniedNotification;
        }
        /// <summary>
        /// Casts to AccessDeniedNotification, so it only accepts that type. It returns true unless
        /// the folder's validation result is DirectoryDoesntExist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFolderStillDenied(Notification notification)
        {
            return IOFactory.Instance.CreateDirectoryValidator().Validate(((AccessDeniedNotification) notification).FolderPath, true, true).DirectoryValidationResultType != DirectoryValidationResultType.DirectoryDoesntExist;
        }
        /// <summary>
        /// Only the VideoAndPhoto and EventLogging tabs have a message. Any other tab throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFolderChangeMessage(ApplicationSettingsTab applicationSettingsTab)
        {
            switch (applicationSettingsTab)
            {
                case ApplicationSettingsTab.VideoAndPhoto:
                    return Strings.SelectDifferentFolderFromVideoAndPhotoSettings;
                case ApplicationSettingsTab.EventLogging:
                    return Strings.SelectDifferentFolderFromEventLoggingSettings;
                default:
                    throw new ArgumentOutOfRangeException(nameof(applicationSettingsTab));
            }
        }
        /// <summary>
        /// Adds an error entry with two links to the event log from AppEventLog.Factory. The local
        /// eventLog hides the form's field of the same name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LogAccessDenied(string directoryPath, string eventLogLocationFolder)
        {
            var eventLog = AppEventLog.Factory.Instance.GetEventLog();
            var applicationSettingTabText = GetFolderChangeMessage(ApplicationSettingsTab.EventLogging);
            // The message is formatted with the invariant culture. Both link texts are later
            // located inside it, so they must appear verbatim in the formatted result.
            var message = string.Format(CultureInfo.InvariantCulture, StringLookup.Get(57582), directoryPath, Strings.PleaseChangeItsPermissionsMessage, Strings.Or, applicationSettingTabText);
            eventLog.AddEntry(LogEntryFactory.BuildMessage(message, LogEntryType.Error, new List<LinkInfo>
            {
                LogEntryFactory.BuildLinkInfo(message, Strings.ChnageItsPermission, new ChangePermissionsCommand(), new ChangePermissionsArgs(eventLogLocationFolder)),
                LogEntryFactory.BuildLinkInfo(message, applicationSettingTabText, new FolderOpenAction(), new SettingsTabCommandArgs(ApplicationSettingsTab.EventLogging,true,eventLogLocationFolder))
            }));
        }
        /// <summary>
        /// Limits the bottom bar to 45% of the main area and sets how far each splitter may move.
        /// For example, with layoutPanel 500, bottomBar 300, a visible strip of 100 and
        /// ScaleFactorY 1, the area is 900 and the cap is 405, so the bar stays 300. ramingHeight
        /// is 395 and splitter.MinExtra becomes 395.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSplitterLimits()
        {
            // The strip's height counts only when it is visible.
            var cameraWindowRequiredHeight = layoutPanel.Height + bottomBar.Height +
                                                        (thumbnailStrip.Visible ? thumbnailStrip.Height : 0);
            DialogHelper.SetMainAreaHeight(cameraWindowRequiredHeight);

            if (bottomBar.Height >= DialogHelper.GetMainAreaHeight() * 0.45F)
                bottomBar.Height = (int)(DialogHelper.GetMainAreaHeight() * 0.45F);


            // thumbnailStrip.Height is subtracted even when the strip is hidden.
            double ramingHeight = DialogHelper.GetMainAreaHeight() - DialogHelper.GetMainAreaHeight() * 0.45F -
                               thumbnailStrip.Height;

            if (!thumbnailStrip.Visible)
                previewSplitter.MinExtra = (int) ramingHeight;

            // Camera windows are given at least 200 pixels, scaled by the screen's vertical
            // factor.
            double requiredSpace = 200d * GeneralUtilities.ScaleFactorY;
            // Example with the strip hidden at height 100, layoutPanel 150 and bottomBar 300: the
            // area is 450 and the bar is capped at 202. If the panel stays at 150, the bar shrinks
            // by 50 to 152, ramingHeight becomes 198, and MinExtra is raised to 200.
            if (layoutPanel.Height < requiredSpace)
            {
                bottomBar.Height = (int) (DialogHelper.GetMainAreaHeight()*0.45F);
                if (layoutPanel.Height < requiredSpace)
                {
                    bottomBar.Height -= (int) requiredSpace - layoutPanel.Height;
                    ramingHeight = DialogHelper.GetMainAreaHeight() - bottomBar.Height - thumbnailStrip.Height;
                }
            }
            // MinExtra is never set below requiredSpace.
            splitter.MinExtra = (int) ((ramingHeight < (int) requiredSpace) ? (int) requiredSpace : ramingHeight);
        }
        /// <summary>
        /// Records the current main-area height and sets the default log height to 22% of it, for
        /// example 198 for 900.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustLayout()
        {
            var cameraWindowRequiredHeight = layoutPanel.Height + bottomBar.Height +
                                                        (thumbnailStrip.Visible ? thumbnailStrip.Height : 0);
            DialogHelper.SetMainAreaHeight(cameraWindowRequiredHeight);
            DialogHelper.SetDefaultEventLogHeight((int) (DialogHelper.GetMainAreaHeight()*0.22));
        }
        /// <summary>
        /// Brings the selected camera's window into view and marks it selected. Unknown camera IDs
        /// are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCameraSelected(object sender, CameraSelectedEventArgs e)
        {
            var currentSelectedCameraWindow = FindCameraWindowById(e.GetCameraId());
            if (currentSelectedCameraWindow == null)
                return;

            layoutPanel.ShowPageContainingControl(currentSelectedCameraWindow, ArrowDirection.Left);
            currentSelectedCameraWindow.IsSelected = true;
        }

        /// <summary>
        /// Entries that arrive while logging is disabled are dropped, not buffered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWriteEventLog2(object sender, WriteEventLogEventArgs e)
        {
            if (!SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled) 
                return;
            eventLog.AddEntry(e.LogEntry);
        }
        /// <summary>
        /// Both items are switched off together when the bottom bar's list is reset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisableLogMenuItems(object sender, EventArgs e)
        {
            clearLogMenuItem.Enabled = exportEventLogMenuItem.Enabled = false;
        }
        /// <summary>
        /// Both items are switched on only when both are off, so they always change as a pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableLogMenuItems(object sender, EventArgs e)
        {
            if (!clearLogMenuItem.Enabled && !exportEventLogMenuItem.Enabled)
                clearLogMenuItem.Enabled = exportEventLogMenuItem.Enabled = true;
        }
        /// <summary>
        /// Timer handler that tries to save and clear the log, then always re-arms the timer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSaveTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Stops the System.Timers timer so it can't raise another Elapsed event while this one
            // runs. ScheduleEventLogSave on each path starts it again.
            eventLogSaveTimer.Enabled = false;
            ApplyCulture();
            // With no entries there is nothing to write, and the save is simply rescheduled.
            if (!eventLog.Entries.Any())
            {
                ScheduleEventLogSave();
                return;
            }

            var generalSettings = SettingsProvider.GetInstance().GetSettings().GeneralSettings;
            var eventLogLocationFolder = generalSettings.EventLogLocationFolder;

            // The checks are mutually exclusive and run in order: an unreachable network server,
            // then a folder that doesn't exist, then a folder that already has a queued
            // notification. In each of these cases the entries stay in memory for the next tick.
            if (IsNetworkFolder(eventLogLocationFolder) && IsFolderMissing(eventLogLocationFolder))
            {
                NotificationManager.QueueNotification(CreateNetworkUnavailableNotification(eventLogLocationFolder,
                    ApplicationSettingsTab.EventLogging));
                LogNetworkUnavailable(eventLogLocationFolder);

            }
            else if (IsFolderUnavailable(eventLogLocationFolder))
            {
                NotificationManager.QueueNotification(CreateAccessDeniedAlert(eventLogLocationFolder, ApplicationSettingsTab.EventLogging));
                LogEvlSettingsInSameDriveMsg(eventLogLocationFolder);
            }
            else if (LogEntryFactory.IsNotificationQueued(eventLogLocationFolder))
            {
                LogEvlSettingsInInvalidPermissions(eventLogLocationFolder);
            }
            else
            {
                // The log is cleared only after the export, so a failed folder never loses
                // entries. The returned file name is passed to LogEvlStamp.
                var fileName = bottomBar.ExportEntries(false);
                eventLog.Clear();
                LogEvlStamp(generalSettings.EventLogSettings, fileName);
            }
            ScheduleEventLogSave();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsNetworkFolder(string eventLogLocationFolder)
        {
            return NativeMethods.IsNetworkPath(eventLogLocationFolder);
        }
        /// <summary>
        /// Despite its name, this is true only for DirectoryServerUnavailable, not for
        /// DirectoryDoesntExist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFolderMissing(string folderPath)
        {
            var result = IOFactory.Instance.CreateDirectoryValidator().Validate(folderPath, true, true).DirectoryValidationResultType;
            return result == DirectoryValidationResultType.DirectoryServerUnavailable;
        }
        /// <summary>
        /// Both links share the same settings-tab arguments, and each is located by its text inside
        /// the invariant-formatted message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static NetworkNotAvailableNotification CreateNetworkUnavailableNotification(string folderPath, ApplicationSettingsTab applicationSettingsTab)
        {
            var goToApplicationSettingsTabCommandArgs = new SettingsTabCommandArgs(applicationSettingsTab,true, folderPath);
            var pleaseCheckYourConnection = Strings.PleaseCheckConnection;
            var selectDifferentFolder = Strings.SelectDifferentFolderFromEventLoggingSettings;
            var removeEventLogDirectoryMessage = string.Format(CultureInfo.InvariantCulture, StringLookup.Get(57616), Strings.UnableToSaveEventLog, Strings.EventLogFolderIsNotAvailable, Environment.NewLine, pleaseCheckYourConnection, Strings.Or, selectDifferentFolder);
            var checkConnectionLink = CreateLink(removeEventLogDirectoryMessage, pleaseCheckYourConnection, new CheckConnectionCommand(), goToApplicationSettingsTabCommandArgs);
            var selectFolderLink = CreateLink(removeEventLogDirectoryMessage, selectDifferentFolder, new FolderOpenAction(), goToApplicationSettingsTabCommandArgs);

            var accessDeniedNotification = new NetworkNotAvailableNotification(IsEventLogFolderInvalid)
            {
                Category = NotificationCategory.Warning,
                Message = CreateHyperlinkedLogEntry(removeEventLogDirectoryMessage, LogEntryType.Error, new[] { checkConnectionLink, selectFolderLink })
            };
            return accessDeniedNotification;
        }
        /// <summary>
        /// Writes the network-failure entry to the event log from AppEventLog.Factory. The
        /// check-connection link gets null command arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LogNetworkUnavailable(string folderPath)
        {
            var eventLog = AppEventLog.Factory.Instance.GetEventLog();
            var removeEventLogDirectoryMessage = string.Format(StringLookup.Get(57662), Strings.EventLogNotSaved, Strings.EventLogFolderIsNotAvailable, Strings.PleaseCheckConnection, Strings.Or, Strings.SelectDifferentFolderFromEventLoggingSettings);
            var linkInfo1 = CreateLink(removeEventLogDirectoryMessage, Strings.PleaseCheckConnection, new CheckConnectionCommand(), null);
            var args = new SettingsTabCommandArgs(ApplicationSettingsTab.EventLogging,true, folderPath);
            var linkInfo4 = LogEntryFactory.BuildLinkInfo(removeEventLogDirectoryMessage, Strings.SelectDifferentFolderFromEventLoggingSettings, new FolderOpenAction(), args);
            var linkInfoList = new List<LinkInfo> { linkInfo1, linkInfo4 };
            eventLog.AddEntry(LogEntryFactory.BuildMessage(removeEventLogDirectoryMessage, LogEntryType.Error, linkInfoList));
        }
        /// <summary>
        /// Builds the same notification as CreateAccessDeniedNotification: a warning with a
        /// permissions link and a settings link. Its folder check is IsFolderStillDenied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AccessDeniedNotification CreateAccessDeniedAlert(string eventLogLocationFolder, ApplicationSettingsTab applicationSettingsTab)
        {
            var folderPermissionDialog = new ChangePermissionsArgs(eventLogLocationFolder);
            var changePermissionsCommand = new ChangePermissionsCommand();
            var linkCommand = new FolderOpenAction();
            var goToApplicationSettingsTabArgs = new SettingsTabCommandArgs(applicationSettingsTab, true, eventLogLocationFolder);

            var titleText = string.Format(Strings.UnableToSaveEventLogPleaseChangeItsPermissionOrSelectDifferentFolder, Environment.NewLine);

            var accessDeniedNotification = new AccessDeniedNotification(eventLogLocationFolder, IsFolderStillDenied)
            {
                Category = NotificationCategory.Warning,
                Message = LogEntryFactory.BuildMessage(titleText, LogEntryType.Error, new[]
                {
                    CreateLink(titleText, Strings.ChangeItsPermissions_LinkMessage, changePermissionsCommand, folderPermissionDialog),
                    CreateLink(titleText, Strings.SelectDifferentFolderFromEventLoggingSettings_LinkMessage, linkCommand, goToApplicationSettingsTabArgs)
                })
            };
            return accessDeniedNotification;
        }
        #endregion
    }
}
