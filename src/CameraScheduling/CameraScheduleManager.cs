/*
 * Runs one camera schedule from its start checks to the end of the run. RunScheduledActions checks
 * the media and temporary folders for record or monitor schedules, starts a timer sized from the
 * first trigger, gathers the schedule's enabled cameras and starts broadcast, monitoring or
 * capture on each camera monitor. Two lists share their pairs: the active list holds actions still
 * running, and the scheduled list holds every queued action so its handlers can be removed later.
 * Stop, cancel, expire, restart and resume events from the monitors shrink the active list and
 * bump outcome counters, and either the emptied list or the timer's Elapsed ends the run with a
 * status. Results go out as Started, Failed, Stopped, Interrupted and StatusChanged events, each
 * raised under its own lock, and folder problems also produce notifications and event-log entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security;
using System.Threading;
using System.Timers;
using AppEventLog;
using AppNotificationManager;
using AppNotificationManager.Notifications;
using Application;
using CameraMonitoring;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using DSUtilities.IO;
using DSUtilities.Localization;
using Helpers;
using Media;
using LogLinks;
using SettingsAccess;
using NotificationLinks;
using RecordingSupport;
using Resources2;
using Scheduler;
using ScheduleEx;
using ScheduleServices;
using SecurityMonitorPro;
using ChangePermissionsCommand = Storage.ChangePermissionsCommand;
using StringResource = SecurityMonitorPro.StringResource;
using LogEntries;
using HiddenStrings;
using Timer = System.Timers.Timer;

namespace CameraScheduling
{
    /// <summary>
    /// Implements IDisposable. The constructor registers with the camera manager for camera
    /// removals, and only an explicit Dispose undoes that, stops the timer and removes the monitor
    /// handlers.
    /// </summary>
    internal sealed class CameraScheduleManager : IDisposable
    {
        /// <summary>
        /// Pairs of camera monitor and one action that are still running. Stop handlers remove
        /// pairs from it, and when it becomes empty the run is ended by StopCameraProcess or by
        /// RemoveCameraFromInActiveCameraAndCameraActionListAndUpdateLastRunStatus.
        /// </summary>
        private readonly List<KeyValuePair<CameraMonitor2, CameraActions>> _activeCameraAndCameraActionList;
        /// <summary>
        /// Every pair queued for the current run. It keeps entries after their actions stop, and it
        /// is the list walked to unsubscribe handlers and to start waiting broadcasts when the
        /// network comes back.
        /// </summary>
        private readonly List<KeyValuePair<CameraMonitor2, CameraActions>> _scheduledCameraAndCameraActionList;
        /// <summary>
        /// Cameras named by the schedule and not disabled, gathered at the start of each run.
        /// CameraRemoved takes cameras out of it, and at the timer's end any camera here not in the
        /// Started capture state counts as an error.
        /// </summary>
        private readonly List<ICamera> _cameras;

        /// <summary>
        /// Set when any camera of the run has USB capture settings. RunScheduledActions reads it
        /// only to decide whether a missing network fails the run.
        /// </summary>
        private bool _areBroadcastingErrorsPresent;
        /// <summary>
        /// Becomes true once a broadcast is actually started in this run; every end method clears
        /// it. TriggerTimeElapsed reports BroadcastingNotStarted for a broadcast schedule while it
        /// is still false.
        /// </summary>
        private bool _networkAvailabilityChangedHasRunActions;
        /// <summary>
        /// Network state read once per run. It decides whether non-USB cameras are queued at all
        /// and whether broadcasts start at once or wait for NetworkAvailabilityChanged.
        /// </summary>
        private bool _networkIsAvailable;

        //used to determine what message should be displayed whether or not errors have occurred during schedule actions triggers
        private int _triggerCompletedCount;
        /// <summary>
        /// Number of stops with UnregisteredVersionLimit in this run; any value above zero makes
        /// the last stop end the run with TriggerLimitReached.
        /// </summary>
        private int _triggerLimitReachedCount;
        /// <summary>
        /// Number of stops with CameraSettingsUpdated in this run. It feeds the CameraUpdated
        /// ending and the ActionsStoppedEarly status at the timer's end.
        /// </summary>
        private int _updatedCount;
        /// <summary>
        /// Number of removed cameras that belonged to this schedule. Any value above zero at the
        /// timer's end picks one of the CamerasRemoved statuses.
        /// </summary>
        private int _changedCameraRef;

        /// <summary>
        /// The schedule this manager runs; SetSchedule may replace it, also with null.
        /// </summary>
        private CameraSchedule _cameraSchedule;
        /// <summary>
        /// Null between runs. ResetCameraScheduleTimer creates it, StartCameraScheduleTimer sets
        /// its interval and starts it, and StopCameraScheduleTimer disposes it and sets it back to
        /// null.
        /// </summary>
        private Timer _scheduleTimer;
        /// <summary>
        /// Taken only in RemoveCameraFromInActiveCameraAndCameraActionListAndUpdateLastRunStatus;
        /// the other methods that change the two lists do so without it.
        /// </summary>
        private readonly object _locker;
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call does nothing.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Each of the five events has its own delegate field and lock object; the add, remove and
        /// raise methods of an event all take that event's lock.
        /// </summary>
        private readonly object _statusChangedLocker;
        private EventHandler<ScheduleStatusEventArgs> _statusChanged;
        private readonly object _startedLocker;
        private EventHandler<EventArgs> _started;
        private readonly object _failedLocker;
        private EventHandler<EventArgs> _failed;
        private readonly object _stoppedLocker;
        private EventHandler<EventArgs> _stopped;
        private readonly object _interruptedLocker;
        private EventHandler<EventArgs> _interrupted;

        /// <summary>
        /// Starts as true. When false, RunScheduledActions still runs the folder checks and then
        /// fails the run with NotStarted.
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// Returns the schedule set last. SetSchedule accepts null, and the run methods call
        /// members on this result without a null check.
        /// </summary>
        internal CameraSchedule GetSchedule()
        {
            return _cameraSchedule;
        }

        /// <summary>
        /// The schedule is always stored, even when the reset below is skipped.
        /// </summary>
        internal void SetSchedule(CameraSchedule cameraSchedule)
        {
            _cameraSchedule = cameraSchedule;
            // A schedule that is in progress keeps its timer and action lists, so replacing the
            // settings mid-run does not cut off running actions.
            if (_cameraSchedule == null || _cameraSchedule.LastRunStatus == CameraScheduleLastRunStatus.InProgress) return;

            // Disposes any existing timer and creates a new one that is not yet running.
            ResetCameraScheduleTimer();
            //we use clear and not dispose because dispose will make it not possible to start schedule again
            _activeCameraAndCameraActionList.Clear();
            // Both lists are emptied together, so no pair from an earlier run remains in either
            // one.
            _scheduledCameraAndCameraActionList.Clear();
        }

        private bool IsEnabled()
        {
            return _isEnabled;
        }

        /// <summary>
        /// Read only at the start of RunScheduledActions, so changing it does not affect a run
        /// already under way.
        /// </summary>
        internal void SetEnabled(bool enabled)
        {
            _isEnabled = enabled;
        }

        /// <summary>
        /// The lists and lock objects are created before SetSchedule is called, because SetSchedule
        /// clears both lists.
        /// </summary>
        internal CameraScheduleManager(CameraSchedule cameraSchedule)
        {
            _activeCameraAndCameraActionList = new List<KeyValuePair<CameraMonitor2, CameraActions>>();
            _scheduledCameraAndCameraActionList = new List<KeyValuePair<CameraMonitor2, CameraActions>>();
            _cameras = new List<ICamera>();
            _locker = new object();
            _statusChangedLocker = new object();
            _startedLocker = new object();
            _failedLocker = new object();
            _stoppedLocker = new object();
            _interruptedLocker = new object();

            // With a null schedule this only stores null; no timer is created until a run starts.
            SetSchedule(cameraSchedule);
            // This subscription lasts until Dispose(true) removes it, so CameraRemoved can be
            // called between runs as well.
            CameraManager.GetInstance().AddCameraRemoved(CameraRemoved);
        }

        /// <summary>
        /// Starts one run. The folder checks return early with Failed status and no status event;
        /// later exits report through FailCameraSchedule, and a run that queued actions stays in
        /// progress until its stop events or its timer end it.
        /// </summary>
        internal void RunScheduledActions()
        {
            // The run time is stored before any check, so a run rejected below still updates it.
            // NetworkAvailabilityChanged adds the trigger duration to this time to find the end of
            // the run.
            ScheduleService.GetInstance().SetLastRunTime(GetSchedule(), DateTime.Now);

            // One validator serves the reachability check and both free-space checks below.
            var directoryValidator = IOFactory.Instance.CreateDirectoryValidator();

            var actionList = GetSchedule().CameraActions;
            // Only schedules that record or monitor check the folders; a broadcast-only schedule
            // goes straight to the timer.
            bool hasRecordActionFlag = actionList.HasFlag(CameraActions.Monitor) ||
                actionList.HasFlag(CameraActions.Capture);
            if (hasRecordActionFlag)
            {
                // The path is read from the current settings on every run, so a changed media
                // folder is checked the next time the schedule runs.
                var recordingFolderPath = SettingsProvider.GetInstance().GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath;

                //is folder reachable?
                if (NativeMethods.IsNetworkedResource(recordingFolderPath))
                {
                    // Only networked paths are validated here, and only the CannotPerformDiskIO
                    // result stops the run; other results go on to the permission check below.
                    var validationResult = directoryValidator.Validate(recordingFolderPath, true, true);
                    if (validationResult.DirectoryValidationResultType == DirectoryValidationResultType.CannotPerformDiskIO)
                    {
                        // This text is used only for the event-log entry; the queued notification
                        // builds its own message.
                        string note =
                            string.Format(StringResource.Strings.UnableToStartScheduleAction, StringResource.Strings.ScheduledActionsWereNotStarted,
                                GetSchedule().Name, StringResource.Strings.MediaFolderIsNotAvailable,
                                StringResource.Strings.PleaseCheckConnection, StringResource.Strings.Or,
                                StringResource.Strings.SelectDifferentFolderFromVideoAndPhotoSettings);
                        // The log entry is written only when event logging is enabled in the
                        // settings.
                        LogWorkingFolderNotAvailable(note, recordingFolderPath);
                        // The notification is queued whether or not the event log is enabled.
                        NotificationManager.QueueNotification(GetNetworkNotAvailableNotification());
                        // Marks the run Failed, raises Failed and stops any timer, without a
                        // status event.
                        StopCameraActionsAndUpdateLastRunStatus();
                        return;
                    }
                }

                // Applies to local and network media folders alike, after the reachability check.
                if (!DialogHelper.IsRecordingFolderValid())
                {
                    // The same text becomes the link label in the log entry built by
                    // LogAccessDenied.
                    string subFolder = GetFolderSubMenu(SettingsForm.ApplicationSettingsTab.VideoAndPhoto);
                    string note = string.Format(StringResource.Strings.UnableToStartScheduleAction, StringResource.Strings.ScheduledActionsWereNotStarted, GetSchedule().Name,
                        StringResource.Strings.AccessToMediaFolderIsDenied, StringResource.Strings.PleaseChangeItsPermissionsMessage, StringResource.Strings.Or, subFolder);
                    // The entry links to a permission change and to the Video and Photo settings
                    // tab.
                    LogAccessDenied(note, SettingsForm.ApplicationSettingsTab.VideoAndPhoto, recordingFolderPath);

                    // The notification gets the folder path so its write-permission check can test
                    // the same folder later.
                    NotificationManager.QueueNotification(GetAccessDeniedNotification(recordingFolderPath, SettingsForm.ApplicationSettingsTab.VideoAndPhoto,
                        StringResource.Strings.MediaFolderMessage));

                    StopCameraActionsAndUpdateLastRunStatus();
                    return;
                }

                // The media folder is rejected at exactly one gigabyte (<=), while the temp folder
                // check below only rejects below it (<); a temp folder with exactly 1 GB free
                // still passes.
                if (directoryValidator.GetFreeDiskSpace(recordingFolderPath) <= Constants.OneGb)
                {
                    // The notification is queued before the log entry, and the log entry may be
                    // skipped when event logging is off.
                    NotificationManager.QueueNotification(GetLowDiskSpaceNotification(SettingsForm.ApplicationSettingsTab.VideoAndPhoto, recordingFolderPath));
                    LogDiskSpaceIssue(recordingFolderPath, SettingsForm.ApplicationSettingsTab.VideoAndPhoto);
                    StopCameraActionsAndUpdateLastRunStatus();
                    return;
                }

                // The temporary folder is only looked at after every media folder check has
                // passed.
                string tempFolderPath = SettingsProvider.GetInstance().GetSettings().GeneralSettings.TemporaryWorkingFolder;

                if (!DialogHelper.IsTemporaryFolderValid())
                {
                    // The three parts are joined with plain spaces and no culture, unlike the
                    // media folder message.
                    string note =
                        string.Format(@"{0} {1} {2}", StringResource.Strings.ScheduledActionsWereNotStarted, GetSchedule().Name,
                            StringResource.Strings.ScheduledActionsNotStartedAccessToTempFolderDenied);
                    // The entry links to the Advanced settings tab, where the temporary working
                    // folder is chosen.
                    LogAccessDenied(note, SettingsForm.ApplicationSettingsTab.Advanced, tempFolderPath);
                    NotificationManager.QueueNotification(GetAccessDeniedNotification(tempFolderPath, SettingsForm.ApplicationSettingsTab.Advanced,
                        StringResource.Strings.Temporary_working_folder));

                    StopCameraActionsAndUpdateLastRunStatus();
                    return;
                }

                // Example: with exactly Constants.OneGb free, this test is false and the run
                // continues, while the same amount on the media folder stopped it above.
                if (directoryValidator.GetFreeDiskSpace(tempFolderPath) < Constants.OneGb)
                {
                    NotificationManager.QueueNotification(GetLowDiskSpaceNotification(SettingsForm.ApplicationSettingsTab.Advanced, tempFolderPath));
                    LogDiskSpaceIssue(tempFolderPath, SettingsForm.ApplicationSettingsTab.Advanced);
                    StopCameraActionsAndUpdateLastRunStatus();
                    return;
                }
            }

            // The timer starts before the cameras are gathered, so every early exit below has to
            // stop it again or a later Elapsed would fire on a dead run.
            StartCameraScheduleTimer();
            // A runner that is not enabled reports NotStarted; the timer started just above is torn
            // down again before returning.
            if (!IsEnabled())
            {
                // NotStarted goes through FailCameraSchedule, so LastRunStatus becomes Failed and
                // both Failed and StatusChanged are raised.
                FailCameraSchedule(ScheduleStatus.NotStarted);
                StopCameraScheduleTimer();
                return;
            }

            // Clears both lists and all four counters, then gathers this run's cameras; everything
            // counted later belongs to this run only.
            SetActiveAndInActiveCameraActionAndCameraAndCameraList();
            // This single read is used for the rest of the run; a later change is only seen
            // through NetworkAvailabilityChanged.
            _networkIsAvailable = NetworkInterface.GetIsNetworkAvailable();
            // Network is treated as required unless a USB camera was found and the schedule
            // records or monitors; a broadcast-only schedule always needs it, even with USB
            // cameras.
            bool isNetworkRequired = !_areBroadcastingErrorsPresent ||
                !GetSchedule().CameraActions.HasFlag(CameraActions.Capture) && !GetSchedule().CameraActions.HasFlag(CameraActions.Monitor);
            // Example: with the network down and only non-USB cameras the run fails here with
            // CameraNotAvailable; with a USB camera and a capture schedule it goes on, and
            // AddCameraAndCameraActions then drops the non-USB cameras.
            if (isNetworkRequired && !_networkIsAvailable)
            {
                FailCameraSchedule(ScheduleStatus.CameraNotAvailable);
                StopCameraScheduleTimer();
                return;
            }

            // The scheduled list was just cleared, so the unsubscribe here in effect only removes
            // the network-availability handler.
            if (_cameras.Count == 0)
            {
                FailCameraSchedule(ScheduleStatus.NoValidAction);
                StopCameraScheduleTimer();
                UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
                return;
            }
            // InProgress is set before the actions are queued and started, so stop events that
            // arrive during startup find a run in progress, and other one-time schedules see this
            // run in their conflict check.
            MarkScheduleStarted();
            // Builds both lists from the cameras and, for each queued pair, subscribes the
            // matching handlers and starts the action.
            SubscribeForStartCaptureAndSettingsUpdateEvents();

            // Any queued action leaves the schedule running until the timer or the stop events end
            // it; only when nothing could be queued does the run end here.
            if (_scheduledCameraAndCameraActionList.Count != 0) return;

            // Nothing was queued here, for example when every camera was dropped by the one-time
            // conflict check. Started has already been raised, so listeners see Started followed
            // by Failed.
            if (!_networkIsAvailable)
            {
                FailCameraSchedule(ScheduleStatus.CameraNotAvailable);
                StopCameraScheduleTimer();
                UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
                return;
            }

            // ProceduresCompleted is still reported through FailCameraSchedule, so LastRunStatus
            // becomes Failed for a run that queued no actions.
            FailCameraSchedule(ScheduleStatus.ProceduresCompleted);
            // The timer started earlier is torn down, as on every other early exit.
            StopCameraScheduleTimer();
            UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
        }

        /// <summary>
        /// Handlers are removed first, so the stop events raised by StopCameraActions do not reach
        /// StopCameraProcess; the run is then ended once, as Canceled, through the Stopped event.
        /// The two lists are not cleared here.
        /// </summary>
        internal void ForceStop()
        {
            UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
            StopCameraScheduleTimer();
            StopCameraActions(ScheduleActionStopType.Manual);
            EndCameraSchedule(ScheduleStatus.Canceled);
        }

        /// <summary>
        /// Builds an error notification for a folder that cannot be written, carrying a link to
        /// change its permissions and a link to the settings tab. The notification keeps
        /// OnHasWritePermissionForFolder as its check.
        /// </summary>
        private static Notification GetAccessDeniedNotification(string folderContainsError, SettingsForm.ApplicationSettingsTab tab, string messageDetail)
        {
            var changePermissionsArgs = new ChangePermissionsArgs(folderContainsError);
            var changePermissionsCommand = new ChangePermissionsCommand();
            var showSettingsCommand = new FolderOpenAction();
            var showSettingsArgs = new SettingsTabCommandArgs(tab, true, folderContainsError);
            // Throws ArgumentOutOfRangeException for any tab other than VideoAndPhoto and
            // Advanced, before the notification is built.
            string subMenu = GetFolderSubMenu(tab);

            string message =
                string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.UnableToStartScheduleActionsAccessDeniedMessage, messageDetail, Environment.NewLine, subMenu);

            // The folder path stored here is the one OnHasWritePermissionForFolder validates
            // later.
            var notification = new AccessDeniedNotification(folderContainsError, OnHasWritePermissionForFolder);
            notification.Category = NotificationCategory.Error;
            notification.Message = LogEntryFactory.CreateEventLogEntry(message, LogEntryType.Error,
                new[]
                {
                    CreateLinkInfo(message, StringResource.Strings.ChnageItsPermission, changePermissionsCommand, changePermissionsArgs),
                    CreateLinkInfo(message, subMenu, showSettingsCommand, showSettingsArgs)
                });
            return notification;
        }

        /// <summary>
        /// Builds the error notification for an unreachable media folder, with
        /// IsRecordingFolderReachable as its check.
        /// </summary>
        private static NetworkNotAvailableNotification GetNetworkNotAvailableNotification()
        {
            // The format string comes from StringLookup; its six arguments include a line break
            // between the problem and the advice.
            string message = GetNetworkNotAvailableMessage();
            IEnumerable<LinkInfo> links = GetNetworkNotAvailableLinks(message);
            var notification = new NetworkNotAvailableNotification(IsRecordingFolderReachable);
            notification.Category = NotificationCategory.Error;
            notification.Message = LogEntryFactory.CreateEventLogEntry(message, LogEntryType.Error, links);
            return notification;
        }

        /// <summary>
        /// The format call passes no culture, so it uses the thread's current culture.
        /// </summary>
        private static string GetNetworkNotAvailableMessage()
        {
            return string.Format(StringLookup.GetString(4032), StringResource.Strings.UnableToStartScheduleActions, StringResource.Strings.MediaFolderIsNotAvailable,
                Environment.NewLine, StringResource.Strings.PleaseCheckConnection, StringResource.Strings.Or,
                StringResource.Strings.SelectDifferentFolderFromVideoAndPhotoSettings);
        }

        /// <summary>
        /// The first link carries null command arguments; the second opens the Video and Photo
        /// settings tab on the current media folder.
        /// </summary>
        private static IEnumerable<LinkInfo> GetNetworkNotAvailableLinks(string message)
        {
            // The media folder path is read when the links are built, not when a link is used.
            var showSettingsArgs = new SettingsTabCommandArgs(SettingsForm.ApplicationSettingsTab.VideoAndPhoto, true, GetRecordingFolderPath());
            return new[]
            {
                CreateLinkInfo(message, StringResource.Strings.PleaseCheckConnection, new CheckConnectionCommand(), null),
                CreateLinkInfo(message, StringResource.Strings.SelectDifferentFolderFromVideoAndPhotoSettings, new FolderOpenAction(), showSettingsArgs)
            };
        }

        /// <summary>
        /// Reads the media folder from the current settings on every call.
        /// </summary>
        private static string GetRecordingFolderPath()
        {
            return SettingsProvider.GetInstance().GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath;
        }

        /// <summary>
        /// Passes straight through to the log entry factory, so notifications and log entries build
        /// links the same way.
        /// </summary>
        private static LinkInfo CreateLinkInfo(string message, string linkText, ICommand command, CommandArgs commandArgs)
        {
            return LogEntryFactory.CreateLinkInfo(message, linkText, command, commandArgs);
        }

        /// <summary>
        /// Picks the link text that sends the user to the tab owning the folder. Any tab other than
        /// the two handled ones throws, with the tab name as the exception's parameter name.
        /// </summary>
        private static string GetFolderSubMenu(SettingsForm.ApplicationSettingsTab tab)
        {
            switch (tab)
            {
                case SettingsForm.ApplicationSettingsTab.VideoAndPhoto:
                    return StringResource.Strings.SelectDifferentFolderFromVideoAndPhotoSettings;
                case SettingsForm.ApplicationSettingsTab.Advanced:
                    return StringResource.Strings.PleaseSelectDifferentFolderForAdvanceSettings;
                default:
                    throw new ArgumentOutOfRangeException(tab.ToString());
            }
        }

        /// <summary>
        /// Writes one error entry about low disk space. Nothing is written when event logging is
        /// off in the settings; otherwise the log object is enabled before the entry is added.
        /// </summary>
        private static void LogDiskSpaceIssue(string folderContainsError, SettingsForm.ApplicationSettingsTab tab)
        {
            if (!SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled) return;
            var log = AppEventLog.Factory.Instance.GetEventLog();
            log.Enabled = true;
            var root = Path.GetPathRoot(folderContainsError);
            // GetPathRoot returns null for a null path, and nothing is logged then.
            if (root == null) return;

            // Also throws for tabs other than VideoAndPhoto and Advanced.
            var subMenu = GetSelectDifferentDriveMessage(tab);
            // The untrimmed root is passed, so a local root such as "C:\" can match a drive name.
            // A networked root gets the network-folder text instead of a label.
            var diskLabel = GetDiskLabel(root);
            var folderNameOrDisk = String.IsNullOrEmpty(diskLabel) ? StringResource.Strings.Local_Disk : diskLabel;

            // Local roots lose the trailing backslash, so "C:\" becomes "C:" for the message and
            // the disk-cleanup argument; network roots are kept whole.
            root = NativeMethods.IsNetworkedResource(folderContainsError) ? root : root.Trim('\\');

            // The network message has no drive letter and no cleanup advice. The local message
            // shows the trimmed root in upper case, for example "C:".
            var message = NativeMethods.IsNetworkedResource(folderContainsError)
                ? string.Format(StringLookup.GetString(50040), StringResource.Strings.ScheduleActionsNotStartedBecauseLowDiskSpace, folderNameOrDisk,
                    StringResource.Strings.PleaseMessage, subMenu)
                : string.Format(StringLookup.GetString(49992), StringResource.Strings.ScheduleActionsNotStartedBecauseLowDiskSpace, folderNameOrDisk,
                    root.ToUpper(), StringResource.Strings.PleasePerformDiskCleanUP, subMenu);
            if (NativeMethods.IsNetworkedResource(folderContainsError))
            {
                // A networked folder gets only the settings link, with the whole untrimmed root as
                // its folder argument.
                var networkLinks = new List<LinkInfo>
                {
                    LogEntryFactory.CreateLinkInfo(message, subMenu, new FolderOpenAction(), new SettingsTabCommandArgs(tab, true, root))
                };
                log.AddEntry(LogEntryFactory.CreateEventLogEntry(message, LogEntryType.Error, networkLinks));
                return;
            }

            // A local drive gets two links: disk cleanup on the trimmed root and the settings tab,
            // both given the trimmed root.
            var localLinks = new List<LinkInfo>
            {
                LogEntryFactory.CreateLinkInfo(message, StringResource.Strings.DiskCleanUP, new LogLinks.DiskCleanupCommand(), new DiskCleanupArgs(root)),
                LogEntryFactory.CreateLinkInfo(message, subMenu, new FolderOpenAction(), new SettingsTabCommandArgs(tab, true, root))
            };
            log.AddEntry(LogEntryFactory.CreateEventLogEntry(message, LogEntryType.Error, localLinks));
        }

        /// <summary>
        /// Returns the network-folder text for a networked root, the volume label of the first
        /// matching drive otherwise, and an empty string when no drive matches or the label cannot
        /// be read.
        /// </summary>
        private static string GetDiskLabel(string rootFolder)
        {
            string diskLabel = string.Empty;
            if (NativeMethods.IsNetworkedResource(rootFolder))
            {
                return StringResource.Strings.NetworkFolderMessage;
            }

            // Takes at most the first drive whose name matches, ignoring case. A drive that is not
            // ready throws when its label is read, and the label then stays empty, which shows as
            // the local-disk text.
            foreach (var drive in DriveInfo.GetDrives().Where(drive => string.Compare(drive.Name, rootFolder, StringComparison.OrdinalIgnoreCase) == 0))
            {
                try
                {
                    // The label of a drive that has none is an empty string, which callers also
                    // show as the local-disk text.
                    diskLabel = drive.VolumeLabel;
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (SecurityException)
                {
                }
                // The loop ends after the first matching drive, whether or not its label could be
                // read.
                break;
            }
            return diskLabel;
        }

        /// <summary>
        /// Builds the "select a different drive" text with the settings area that matches the tab.
        /// The exception text for other tabs comes from StringLookup.
        /// </summary>
        private static string GetSelectDifferentDriveMessage(SettingsForm.ApplicationSettingsTab tab)
        {
            switch (tab)
            {
                case SettingsForm.ApplicationSettingsTab.VideoAndPhoto:
                    return string.Format(StringResource.Strings.SelectDifferentDriveMessage, StringResource.Strings.VideoAndPhotoSettingsMessage);
                case SettingsForm.ApplicationSettingsTab.Advanced:
                    return string.Format(StringResource.Strings.SelectDifferentDriveMessage, StringResource.Strings.AdvancedSettingsMessage);
                default:
                    throw new ArgumentOutOfRangeException(StringLookup.GetString(3592));
            }
        }

        /// <summary>
        /// Builds the low-disk-space warning. Its free-space check callback and its folder are
        /// stored in the notification, and the folder is the trimmed root, not the full folder
        /// path.
        /// </summary>
        private static Notification GetLowDiskSpaceNotification(SettingsForm.ApplicationSettingsTab tab, string folderContainsError)
        {
            var root = Path.GetPathRoot(folderContainsError);
            // A null notification is queued if the path has no root.
            if (root == null)
            {
                return null;
            }

            // The label lookup gets the root before trimming, so "C:\" can match a drive name
            // exactly.
            var diskLabel = GetDiskLabel(root);
            var folderNameOrDisk = String.IsNullOrEmpty(diskLabel) ? StringResource.Strings.Local_Disk : diskLabel;
            // Once trimmed, the local root no longer looks like a network path, so the test below
            // takes the local branch.
            root = NativeMethods.IsNetworkedResource(root) ? root : root.Trim('\\');
            // Example: root "C:\" becomes "C:" and the shown name becomes
            // FolderContainsErrorMessage filled with the label, or the local-disk text, and "C:".
            // A networked root keeps the plain label text.
            folderNameOrDisk = NativeMethods.IsNetworkedResource(root)
                ? folderNameOrDisk
                : string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.FolderContainsErrorMessage, folderNameOrDisk, root);
            var text = string.Format(CultureInfo.CurrentUICulture, StringResource.Strings.UnableToStartScheduleActionBecauseOfLowDiskSpaceMessage, folderNameOrDisk,
                Environment.NewLine);
            // The free-space callback later measures the same root that is stored here.
            var notification = new LowDiskSpaceNotification(OnLowDiskSpaceNotificationDetectFreeSpace, root);
            notification.Category = NotificationCategory.Warning;
            // The link has empty message and link text; its arguments carry the tab and the
            // upper-cased root for the disk cleanup command.
            var showSettingsLink = CreateLinkInfo(string.Empty, string.Empty,
                new LogLinks.DiskCleanupCommand(), new DiskSpaceCommandArgs(tab, root.ToUpper()));
            notification.Message = LogEntryFactory.CreateEventLogEntry(text, LogEntryType.Error, new[] { showSettingsLink });
            return notification;
        }

        /// <summary>
        /// The cast throws if the notification is not a LowDiskSpaceNotification.
        /// </summary>
        private static bool OnLowDiskSpaceNotificationDetectFreeSpace(Notification notification)
        {
            var diskSpaceNotification = (LowDiskSpaceNotification)notification;
            var freeSpace = IOFactory.Instance.CreateDirectoryValidator().GetFreeDiskSpace(diskSpaceNotification.FolderPath);
            // The notification counts as resolved only when free space is above 1 GB, the same
            // limit used to reject the run.
            return freeSpace > Constants.OneGb;
        }

        /// <summary>
        /// The folder is validated with the same two flags used when the run first checked it.
        /// </summary>
        private static bool OnHasWritePermissionForFolder(Notification notification)
        {
            var accessDeniedNotification = (AccessDeniedNotification)notification;
            var validationResult = IOFactory.Instance.CreateDirectoryValidator().Validate(accessDeniedNotification.FolderPath, true, true);
            // Only NoAccessPermission keeps the notification open; any other validation result
            // counts as resolved.
            return validationResult.DirectoryValidationResultType != DirectoryValidationResultType.NoAccessPermission;
        }

        /// <summary>
        /// Validates the media folder from the current settings, not a path stored in the
        /// notification, so choosing another folder also clears it. Only CannotPerformDiskIO keeps
        /// it open.
        /// </summary>
        private static bool IsRecordingFolderReachable(Notification notification)
        {
            var recordingFolderPath = SettingsProvider.GetInstance().GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath;
            var validationResult = IOFactory.Instance.CreateDirectoryValidator().Validate(recordingFolderPath, true, true);
            return validationResult.DirectoryValidationResultType != DirectoryValidationResultType.CannotPerformDiskIO;
        }

        /// <summary>
        /// Each reset builds a new timer that is wired to Elapsed but not started;
        /// StartCameraScheduleTimer sets the interval and starts it.
        /// </summary>
        private void ResetCameraScheduleTimer()
        {
            // Any previous timer is stopped, unhooked and disposed first, so at most one timer
            // raises Elapsed.
            StopCameraScheduleTimer();
            // A new System.Timers.Timer is not running until Start is called, so a run has to go
            // through StartCameraScheduleTimer.
            _scheduleTimer = new Timer();
            _scheduleTimer.Elapsed += TriggerTimeElapsed;
            _scheduleTimer.Stop();
        }

        /// <summary>
        /// Queues the pairs and starts each action. Handlers are added before each Start call, so
        /// stop or restart events raised while an action starts still reach this manager.
        /// </summary>
        private void SubscribeForStartCaptureAndSettingsUpdateEvents()
        {
            AddCameraAndCameraActions();
            // With nothing queued no action is started, and RunScheduledActions ends the run
            // itself.
            if (_scheduledCameraAndCameraActionList.Count <= 0) return;

            foreach (var cameraAndCameraAction in _scheduledCameraAndCameraActionList)
            {
                var cameraMonitor = cameraAndCameraAction.Key;
                switch (cameraAndCameraAction.Value)
                {
                    case CameraActions.Broadcast:
                        if (_networkIsAvailable)
                        {
                            // Expiry goes to StopCameraProcess and restart goes to list removal,
                            // matching the capture and monitor handlers below.
                            cameraMonitor.AddScheduleActionExpired(BroadcastingActionExpired);
                            cameraMonitor.AddRestarted(BroadcastingRestarted);
                            cameraMonitor.StartScheduledBroadcasting();
                            // Set as soon as one broadcast starts, which keeps the timer's end
                            // handler from reporting BroadcastingNotStarted.
                            _networkAvailabilityChangedHasRunActions = true;
                        }
                        else
                        {
                            // Broadcasting waits for the network; NetworkAvailabilityChanged
                            // starts it later if enough time is left. It is subscribed once,
                            // however many cameras wait, as it starts every waiting broadcast.
                            NetworkChange.NetworkAvailabilityChanged -= NetworkAvailabilityChanged;
                            NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChanged;
                        }
                        break;
                    // Cancellation goes to StopCameraProcess; a resume removes the pair and can
                    // end the run as interrupted.
                    case CameraActions.Monitor:
                        cameraMonitor.AddScheduleActionCancelled(MonitoringActionCancelled);
                        cameraMonitor.AddResumed(MonitoringResumed);
                        cameraMonitor.StartScheduledMonitoring();
                        break;
                    // A scheduled stop goes to StopCameraProcess; a plain stop goes to list
                    // removal and unhooks itself after one call.
                    case CameraActions.Capture:
                        cameraMonitor.AddScheduleActionStopped(CaptureActionStopped);
                        cameraMonitor.AddStopped(CaptureStopped);
                        cameraMonitor.StartScheduledCapture();
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the unreachable-folder entry with a check-connection link and a link to the Video
        /// and Photo settings on the given folder; nothing is written when event logging is off.
        /// </summary>
        private static void LogWorkingFolderNotAvailable(string message, string folderContainsError)
        {
            if (!SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled) return;

            var log = AppEventLog.Factory.Instance.GetEventLog();
            log.Enabled = true;

            var checkConnectionLink = LogEntryFactory.CreateLinkInfo(message, StringResource.Strings.PleaseCheckConnection, new CheckConnectionCommand(), null);
            var showSettingsArgs = new SettingsTabCommandArgs(SettingsForm.ApplicationSettingsTab.VideoAndPhoto, true, folderContainsError);
            var showSettingsLink = LogEntryFactory.CreateLinkInfo(message, StringResource.Strings.SelectDifferentFolderFromVideoAndPhotoSettings, new FolderOpenAction(),
                showSettingsArgs);

            List<LinkInfo> infoList = new List<LinkInfo> { checkConnectionLink, showSettingsLink };

            log.AddEntry(LogEntryFactory.CreateEventLogEntry(message, LogEntryType.Error, infoList));
        }

        /// <summary>
        /// Writes an access-denied entry with a permission-change link and a link to the tab that
        /// owns the folder; GetFolderSubMenu throws for other tabs.
        /// </summary>
        private static void LogAccessDenied(string message, SettingsForm.ApplicationSettingsTab tab, string folderContainsError)
        {
            if (!SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled) return;

            var log = AppEventLog.Factory.Instance.GetEventLog();
            log.Enabled = true;

            var links = new List<LinkInfo>
            {
                CreateLinkInfo(message, StringResource.Strings.ChnageItsPermission, new ChangePermissionsCommand(), new ChangePermissionsArgs(folderContainsError)),
                CreateLinkInfo(message, GetFolderSubMenu(tab), new FolderOpenAction(), new SettingsTabCommandArgs(tab, true, folderContainsError))
            };

            log.AddEntry(LogEntryFactory.CreateEventLogEntry(message, LogEntryType.Error, links));
        }

        /// <summary>
        /// Stops every action still in the active list with the given stop type. Both callers
        /// remove the handlers first; a handler that removed entries from this list during the loop
        /// would make the enumeration throw.
        /// </summary>
        private void StopCameraActions(ScheduleActionStopType stopType)
        {
            foreach (var cameraAndCameraAction in _activeCameraAndCameraActionList)
            {
                var cameraMonitor = cameraAndCameraAction.Key;
                switch (cameraAndCameraAction.Value)
                {
                    case CameraActions.Broadcast:
                        cameraMonitor.StopScheduledBroadcasting(stopType);
                        break;
                    case CameraActions.Monitor:
                        cameraMonitor.StopScheduledMonitoring(stopType);
                        break;
                    case CameraActions.Capture:
                        cameraMonitor.StopScheduledCapture(stopType);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends pairs for each camera of the run; the lists were cleared by
        /// SetActiveAndInActiveCameraActionAndCameraAndCameraList just before.
        /// </summary>
        private void AddCameraAndCameraActions()
        {
            foreach (var camera in _cameras)
            {
                // A camera that is not a CameraMonitor2 gives null and is skipped below.
                var currentCamera = camera as CameraMonitor2;

                //cameras other than usb cameras are skipped if the network is not available
                if (!_networkIsAvailable && !(camera.Settings.CaptureSettings is IUsbCameraCaptureSettings))
                {
                    currentCamera = null;
                }

                if (currentCamera == null) continue;

                // Each action is added to both lists. The active list shrinks as actions stop; the
                // scheduled list keeps every entry so handlers can be removed later.
                if (GetSchedule().CameraActions.HasFlag(CameraActions.Broadcast))
                {
                    // Broadcast pairs are added without the one-time conflict check that capture
                    // and monitor go through.
                    _activeCameraAndCameraActionList.Add(new KeyValuePair<CameraMonitor2, CameraActions>(currentCamera, CameraActions.Broadcast));
                    _scheduledCameraAndCameraActionList.Add(new KeyValuePair<CameraMonitor2, CameraActions>(currentCamera, CameraActions.Broadcast));
                }
                if (GetSchedule().CameraActions.HasFlag(CameraActions.Capture))
                {
                    // For a one-time schedule, capture is skipped on a camera that another running
                    // one-time schedule is monitoring. The continue also skips the Monitor step
                    // below for this camera.
                    if (GetSchedule().ScheduleType == CameraScheduleType.OneTime && DoesStartEventExistForSameSchedule(currentCamera))
                    {
                        continue;
                    }
                    _activeCameraAndCameraActionList.Add(new KeyValuePair<CameraMonitor2, CameraActions>(currentCamera, CameraActions.Capture));
                    _scheduledCameraAndCameraActionList.Add(new KeyValuePair<CameraMonitor2, CameraActions>(currentCamera, CameraActions.Capture));
                }
                if (GetSchedule().CameraActions.HasFlag(CameraActions.Monitor))
                {
                    // The same conflict rule as for capture, written as its negation so only the
                    // Monitor entry is left out.
                    if (GetSchedule().ScheduleType != CameraScheduleType.OneTime || !DoesStartEventExistForSameSchedule(currentCamera))
                    {
                        _activeCameraAndCameraActionList.Add(new KeyValuePair<CameraMonitor2, CameraActions>(currentCamera, CameraActions.Monitor));
                        _scheduledCameraAndCameraActionList.Add(new KeyValuePair<CameraMonitor2, CameraActions>(currentCamera, CameraActions.Monitor));
                    }
                }
            }
        }

        /// <summary>
        /// True when another in-progress one-time schedule using this camera runs the opposing
        /// action (capture against monitor), so the two never run on one camera at once.
        /// </summary>
        private bool DoesStartEventExistForSameSchedule(ICameraProperties cameraManager)
        {
            // Looks only at other managers, by schedule Id, whose one-time schedule is in progress
            // and includes this camera's Id. The casts throw if the camera settings are not
            // CameraSettingsDecor.
            foreach (CameraScheduleManager cameraScheduleManager in from cameraScheduleManager in ScheduleService.GetInstance().GetScheduleManagers()
                                                                    where cameraScheduleManager.GetSchedule().Id != GetSchedule().Id
                                                                    where cameraScheduleManager.GetSchedule().LastRunStatus == CameraScheduleLastRunStatus.InProgress
                                                                    where cameraScheduleManager.GetSchedule().ScheduleType == CameraScheduleType.OneTime
                                                                    where cameraScheduleManager.GetSchedule().CameraIds.Contains(((CameraSettingsDecor)cameraManager.Settings).Id)
                                                                    select cameraScheduleManager)
            {
                // Example: this schedule monitors and another running one-time schedule on the
                // same camera captures, so the first test returns true.
                if ((GetSchedule().CameraActions & CameraActions.Monitor) == CameraActions.Monitor && (cameraScheduleManager.GetSchedule().CameraActions & CameraActions.Capture) == CameraActions.Capture)
                {
                    return true;
                }
                // The reverse case: this schedule captures and the other one monitors. Two
                // schedules that only broadcast never conflict.
                if ((GetSchedule().CameraActions & CameraActions.Capture) == CameraActions.Capture && (cameraScheduleManager.GetSchedule().CameraActions & CameraActions.Monitor) == CameraActions.Monitor)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prepares a fresh run: both lists, the camera list, all counters and the USB flag start
        /// empty again.
        /// </summary>
        private void SetActiveAndInActiveCameraActionAndCameraAndCameraList()
        {
            _scheduledCameraAndCameraActionList.Clear();
            _activeCameraAndCameraActionList.Clear();
            _cameras.Clear();
            // The chained assignment sets all four counters to zero.
            _triggerCompletedCount = _triggerLimitReachedCount = _updatedCount = _changedCameraRef = 0;
            _areBroadcastingErrorsPresent = false;

            // Only cameras named by the schedule and not disabled take part; an empty result ends
            // the run with NoValidAction.
            var camerasList = from camera in CameraManager.Cameras
                              let settings = (CameraSettingsDecor)camera.Settings
                              where GetSchedule().CameraIds.Contains(settings.Id)
                              where !settings.Disabled
                              select camera;

            foreach (var camera in camerasList)
            {
                _cameras.Add(camera);
                if (camera.Settings.CaptureSettings is IUsbCameraCaptureSettings)
                {
                    // The flag is set when any USB camera of this run is found.
                    _areBroadcastingErrorsPresent = true;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first active pair with the same camera Id and action, or -1
        /// when there is none or the list is empty.
        /// </summary>
        private int GetIndexOfCameraAndCameraActionInActiveCameraList(ICameraProperties currentCamera, CameraActions cameraActions)
        {
            int index = -1;

            if (_activeCameraAndCameraActionList.Count <= 0) return index;

            foreach (var cameraAndCameraAction in _activeCameraAndCameraActionList.Where(cameraAndCameraAction => ((CameraSettingsDecor)cameraAndCameraAction.Key.Settings).Id == ((CameraSettingsDecor)currentCamera.Settings).Id && cameraAndCameraAction.Value == cameraActions))
            {
                index = _activeCameraAndCameraActionList.IndexOf(cameraAndCameraAction);
                break;
            }

            return index;
        }

        /// <summary>
        /// Called by CaptureStopped, MonitoringResumed and BroadcastingRestarted. Unlike
        /// StopCameraProcess it counts nothing, so an emptied list always ends the run as
        /// ActionsInterrupted.
        /// </summary>
        private void RemoveCameraFromInActiveCameraAndCameraActionListAndUpdateLastRunStatus(ICameraProperties currentCamera, CameraActions cameraActions)
        {
            lock (_locker)
            {
                // Removes only the first match. Entries come from the scheduled list but are
                // removed from the active list, which works only because both lists hold the same
                // KeyValuePair values.
                foreach (var cameraAndCameraAction in _scheduledCameraAndCameraActionList
                    .Where(cameraAndCameraAction => ((CameraSettingsDecor)cameraAndCameraAction.Key.Settings).Id == ((CameraSettingsDecor)currentCamera.Settings).Id && cameraAndCameraAction.Value == cameraActions)
                    .Where(cameraAndCameraAction => _activeCameraAndCameraActionList.Count > 0))
                {
                    // Removing a pair that is no longer in the active list changes nothing, and
                    // the loop still stops after it.
                    _activeCameraAndCameraActionList.Remove(cameraAndCameraAction);
                    break;
                }

                // When the last active action leaves through a stop or resume event, the run is
                // reported as interrupted.
                if (_activeCameraAndCameraActionList.Count != 0) return;

                // ActionsInterrupted is reported through FailCameraSchedule, so LastRunStatus
                // becomes Failed.
                FailCameraSchedule(ScheduleStatus.ActionsInterrupted);
                StopCameraScheduleTimer();
                UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
            }
        }

        /// <summary>
        /// Handles a scheduled stop of one action: removes its pair, counts the stop type and, when
        /// no active pair remains, ends the run with a status picked from the counters.
        /// </summary>
        private void StopCameraProcess(ICameraProperties currentCamera, ScheduleActionStopType stopType, CameraActions cameraActions)
        {
            // The index is looked up before the switch; a camera already removed yields -1 and
            // only the counter changes.
            int cameraIndex = GetIndexOfCameraAndCameraActionInActiveCameraList(currentCamera, cameraActions);
            bool cameraCameraActionRemoved = false;

            switch (stopType)
            {
                case ScheduleActionStopType.Manual:
                case ScheduleActionStopType.Completed:
                    // The index is checked again because the list may have shrunk since it was
                    // looked up.
                    if (IsCameraCameraActionCameraAndCameraActionIndexValid(cameraIndex))
                    {
                        _activeCameraAndCameraActionList.RemoveAt(cameraIndex);
                    }
                    _triggerCompletedCount += 1;
                    break;
                case ScheduleActionStopType.UnregisteredVersionLimit:
                    if (IsCameraCameraActionCameraAndCameraActionIndexValid(cameraIndex))
                    {
                        _activeCameraAndCameraActionList.RemoveAt(cameraIndex);
                    }
                    _triggerLimitReachedCount += 1;
                    break;
                // Only this case sets the removed flag. Example: one action stops with
                // CameraSettingsUpdated, later the last one stops manually; the flag is false
                // then, so the run ends as Canceled, not CameraUpdated.
                case ScheduleActionStopType.CameraSettingsUpdated:
                    if (IsCameraCameraActionCameraAndCameraActionIndexValid(cameraIndex))
                    {
                        _activeCameraAndCameraActionList.RemoveAt(cameraIndex);
                    }
                    _updatedCount += 1;
                    cameraCameraActionRemoved = true;
                    break;
            }

            // Later stops that leave pairs behind only change counters; no status is raised until
            // the list is empty.
            if (_activeCameraAndCameraActionList.Count != 0) return;

            // Priority when the last action stops: a trial limit beats a settings update, which
            // beats a manual or completed stop. An unknown stop type changes no counter and can
            // leave the schedule open.
            if (_triggerLimitReachedCount > 0)
            {
                EndCameraSchedule(ScheduleStatus.TriggerLimitReached);
                StopCameraScheduleTimer();
                UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
            }
            else if ((_updatedCount > 0 && cameraCameraActionRemoved))
            {
                // The name shown is that of the camera whose stop emptied the list.
                EndCameraSchedule(ScheduleStatus.CameraUpdated, currentCamera.Settings.DisplayName);
                StopCameraScheduleTimer();
                UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
            }
            else if (_triggerCompletedCount > 0)
            {
                EndCameraSchedule(ScheduleStatus.Canceled);
                StopCameraScheduleTimer();
                UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
            }
        }

        /// <summary>
        /// True only for an index that exists in the active list as it is now.
        /// </summary>
        private bool IsCameraCameraActionCameraAndCameraActionIndexValid(int cameraCameraActionCameraAndCameraActionIndex)
        {
            // Guards against -1 and against the list having shrunk since the index was taken.
            return cameraCameraActionCameraAndCameraActionIndex != -1 && cameraCameraActionCameraAndCameraActionIndex < _activeCameraAndCameraActionList.Count;
        }

        /// <summary>
        /// Returns the index of every pair for the camera Id. The result is built into a list, so
        /// callers can remove items from the source list while walking it.
        /// </summary>
        private static IEnumerable<int> GetIndexOfAllCameraAndCameraActionList(IList<KeyValuePair<CameraMonitor2, CameraActions>> cameraAndCameraActionList, int cameraId)
        {
            return (from keyValuePair in cameraAndCameraActionList where cameraId == ((CameraSettingsDecor)keyValuePair.Key.Settings).Id select cameraAndCameraActionList.IndexOf(keyValuePair)).ToList();
        }

        /// <summary>
        /// Unhooks Elapsed before disposing, so a stopped run is not reported twice; it can still
        /// be called when no timer exists.
        /// </summary>
        private void StopCameraScheduleTimer()
        {
            // Null when no timer was created or it was already stopped, so callers can call this
            // on every exit path.
            if (_scheduleTimer == null) return;
            _scheduleTimer.Stop();
            _scheduleTimer.Elapsed -= TriggerTimeElapsed;
            _scheduleTimer.Dispose();
            _scheduleTimer = null;
        }

        /// <summary>
        /// Sets the timer for this run from the first trigger and starts it. A missing timer is
        /// first created by ResetCameraScheduleTimer.
        /// </summary>
        private void StartCameraScheduleTimer()
        {
            if (_scheduleTimer == null)
            {
                ResetCameraScheduleTimer();
            }

            // Guard for the case where the reset left no timer.
            if (_scheduleTimer == null) return;

            // Only the first trigger is used; a schedule with no triggers throws here.
            var trigger = GetSchedule().Triggers.ToList()[0];
            //if schedule has expire date then check if expire date is before the trigger end time, if it is, then 
            //start schedule with timer interval equal to the remaining time
            bool hasExpireDate = GetSchedule().ScheduleType == CameraScheduleType.OneTime && trigger.EnableExpireDate && trigger.ExpireDateTime > DateTime.Now;
            // Example: a 2-hour trigger on a one-time schedule that expires in 30 minutes gives an
            // interval of 1,800,000 ms, so the run ends at expiry.
            if (hasExpireDate)
            {
                //calculate how long till schedule expires
                TimeSpan timeSpanTillScheduleExpires = trigger.ExpireDateTime - DateTime.Now;
                // Abs is only a guard: hasExpireDate already makes the span positive.
                double milliseconds = Math.Abs(timeSpanTillScheduleExpires.TotalMilliseconds);
                //if trigger duration time is longer than the expire date
                if (trigger.Duration.TotalMilliseconds > milliseconds)
                {
                    //set the trigger interval with the ticks left till schedule expires
                    _scheduleTimer.Interval = (long)milliseconds;
                    _scheduleTimer.Start();
                    return;
                }
            }
            // Without an earlier expiry the interval is the full trigger duration.
            // System.Timers.Timer rejects an interval of zero or less, so the duration has to be
            // positive.
            _scheduleTimer.Interval = trigger.Duration.TotalMilliseconds;
            _scheduleTimer.Start();
        }

        /// <summary>
        /// The scheduled list is walked, not the active list, so handlers of actions that already
        /// stopped are removed as well.
        /// </summary>
        private void UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents()
        {
            foreach (KeyValuePair<CameraMonitor2, CameraActions> keyValuePair in _scheduledCameraAndCameraActionList)
            {
                UnsubscribeForStartCaptureAndSettingsUpdateEvents(keyValuePair.Key);
            }
            NetworkChange.NetworkAvailabilityChanged -= NetworkAvailabilityChanged;
        }

        /// <summary>
        /// All six handlers are removed whatever the action of the pair, since the monitor may have
        /// been subscribed for any of them.
        /// </summary>
        private void UnsubscribeForStartCaptureAndSettingsUpdateEvents(CameraMonitor2 cameraMonitor)
        {
            cameraMonitor.RemoveScheduleActionExpired(BroadcastingActionExpired);
            cameraMonitor.RemoveScheduleActionCancelled(MonitoringActionCancelled);
            cameraMonitor.RemoveScheduleActionStopped(CaptureActionStopped);
            cameraMonitor.RemoveStopped(CaptureStopped);
            cameraMonitor.RemoveRestarted(BroadcastingRestarted);
            cameraMonitor.RemoveResumed(MonitoringResumed);
        }

        /// <summary>
        /// Raises Started before StatusChanged with ScheduleStarted.
        /// </summary>
        private void MarkScheduleStarted()
        {
            GetSchedule().LastRunStatus = CameraScheduleLastRunStatus.InProgress;
            RaiseStarted();
            RaiseStatusChanged(new ScheduleStatusEventArgs(ScheduleStatus.ScheduleStarted));
        }

        /// <summary>
        /// Ends the run as Stopped and raises Stopped, then StatusChanged with the given status.
        /// </summary>
        private void EndCameraSchedule(ScheduleStatus status)
        {
            _networkAvailabilityChangedHasRunActions = false;
            GetSchedule().LastRunStatus = CameraScheduleLastRunStatus.Stopped;
            RaiseStopped();
            RaiseStatusChanged(new ScheduleStatusEventArgs(status));
        }

        /// <summary>
        /// Same as above, with the camera name passed in the status arguments.
        /// </summary>
        private void EndCameraSchedule(ScheduleStatus status, string cameraName)
        {
            _networkAvailabilityChangedHasRunActions = false;
            GetSchedule().LastRunStatus = CameraScheduleLastRunStatus.Stopped;
            RaiseStopped();
            RaiseStatusChanged(new ScheduleStatusEventArgs(status, cameraName));
        }

        /// <summary>
        /// Ends the run as Failed and raises Failed, then StatusChanged. It does not stop the
        /// timer; callers do that.
        /// </summary>
        private void FailCameraSchedule(ScheduleStatus status)
        {
            _networkAvailabilityChangedHasRunActions = false;
            GetSchedule().LastRunStatus = CameraScheduleLastRunStatus.Failed;
            RaiseFailed();
            RaiseStatusChanged(new ScheduleStatusEventArgs(status));
        }

        /// <summary>
        /// Used by the folder checks, which have already logged and queued their own messages.
        /// </summary>
        private void StopCameraActionsAndUpdateLastRunStatus()
        {
            // Unlike FailCameraSchedule, no status event is raised; the folder checks report
            // through notifications and the event log.
            _networkAvailabilityChangedHasRunActions = false;
            GetSchedule().LastRunStatus = CameraScheduleLastRunStatus.Failed;
            RaiseFailed();
            StopCameraScheduleTimer();
        }

        /// <summary>
        /// Ends the run as Interrupted; used for every outcome of the timer's end except a clean
        /// completion.
        /// </summary>
        private void InterruptCameraSchedule(ScheduleStatus status)
        {
            _networkAvailabilityChangedHasRunActions = false;
            GetSchedule().LastRunStatus = CameraScheduleLastRunStatus.Interrupted;
            RaiseInterrupted();
            RaiseStatusChanged(new ScheduleStatusEventArgs(status));
        }

        /// <summary>
        /// Used only when the timer ends a run with no removed cameras, early stops or camera
        /// errors.
        /// </summary>
        private void CompleteCameraSchedule()
        {
            _networkAvailabilityChangedHasRunActions = false;
            GetSchedule().LastRunStatus = CameraScheduleLastRunStatus.Completed;
            // Completion raises the Interrupted event, not Stopped; listeners tell the two apart
            // by LastRunStatus or the status args.
            RaiseInterrupted();
            RaiseStatusChanged(new ScheduleStatusEventArgs(ScheduleStatus.Completed));
        }

        /// <summary>
        /// Subscribed only when a broadcast could not start for lack of network; it is removed by
        /// the unsubscribe method when the run ends.
        /// </summary>
        private void NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            if (!e.IsAvailable) return;
            // Late network recovery only restarts broadcasts while this run is still in progress
            // and has queued actions.
            if (GetSchedule().LastRunStatus != CameraScheduleLastRunStatus.InProgress) return;
            if (_scheduledCameraAndCameraActionList.Count <= 0) return;

            // Uses the first trigger's duration, as StartCameraScheduleTimer does, but ignores any
            // earlier expire time.
            DateTime scheduleEndTime = ScheduleService.GetInstance().GetLastRunTime(GetSchedule()) + GetSchedule().Triggers.ToList()[0].Duration;
            // Broadcasts are not started when 300000 ms (five minutes) or less remain of the
            // trigger duration counted from the last run time; for a 60-minute trigger started at
            // 10:00, recovery after 10:55 does nothing.
            if ((scheduleEndTime - DateTime.Now).TotalMilliseconds <= 300000d) return;

            foreach (var cameraAndCameraAction in _scheduledCameraAndCameraActionList)
            {
                var cameraMonitor = cameraAndCameraAction.Key;
                // Only broadcast pairs are started here; capture and monitor pairs were already
                // started when the run began.
                if (cameraAndCameraAction.Value == CameraActions.Broadcast)
                {
                    cameraMonitor.AddScheduleActionExpired(BroadcastingActionExpired);
                    cameraMonitor.AddRestarted(BroadcastingRestarted);
                    cameraMonitor.StartScheduledBroadcasting();
                    // Marks that broadcasting actually started, so the timer's end handler does
                    // not report BroadcastingNotStarted.
                    _networkAvailabilityChangedHasRunActions = true;
                }
            }
        }

        /// <summary>
        /// Takes a removed camera out of the current run. Its handlers are removed and its pairs
        /// dropped from both lists without counting a stop, so the run is not ended here.
        /// </summary>
        private void CameraRemoved(object sender, CameraEventArgs e)
        {
            int cameraId = GetCameraId(e.Camera);
            // Counts removed cameras that belonged to this schedule, even ones skipped this run,
            // and cameras of this run whose Id the camera manager already took off the schedule;
            // the timer's end handler then reports CamerasRemoved.
            if (GetSchedule().CameraIds.Contains(cameraId) || ContainsCamera(cameraId))
            {
                _changedCameraRef++;
            }

            // Tested again because the Id test above may match through the schedule's camera list
            // alone.
            if (ContainsCamera(cameraId))
            {
                _cameras.Remove(e.Camera);
            }

            // Each pair of the camera is unhooked before removal, so its monitor no longer calls
            // this manager.
            if (_scheduledCameraAndCameraActionList.Count > 0)
            {
                // Indices are removed highest first so earlier indices stay valid during RemoveAt.
                foreach (int index in GetIndexOfAllCameraAndCameraActionList(_scheduledCameraAndCameraActionList, cameraId)
                    .OrderByDescending(index => index)
                    .Where(index => index > -1 && _scheduledCameraAndCameraActionList.Count > index))
                {
                    UnsubscribeForStartCaptureAndSettingsUpdateEvents(_scheduledCameraAndCameraActionList[index].Key);
                    _scheduledCameraAndCameraActionList.RemoveAt(index);
                }
            }

            // Pairs are dropped from the active list without any end check, so a run whose cameras
            // were all removed stays in progress until the timer fires.
            if (_activeCameraAndCameraActionList.Count > 0)
            {
                foreach (int index in GetIndexOfAllCameraAndCameraActionList(_activeCameraAndCameraActionList, cameraId)
                    .OrderByDescending(index => index)
                    .Where(index => index > -1 && _activeCameraAndCameraActionList.Count > index))
                {
                    _activeCameraAndCameraActionList.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// The cast throws if the camera settings are not CameraSettingsDecor.
        /// </summary>
        private static int GetCameraId(ICamera camera)
        {
            return ((CameraSettingsDecor)camera.Settings).Id;
        }

        /// <summary>
        /// Matches by settings Id, not by reference.
        /// </summary>
        private bool ContainsCamera(int removedCameraId)
        {
            return _cameras.Any(camera => GetCameraId(camera) == removedCameraId);
        }

        /// <summary>
        /// Handles one plain stop of a capture; the handler unhooks itself, so a monitor reports
        /// this at most once per subscription.
        /// </summary>
        private void CaptureStopped(object sender, EventArgs e)
        {
            var cameraMonitor = sender as CameraMonitor2;
            if (cameraMonitor == null) return;

            RemoveCameraFromInActiveCameraAndCameraActionListAndUpdateLastRunStatus(cameraMonitor, CameraActions.Capture);
            cameraMonitor.RemoveStopped(CaptureStopped);
        }

        /// <summary>
        /// Handles one resume of a monitoring action and then unhooks itself.
        /// </summary>
        private void MonitoringResumed(object sender, EventArgs e)
        {
            var cameraMonitor = sender as CameraMonitor2;
            if (cameraMonitor == null) return;

            RemoveCameraFromInActiveCameraAndCameraActionListAndUpdateLastRunStatus(cameraMonitor, CameraActions.Monitor);
            cameraMonitor.RemoveResumed(MonitoringResumed);
        }

        /// <summary>
        /// Handles one restart of a broadcast and then unhooks itself.
        /// </summary>
        private void BroadcastingRestarted(object sender, EventArgs e)
        {
            var cameraMonitor = sender as CameraMonitor2;
            if (cameraMonitor == null) return;

            RemoveCameraFromInActiveCameraAndCameraActionListAndUpdateLastRunStatus(cameraMonitor, CameraActions.Broadcast);
            cameraMonitor.RemoveRestarted(BroadcastingRestarted);
        }

        /// <summary>
        /// The stop type comes from the event arguments; this handler stays subscribed until the
        /// run is unsubscribed.
        /// </summary>
        private void CaptureActionStopped(object sender, BroadcastingEventArgs e)
        {
            var cameraMonitor = sender as CameraMonitor2;
            if (cameraMonitor == null) return;

            StopCameraProcess(cameraMonitor, e.GetStopType(), CameraActions.Capture);
        }

        /// <summary>
        /// A cancelled monitoring action is counted through StopCameraProcess with its own stop
        /// type.
        /// </summary>
        private void MonitoringActionCancelled(object sender, BroadcastingEventArgs e)
        {
            var cameraMonitor = sender as CameraMonitor2;
            if (cameraMonitor == null) return;

            StopCameraProcess(cameraMonitor, e.GetStopType(), CameraActions.Monitor);
        }

        /// <summary>
        /// An expired broadcast is counted the same way, keyed by the Broadcast action.
        /// </summary>
        private void BroadcastingActionExpired(object sender, BroadcastingEventArgs e)
        {
            var cameraMonitor = sender as CameraMonitor2;
            if (cameraMonitor == null) return;

            StopCameraProcess(cameraMonitor, e.GetStopType(), CameraActions.Broadcast);
        }

        private static void SetThreadCulture()
        {
            // Timer callbacks run on pool threads, so the culture is set before any text is built
            // for the user.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = LanguageManager.Instance.GetCurrentCultureInfo();
        }

        /// <summary>
        /// Ends the run when the trigger time is over, stopping the remaining actions and picking
        /// one status from the counters, the camera removals and the camera states.
        /// </summary>
        private void TriggerTimeElapsed(object sender, ElapsedEventArgs e)
        {
            // A run that already ended through stop events has nothing to report; one whose
            // cameras were all removed is still in progress and is reported below.
            if (GetSchedule().LastRunStatus != CameraScheduleLastRunStatus.InProgress) return;

            SetThreadCulture();
            // Handlers are removed before the actions are stopped, so the stop events raised by
            // StopCameraActions do not reach StopCameraProcess and change the counters or end the
            // schedule a second time.
            UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
            // Actions still in the active list are told the stop type Completed.
            StopCameraActions(ScheduleActionStopType.Completed);

            // Checked first: a broadcast schedule whose broadcasts never started is reported as
            // BroadcastingNotStarted, whatever else happened.
            if (!_networkAvailabilityChangedHasRunActions && GetSchedule().CameraActions.HasFlag(CameraActions.Broadcast))
            {
                InterruptCameraSchedule(ScheduleStatus.BroadcastingNotStarted);
                StopCameraScheduleTimer();
                return;
            }

            // Example: one camera removed, no early stops and one camera not in the Started state
            // gives CamerasRemovedWithCameraErrors.
            bool areCameraErrorsPresent = AreCameraErrorsPresent();
            // The branches run from the most combined outcome to the single ones, so the first
            // match wins; reordering them changes which status the user sees.
            if (_changedCameraRef > 0 && _triggerCompletedCount > 0 && areCameraErrorsPresent)
            {
                InterruptCameraSchedule(ScheduleStatus.CamerasRemovedAndActionsStoppedEarlyWithCameraErrors);
                StopCameraScheduleTimer();
                return;
            }
            if (_changedCameraRef > 0 && _triggerCompletedCount > 0)
            {
                InterruptCameraSchedule(ScheduleStatus.CamerasRemovedAndActionsStoppedEarly);
                StopCameraScheduleTimer();
                return;
            }
            if (_changedCameraRef > 0 && areCameraErrorsPresent)
            {
                InterruptCameraSchedule(ScheduleStatus.CamerasRemovedWithCameraErrors);
                StopCameraScheduleTimer();
                return;
            }
            if (_triggerCompletedCount > 0 && areCameraErrorsPresent)
            {
                InterruptCameraSchedule(ScheduleStatus.ActionsStoppedEarlyWithCameraErrors);
                StopCameraScheduleTimer();
                return;
            }
            if (_changedCameraRef > 0)
            {
                InterruptCameraSchedule(ScheduleStatus.CamerasRemoved);
                StopCameraScheduleTimer();
                return;
            }
            // A settings update is only counted in this combined test, so it never joins the
            // camera-error statuses above.
            if (_triggerCompletedCount > 0 || _updatedCount > 0)
            {
                InterruptCameraSchedule(ScheduleStatus.ActionsStoppedEarly);
                StopCameraScheduleTimer();
                return;
            }
            if (areCameraErrorsPresent)
            {
                InterruptCameraSchedule(ScheduleStatus.CameraErrors);
                StopCameraScheduleTimer();
                return;
            }

            // Reached only with no removed cameras, no counted stops and every camera in the
            // Started state.
            CompleteCameraSchedule();
            StopCameraScheduleTimer();
        }

        /// <summary>
        /// An empty camera list counts as no error.
        /// </summary>
        private bool AreCameraErrorsPresent()
        {
            // Any camera in the run that is not in the Started capture state counts as an error at
            // the end of the run.
            return _cameras.Any(camera => camera.CaptureStatus != CaptureState.Started);
        }

        /// <summary>
        /// Releases the timer and handlers; the finalizer call is then suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path releases nothing; only an explicit Dispose stops the timer and
        /// removes the handlers.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // A second call returns here.
            if (_isDisposed) return;

            if (disposing)
            {
                // Stops the timer first so Elapsed cannot fire while the handlers are being
                // removed.
                StopCameraScheduleTimer();
                UnsubscribeFromStartCaptureAndSettingsUpdateAndBecomingAwareOfNetworkAvailabilityEvents();
                CameraManager.GetInstance().RemoveCameraRemoved(CameraRemoved);
            }
            _isDisposed = true;
        }

        /// <summary>
        /// Runs only when Dispose was never called, and then releases nothing.
        /// </summary>
        ~CameraScheduleManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// Adding takes the same lock as raising, so it waits while StatusChanged handlers run.
        /// </summary>
        public void AddStatusChangedHandler(EventHandler<ScheduleStatusEventArgs> handler)
        {
            lock (_statusChangedLocker)
            {
                _statusChanged += handler;
            }
        }

        public void RemoveStatusChangedHandler(EventHandler<ScheduleStatusEventArgs> handler)
        {
            lock (_statusChangedLocker)
            {
                _statusChanged -= handler;
            }
        }

        /// <summary>
        /// Handlers run while the lock is held; a handler that adds or removes a handler from
        /// another thread will block until this one returns.
        /// </summary>
        private void RaiseStatusChanged(ScheduleStatusEventArgs e)
        {
            // The delegate is read and invoked under the lock, so no handler can be added or
            // removed during the call.
            lock (_statusChangedLocker)
            {
                if (_statusChanged != null)
                {
                    _statusChanged(this, e);
                }
            }
        }

        public void AddStartedHandler(EventHandler<EventArgs> handler)
        {
            lock (_startedLocker)
            {
                _started += handler;
            }
        }

        public void RemoveStartedHandler(EventHandler<EventArgs> handler)
        {
            lock (_startedLocker)
            {
                _started -= handler;
            }
        }

        /// <summary>
        /// Raised by MarkScheduleStarted only.
        /// </summary>
        private void RaiseStarted()
        {
            lock (_startedLocker)
            {
                if (_started != null)
                {
                    _started(this, new EventArgs());
                }
            }
        }

        public void AddFailedHandler(EventHandler<EventArgs> handler)
        {
            lock (_failedLocker)
            {
                _failed += handler;
            }
        }

        public void RemoveFailedHandler(EventHandler<EventArgs> handler)
        {
            lock (_failedLocker)
            {
                _failed -= handler;
            }
        }

        /// <summary>
        /// Raised by FailCameraSchedule and by StopCameraActionsAndUpdateLastRunStatus.
        /// </summary>
        private void RaiseFailed()
        {
            lock (_failedLocker)
            {
                if (_failed != null)
                {
                    _failed(this, new EventArgs());
                }
            }
        }

        public void AddStoppedHandler(EventHandler<EventArgs> handler)
        {
            lock (_stoppedLocker)
            {
                _stopped += handler;
            }
        }

        public void RemoveStoppedHandler(EventHandler<EventArgs> handler)
        {
            lock (_stoppedLocker)
            {
                _stopped -= handler;
            }
        }

        /// <summary>
        /// Raised by both EndCameraSchedule overloads.
        /// </summary>
        private void RaiseStopped()
        {
            lock (_stoppedLocker)
            {
                if (_stopped != null)
                {
                    _stopped(this, new EventArgs());
                }
            }
        }

        public void AddInterruptedHandler(EventHandler<EventArgs> handler)
        {
            lock (_interruptedLocker)
            {
                _interrupted += handler;
            }
        }

        public void RemoveInterruptedHandler(EventHandler<EventArgs> handler)
        {
            lock (_interruptedLocker)
            {
                _interrupted -= handler;
            }
        }

        /// <summary>
        /// Raised by InterruptCameraSchedule and by CompleteCameraSchedule.
        /// </summary>
        private void RaiseInterrupted()
        {
            lock (_interruptedLocker)
            {
                if (_interrupted != null)
                {
                    _interrupted(this, new EventArgs());
                }
            }
        }
    }
}
