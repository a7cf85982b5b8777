/*
 * Reacts to network, audio, program-launch and low-disk-space events for one camera, and puts
 * checks on the recording and temporary working folders in front of starting recording and
 * monitoring. The constructor subscribes to network availability, network address and FTP profile
 * events, then stores the camera and its FTP profile id. Recording checks the recording folder in
 * a fixed order: unreachable network path, denied access, then low disk space. Monitoring runs the
 * same checks and then repeats the access and disk-space checks on the temporary working folder. A
 * failed check writes a hyperlinked log entry or queues a notification instead of calling the base
 * start method.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.NetworkInformation;
using AppEventLog;
using AppNotificationManager;
using AppNotificationManager.Notifications;
using BackgroundServices;
using Cameras;
using Cameras.AudioGrabber;
using Cameras.Settings;
using Cameras.Settings.Ex;
using CameraLogs;
using DSUtilities.IO;
using Helpers;
using SecurityMonitorPro;
using SecurityMonitorPro.SettingsForm;
using SecurityMonitorPro.StringResource;

namespace CameraMonitoring
{
    /// <summary>
    /// Class inherits from the <see cref="Monitoring2.CameraMonitorBase"/> class. 
    /// This class controls camera's capturing, recording and monitoring.
    /// </summary>
    internal sealed partial class CameraMonitor2 : Monitoring2.CameraMonitorBase
    {
        #region constructor
        /// <summary>
        /// Initializes a new CameraMonitor2 instance.
        /// </summary>
        /// <param name="camera">Camera object that CameraMonitor2 class handles.</param>
        public CameraMonitor2(Cameras.Gdip.IGdipCamera camera)
            : base(camera)
        {
            // Network availability changes reported by the utility class and OS address changes
            // both reach OnNetworkAvailabilityChanged handlers, which can restart capture or
            // broadcasting after a network outage.
            networkUtilities = new DSUtilities.Net.NetworkUtilities();
            networkUtilities.NetworkAvailabilityChanged += new EventHandler<NetworkAvailabilityEventArgs>(OnNetworkAvailabilityChanged);
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(OnNetworkAvailabilityChanged);

            // Subscribes to FTP profile updates so changes made through the profile manager reach
            // this monitor.
            FtpProfileManager.Instance.ProfileUpdated += new EventHandler<ProfileEventArgs>(OnProfileUpdated);
            ApplyCurrentCulture();
            this.Camera = camera;
            // Keeps the FTP profile id that the camera's upload settings point to at construction
            // time.
            ftpProfileId = camera.Settings.FtpUploadSettings.FtpProfileId;
        }
        #endregion

        /// <summary>
        /// Asks the license service singleton whether the feature is enabled and returns its answer
        /// unchanged.
        /// </summary>
        private static bool IsFeatureEnabled()
        {
            return Licensing.LicenseService.Instance2().IsFeatureEnabled();
        }

        /// <summary>
        /// Starts capturing when the camera is idle and enabled, otherwise stops the camera activity.
        /// </summary>
        /// <param name="settings">Camera settings.</param>
        private void StartCaptureIfAllowed(ICameraSettings settings)
        {
            // None, Stopped and Failed count as idle, so an enabled camera starts capturing and
            // the method returns. Capturing or Starting leads to StopCameraActivity whether or not
            // the camera is disabled. A disabled idle camera and any other state cause no action.
            if (Camera.CaptureStatus == CaptureState.None || Camera.CaptureStatus == CaptureState.Stopped || Camera.CaptureStatus == CaptureState.Failed)
            {
                // The cast assumes the settings object is a CameraSettingsDecor; any other
                // implementation throws InvalidCastException.
                if (!((CameraSettingsDecor)settings).Disabled)
                {
                    Camera.StartCapture();
                    return;
                }
            }

            if (Camera.CaptureStatus == CaptureState.Capturing || Camera.CaptureStatus == CaptureState.Starting)
            {
                StopCameraActivity();
            }
        }

        /// <summary>
        /// Called when the network availability has changed.
        /// </summary>
        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // Applied first so the Strings lookups below resolve in the culture this sets.
            ApplyCurrentCulture();

            // Logs the restored-connection entry once after a confirmation was shown, then clears
            // the flag so later availability events do not log again.
            if (isConfirmationShown && e.IsAvailable)
            {
                isConfirmationShown = false;
                string message = string.Format(CultureInfo.CurrentUICulture, Strings.NetworkConnectionEnabled);
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateInfoLogEntry(message)));
            }

            // Restarts capture automatically only when the last failure was caused by the network
            // being unavailable and the camera is not disabled. Failures with other reasons are
            // left as they are.
            if (e.IsAvailable && Camera.CaptureStatus == CaptureState.Failed
                && CaptureFailureReason == Cameras.FrameGrabber.CaptureFailureReason.NetworkUnavailable
                && !((CameraSettingsDecor)Camera.Settings).Disabled)
            {
                StartCapture();
            }

            // Broadcast recovery applies only to cameras with USB capture settings that are
            // already capturing, and only to a broadcast whose state is Failed.
            if (e.IsAvailable && Camera.CaptureStatus == CaptureState.Capturing && Camera.Settings.CaptureSettings is IUsbCameraCaptureSettings)
            {
                // While a scheduled broadcast is active, a failed broadcast is restarted with the
                // Scheduled start type.
                if (scheduledBroadcastActive)
                {
                    if (BroadcastingStatus == BroadcastingState.Failed)
                    {
                        StartAction = ActionStartType.Scheduled;
                        base.StartBroadcasting(ReasonForStartingBroadcasting.NetworkRestored);
                    }
                }
                else
                {
                    // Outside a schedule, the broadcast is restarted only if Broadcasting is among
                    // the actions set to start next time.
                    CameraAction actions = GetActionToStartNextTime();
                    if (actions.HasFlag(CameraAction.Broadcasting) && BroadcastingStatus == BroadcastingState.Failed)
                    {
                        // Keeps ApplicationLaunch if that was the current start type; any other
                        // value becomes Scheduled. For example, a value of None becomes Scheduled.
                        StartAction = StartAction == ActionStartType.ApplicationLaunch ? ActionStartType.ApplicationLaunch : ActionStartType.Scheduled;
                        base.StartBroadcasting(ReasonForStartingBroadcasting.NetworkRestored);
                    }
                }
            }
        }

        #region Audio Event Handlers

        /// <summary>
        /// Called when audio playback has failed.
        /// </summary>
        protected override void RaiseAudioPlaybackFailedEvent(Cameras.AudioGrabber.PlaybackFailedEventArgs e)
        {
            // The base handler runs before the culture is applied and before any localized message
            // is built.
            base.RaiseAudioPlaybackFailedEvent(e);

            ApplyCurrentCulture();

            // Playback was stopped because the audio playback device is disabled or unplugged.
            if (e.Reason == Cameras.AudioGrabber.PlaybackFailureReason.DeviceIsDisabledOrUnplugged)
            {
                string fullMessage = string.Format(Strings.CameraManger_Listen_to_audio_has_stopped, Camera.Settings.DisplayName, Strings.ActionListenToAudioWasStopped, Strings.AudioPlaybackDeviceIsDisabledOrUnplugged);
                var link = CreateLinkInfo(fullMessage, Strings.AudioPlaybackDeviceIsDisabledOrUnplugged, new LogLinks.AudioPlaybackLinkCommand(), null);
                var entry = CreateCameraLogEvent(fullMessage, LogEntryType.Error, new LinkInfo[] { link });
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(entry));

                DialogHelper.ShowEnableDeviceDialog();
            }
            else if (e.Reason == Cameras.AudioGrabber.PlaybackFailureReason.LatencyIsTooHigh)
            {
                DialogHelper.ShowEnableAudioServiceMessage();
            }
            else if (e.Reason == Cameras.AudioGrabber.PlaybackFailureReason.GlitchesCountIsTooHigh)
            {
                DialogHelper.ShowEnableOtherDeviceDialog();
            }
        }

        /// <summary>
        /// Called when audio capturing has failed.
        /// </summary>
        protected override void RaiseAudioCapturingFailedEvent(Cameras.AudioGrabber.AudioCapturingFailedEventArgs e)
        {
            // The base handler always runs, even when the early return below skips the log entry.
            base.RaiseAudioCapturingFailedEvent(e);

            ApplyCurrentCulture();

            // While recording is in progress, no log entry is written for an audio capture
            // failure.
            if (RecordingStatus == RecordingState.Recording)
            {
                return;
            }

            // Stopped Windows audio services get an entry linking to those services; every other
            // reason gets the generic audio-device entry.
            CameraLogEntry entry = (e.Reason == AudioCaptureFailureReason.WindowsAudioServicesAreNotRunning)
                    ? BuildWindowsAudioServicesLogEntry()
                    : CreateAudioDeviceFailedMessage();
                    
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(entry));
        }

        /// <summary>
        /// Builds an error entry whose one link, titled with the Windows audio services text, runs
        /// the audio services command.
        /// </summary>
        private CameraLogEntry BuildWindowsAudioServicesLogEntry()
        {
            string message = string.Format(Strings.CameraManger_Listen_to_audio_has_stopped, Camera.Settings.DisplayName, Strings.ActionListenToAudioWasStopped, Strings.PleaseEnableWindowsAudioServices);
            string title = Strings.CameraManager_WindowsAudioServices;
            var link = CreateLinkInfo(message, title, new LogLinks.AudioServicesLinkCommand(), null);
            return CreateCameraLogEvent(message, LogEntryType.Error, new LinkInfo[] { link });
        }

        /// <summary>
        /// Builds an error entry whose one link, titled with the disabled-device text, runs the
        /// audio device command.
        /// </summary>
        private CameraLogEntry CreateAudioDeviceFailedMessage()
        {
            string message = string.Format(Strings.ActionListenToAudio_FailedMessage, Camera.Settings.DisplayName, Strings.CameraManager_Audio_device_failed);
            string title = Strings.Audio_Device_Disabled_LinkText;
            var link = CreateLinkInfo(message, title, new LogLinks.AudioDeviceLinkCommand(), null);
            return CreateCameraLogEvent(message, LogEntryType.Error, new LinkInfo[] { link });
        }

        #endregion // end audio event handlers



        #region StartRecording
        /// <summary>
        /// Starts camera video recording.
        /// </summary>
        void StartRecordingWithChecks()
        {
            // The checks run in order and the first failure stops the start. Reachability is
            // validated only for network paths, access denial for any path, then free space. Only
            // when all three pass is base.StartRecording called.
            if (NativeMethods.IsNetworkPath(Settings.RecordingFolder) && IsRecordingFolderUnavailable())
            {
                string message = string.Format(Strings.ActionIsNotStartedFolderIsNotAvailableCheckConnectionOrDestFolder, Settings.DisplayName, Strings.Action, Strings.VideoRecordingAction, Strings.WasNotStartedSinceMediaFolderIsNotAvailable, Strings.PleaseCheckConnection, Strings.Or, Strings.SelectDifferentFolderFromVideoAndPhotoSettings);
                LogFolderAccessError(message);
                NotificationManager.QueueNotification(CreateNetworkUnavailableNotification(Strings.UnableToStartActions));
            }
            else if (IsFolderInaccessible(Settings.RecordingFolder))
            {
                // The trailing false argument is passed unchanged to LogAccessDenied, and the
                // notification built next opens the Video and Photo settings tab.
                LogAccessDenied(Strings.VideoRecordingAction, Strings.MediaFolderMessage, Settings.RecordingFolder, ApplicationSettingsTab.VideoAndPhoto, false);
                string text = string.Format(CultureInfo.InvariantCulture, Strings.UnableToStartActionsAccessToMediFolderDeniedMessage, Strings.MediaFolderMessage, Environment.NewLine, Environment.NewLine, GetSelectFolderMessage(ApplicationSettingsTab.VideoAndPhoto));
                NotificationManager.QueueNotification(CreateAccessDeniedNotification(Settings.RecordingFolder, ApplicationSettingsTab.VideoAndPhoto, text));
            }
            else if (IsDiskSpaceLow(Settings.RecordingFolder))
            {
                // Low disk space on the recording folder is reported as the VideoClipSchedule
                // action.
                ReportFolderAccessFailure(Cameras.Settings.Ex.CameraAction.VideoClipSchedule, ApplicationSettingsTab.VideoAndPhoto, Settings.RecordingFolder);
            }
            else
            {
                // Start the recording
                SetStartType(autoStartSuppressed ? ActionStartType.ApplicationLaunch : ActionStartType.Scheduled);
                // autoStartSuppressed makes the next start count as ApplicationLaunch instead of
                // Scheduled. It is cleared once used, so later starts count as Scheduled again.
                autoStartSuppressed = false;
                base.StartRecording();
            }
        }


        /// <summary>
        /// Checks whether the recording folder is not available.
        /// </summary>
        /// <returns>True if the recording folder's network path is not available.</returns>
        public bool IsRecordingFolderUnavailable()
        {
            // The validator is given the recording folder and two true flags. This returns true
            // only for the NetworkPathNotAvailable result; any other failure returns false here
            // and is left to the access and disk-space checks.
            return IOFactory.Instance.CreateDirectoryValidator().Validate(Settings.RecordingFolder, true, true).DirectoryValidationResultType == DirectoryValidationResultType.NetworkPathNotAvailable;
        }


        /// <summary>
        /// Writes an error log entry with links to check the connection or select a different folder.
        /// </summary>
        /// <param name="message">Log entry message.</param>
        private void LogFolderAccessError(string message)
        {
            // Both links cover the whole message. The first runs the connection check; the second
            // opens the Video and Photo tab with the recording folder preselected.
            LinkInfo checkConnectionLink = CreateLinkInfo(message, Strings.PleaseCheckConnection, new LogLinks.CheckConnectionCommand(), null);
            var tabArgs = new Logging.SettingsTabCommandArgs(ApplicationSettingsTab.VideoAndPhoto, true, Settings.RecordingFolder);
            LinkInfo selectFolderLink = CreateLinkInfo(message, Strings.SelectDifferentFolderFromVideoAndPhotoSettings, new RecordingSupport.FolderOpenAction(), tabArgs);

            var links = new List<LinkInfo>();
            links.Add(checkConnectionLink);
            links.Add(selectFolderLink);

            // The entry goes straight to the application event log instead of through
            // RaiseWriteLogEntryEvent.
            HyperlinkedLogEntry entry = LogEntries.LogEntryFactory.CreateHyperlinkedEntry(message, LogEntryType.Error, links);
            AppEventLog.Factory.Instance.GetEventLog().AddEntry(entry);
        }

        #endregion

        #region StartMonitoring

        /// <summary>
        /// Runs when capture has started and decides whether monitoring may begin. It uses the
        /// recording-folder checks from StartRecordingWithChecks, then access and free-space checks
        /// on the temporary working folder. Any failure logs or notifies and leaves monitoring off.
        /// </summary>
        private void HandleCaptureStarted(Cameras.CaptureStartedEventArgs e)
        {
            if (NativeMethods.IsNetworkPath(Settings.RecordingFolder) && IsRecordingFolderUnavailable())
            {
                string message = string.Format(Strings.ActionIsNotStartedFolderIsNotAvailableCheckConnectionOrDestFolder, Settings.DisplayName, Strings.Action, Strings.Monitoring, Strings.WasNotStartedSinceMediaFolderIsNotAvailable, Strings.PleaseCheckConnection, Strings.Or, Strings.SelectDifferentFolderFromVideoAndPhotoSettings);
                LogFolderAccessError(message);
                NotificationManager.QueueNotification(CreateNetworkUnavailableNotification(Strings.UnableToStartActions));
            } 
            else if (IsFolderInaccessible(Settings.RecordingFolder))
            {
                LogAccessDenied(Strings.Monitoring, Strings.MediaFolderMessage, Settings.RecordingFolder, ApplicationSettingsTab.VideoAndPhoto, false);

                // The inner access-denied text is formatted in the current UI culture, while the
                // outer notification format uses the invariant culture.
                string notificationText = string.Format(CultureInfo.InvariantCulture, Strings.UnableToStartActions_AccessToMediaFolderDeniedMessage, Strings.UnableToStartActions,
                    string.Format(CultureInfo.CurrentUICulture, Strings.AccessToMediaFolderDeniedMessage, Strings.MediaFolderMessage),
                    Environment.NewLine, Environment.NewLine,
                    Strings.PleaseChangeItsPermissionsMessage,
                    Strings.Or,
                    GetSelectFolderMessage(ApplicationSettingsTab.VideoAndPhoto));

                NotificationManager.QueueNotification(CreateAccessDeniedNotification(Settings.RecordingFolder, ApplicationSettingsTab.VideoAndPhoto, notificationText));
            }
            else if (IsDiskSpaceLow(Settings.RecordingFolder))
            {
                ReportFolderAccessFailure(Cameras.Settings.Ex.CameraAction.Monitoring, ApplicationSettingsTab.VideoAndPhoto, Settings.RecordingFolder);
            }
            else if (IsFolderInaccessible(Settings.TemporaryWorkingFolder))
            {
                LogAccessDenied(Strings.Monitoring, Strings.Temporary_working_folder, Settings.TemporaryWorkingFolder, ApplicationSettingsTab.Advanced, false);

                string notificationText = string.Format(CultureInfo.InvariantCulture, Strings.UnableToStartActions_AccessToMedia_FolderDeniedMessage, Strings.UnableToStartActions, Strings.Access_to, Strings.Temporary_working_folder, Strings.Is_deniedMesasage, Environment.NewLine, Environment.NewLine, Strings.PleaseChangeItsPermissionsMessage,
                    Strings.Or,
                    GetSelectFolderMessage(ApplicationSettingsTab.Advanced));

                NotificationManager.QueueNotification(CreateAccessDeniedNotification(Settings.TemporaryWorkingFolder, ApplicationSettingsTab.Advanced, notificationText));
            }
            else if (IsDiskSpaceLow(Settings.TemporaryWorkingFolder))
            {
                ReportFolderAccessFailure(Cameras.Settings.Ex.CameraAction.Monitoring, ApplicationSettingsTab.Advanced, Settings.TemporaryWorkingFolder);
            }
            else
            {
                // isScheduleActive makes this start count as ApplicationLaunch, then is cleared so
                // later starts count as Scheduled. The start type is also reset to None.
                SetStartAction(isScheduleActive ? ActionStartType.ApplicationLaunch : ActionStartType.Scheduled);
                isScheduleActive = false;
                SetStartType(ActionStartType.None);

                // Start camera monitoring
                captureStartReason = e.Reason;
                // The capture start reason is saved just before base.StartMonitoring, so it
                // matches this capture start.
                base.StartMonitoring();
            }
        }

        #endregion

        #region Launch program start
        /// <summary>
        /// Directs camera event StartingLaunchProgram. Creates a log entry.
        /// </summary>
        /// <param name="e">Camera event arguments.</param>
        protected override void RaiseStartingLaunchProgramEvent(Cameras.StartingLaunchProgramEventArgs e)
        {
            base.RaiseStartingLaunchProgramEvent(e);

            // Null or empty parameters use the shorter format without a parameters part. Otherwise
            // the parameter label and the parameter values are added.
            string message = string.IsNullOrEmpty(e.Parameters)
                ? string.Format(CultureInfo.InvariantCulture, Strings.LaunchingProgramLaunchProgram, Strings.MotionWasDetected, Strings.ActionLaunchProgram, e.ProgramName)
                : string.Format(CultureInfo.InvariantCulture, Strings.LaunchingProgramLaunchProgramWithParameters, Strings.MotionWasDetected, Strings.ActionLaunchProgram, e.ProgramName, Strings.Parameters, e.Parameters);

            // The program message is placed inside the per-camera format along with the camera's
            // display name and logged as information.
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Strings.CameraManager_Program_started, Camera.Settings.DisplayName, message), LogEntryType.Information)));
        }
        #endregion

        #region Launch program failed
        /// <summary>
        /// Directs camera event LaunchProgramFailed. Creates a log entry.
        /// </summary>
        /// <param name="e">Camera event arguments.</param>
        protected override void RaiseLaunchProgramFailedEvent(Cameras.LaunchProgramFailedEventArgs e)
        {
            base.RaiseLaunchProgramFailedEvent(e);

            // The entry's one link opens the program location command with window arguments built
            // from the camera's settings id.
            string fullMessage = string.Format(Strings.UnableToLaunchSelectedProgram, Camera.Settings.DisplayName, e.ProgramName);
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(
                CreateCameraLogEvent(
                fullMessage,
                LogEntryType.Error,
                new List<AppEventLog.LinkInfo>()
                {
                   CreateLinkInfo(fullMessage, Strings.ProgramLocation, new LogLinks.ProgramLocationLinkCommand(),
                       new App.Commands.CameraCommandArgsWithWindow.CameraCommandArgsWithWindow2(((CameraSettingsDecor)Camera.Settings).Id))
                })));
        }
        #endregion

        #region Low disc space encountered
        /// <summary>
        /// Low disc space encountered.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void RaiseEncounteredLowDiscSpaceEvent(Cameras.EncounteredLowDiscSpaceEventArgs e)
        {
            // Culture is applied before the base handler and before any message below is
            // formatted.
            ApplyCurrentCulture();

            base.RaiseEncounteredLowDiscSpaceEvent(e);

            // The comparison ignores case but must match the whole path. For example, "D:\Rec"
            // matches "d:\rec", but "D:\Rec\" or a subfolder does not count as the media folder.
            bool isMediaFolder = string.Compare(Settings.RecordingFolder, e.FolderPath, true, CultureInfo.InvariantCulture) == 0;

            if (isMediaFolder)
            {
                #region Auto File Deletion
                BackgroundServices.IAutoFileDeletionSettings autoFileDeletionSettings = CreateAutoFileDeletionSettings();
                // When a deletion criterion is set, the settings are applied to the service and
                // old files are deleted on a separate thread. IsBackground keeps that thread from
                // holding the process open at exit.
                if (autoFileDeletionSettings.DeletionCriteria != BackgroundServices.AutoFileDeletionCriteria.None)
                {
                    BackgroundServices.AutoFileDeletionServicesProxy.Instance.ApplyAutoFileDeletionSettings(autoFileDeletionSettings);

                    var workingThread = new System.Threading.Thread(ForceDeleteOldFiles);
                    workingThread.IsBackground = true;
                    workingThread.Name = "Auto Delete Files";                        
                    workingThread.Start();
                }
                #endregion
            }

            // Above the upper limit the handler returns without warning. Auto deletion above has
            // already been started by then.
            if (GetFreeDiskSpace(e.FolderPath) > Cameras.ValidationInformation.LowDiscSpaceNotificationUpperLimit)
            {
                return;
            }

            // For example, "C:\Rec" gives "C:\" and "\\server\share\Rec" gives "\\server\share". A
            // null path gives null, which the check below skips.
            string physicalDriveRoot = System.IO.Path.GetPathRoot(e.FolderPath);

            // The media folder points to the Video and Photo tab; any other folder is treated as
            // the temporary working folder and points to Advanced.
            ApplicationSettingsTab tab =
                isMediaFolder ? ApplicationSettingsTab.VideoAndPhoto
                : ApplicationSettingsTab.Advanced;

            string tabName = GetSelectDriveMessage(tab);

            if (physicalDriveRoot != null)
            {
                string volumeLabel = GetDriveVolumeLabel(System.IO.Path.GetFullPath(physicalDriveRoot));
                // An empty or missing volume label falls back to the Local Disk text.
                string driveLabel = String.IsNullOrEmpty(volumeLabel) ? Strings.Local_Disk : volumeLabel;

                // Trailing backslashes are removed for display, so "C:\" becomes "C:".
                physicalDriveRoot = physicalDriveRoot.TrimEnd(new char[] { '\\' });

                // Network paths get a message naming only the drive label. Local drives get the
                // label plus the root and a suggestion to run Disk Cleanup.
                string fullMessage = NativeMethods.IsNetworkPath(e.FolderPath) ?
                    string.Format(CultureInfo.CurrentUICulture, Strings.YouAreRunningOutOfDiscSpaceOnTHEDrive, string.Format(Strings.RunningOutOfDiscSpaceOn, driveLabel), Strings.PleaseMessage, tabName) :
                    string.Format(CultureInfo.CurrentUICulture, Strings.YouAreRunningOutOfSpaceOnThePhysicalDrive, string.Format(Strings.RunningOutOfDiscSpaceOn, string.Format(Strings.Drive_InParentheses, driveLabel, physicalDriveRoot)), Strings.PleasePerform, Strings.DiskCleanUP, Strings.Or, tabName);
                // Network paths get one link to the settings tab. Local drives also get a first
                // link that runs Disk Cleanup on the trimmed drive root.
                var links = NativeMethods.IsNetworkPath(e.FolderPath) ?
                    new LinkInfo[] { CreateLinkInfo(fullMessage, tabName, new RecordingSupport.FolderOpenAction(), 
                        new Logging.SettingsTabCommandArgs(tab, true, e.FolderPath)) }
                    : new LinkInfo[] { CreateLinkInfo(fullMessage, Strings.DiskCleanUP, new LogLinks.DiskCleanupCommand(), new LogLinks.DiskCleanupArgs(physicalDriveRoot)), CreateLinkInfo(fullMessage, tabName, new RecordingSupport.FolderOpenAction(), new Logging.SettingsTabCommandArgs(tab, true, e.FolderPath)) };
                RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(LogEntries.LogEntryFactory.CreateHyperlinkedEntry(fullMessage, LogEntryType.Warning, links)));
                // For local drives the label is reused with the root added, for example the label
                // followed by "C:" in the parenthesized format.
                driveLabel = NativeMethods.IsNetworkPath(e.FolderPath) ? driveLabel
                    : string.Format(CultureInfo.CurrentUICulture, Strings.Drive_InParentheses, driveLabel, physicalDriveRoot);

                string messageToDisplay = string.Format(CultureInfo.CurrentUICulture, Strings.YouAreRunningOutOfDiskSpaceMessage, driveLabel, Environment.NewLine);

                // The pop-up is shown for 20 seconds. Its one link is created with zero offsets
                // and carries the tab and drive root for the disk space command.
                var notification = new LowDiskSpaceNotification(null, e.FolderPath);
                notification.Category = NotificationCategory.MISC;
                notification.DisplayInterval = TimeSpan.FromSeconds(20);
                notification.Message = LogEntries.LogEntryFactory.CreateHyperlinkedEntry(messageToDisplay, LogEntryType.Warning, new LinkInfo[] { new LinkInfo(0, 0, new LogLinks.DiskCleanupCommand(), new NotificationLinks.DiskSpaceCommandArgs(tab, physicalDriveRoot)) });

                NotificationManager.QueueNotification(notification);
            }
        }
        #endregion
    }
}
