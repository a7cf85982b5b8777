/*
 * Runs the main window's camera menus and the layout around them. SetActiveCamera attaches the
 * form's handlers to one camera's events at a time. Those handlers work out the text and enabled
 * state of the recording, monitoring, broadcasting, snapshot and settings items from that camera's
 * capture, recording, monitoring and broadcasting states, and the Toggle methods read the same
 * states to decide whether to start or stop. Resize and thumbnail events keep the thumbnail strip,
 * the splitter limits and the selected camera window in step with the paged layout panel. Startup
 * code applies the launch and power settings, handles a Start command line, and runs automatic
 * file deletion from a cloned snapshot of the media-file settings.
 */
namespace CameraMonitor
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using AppEventLog;
    using ApplicationSettings;
    using AsyncAudioPlayerContract;
    using AudioPlayerContract;
    using AuthenticationManager;
    using BackgroundServices;
    using Cameras;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using CameraWindow;
    using CommandLineParser;
    using DSUtilities;
    using DSUtilities.DAR;
    using DSUtilities.Settings.Manual;
    using DSUtilities.SystemInformation;
    using PreviewLayoutManager;
    using SecurityMonitorPro.StringResource;
    using ThumbnailStripControl;
    using SettingsLaunchMode = ApplicationSettings.ApplicationLaunchMode;
    using CommandLineLaunchMode = CommandLineParser.ApplicationLaunchMode;

    internal sealed partial class MainForm : Form, IAuthenticator, ILockable
    {
        private void SetActiveCamera(ICamera camera)
        {
            // Choosing the camera that is already active returns here, so its handlers are not
            // attached a second time; without this check each of its events would update the menus
            // twice.
            if (activeCamera == camera) return;

            // The old camera is detached before the field changes, so its events stop driving the
            // menus once another camera, or none, is active.
            if (activeCamera != null)
                UnsubscribeCameraEvents(activeCamera);

            activeCamera = camera;

            // The cast throws if the new camera does not implement ICameraEvents.
            if (activeCamera != null)
                SubscribeCameraEvents((ICameraEvents)activeCamera);

            // Runs even when camera is null, which leaves the menus in their no-camera state.
            UpdateMenuState();
        }

        private void RefreshCameraView()
        {
            // Without configured cameras the window is not restored and no camera window gets
            // focus.
            if (!EnsureCamerasConfigured()) return;

            Helpers.DialogHelper.RestoreMainFormIfMinimized();
            FocusSelectedCameraWindow();
        }

        private void SubscribeCameraEvents(ICameraEvents cameraEvents)
        {
            // Both methods throw on null, and SetActiveCamera calls them only for a non-null
            // camera.
            if (cameraEvents == null)
                throw new ArgumentNullException(Resources2.StringLookup.GetString(56046));

            // Eleven events are routed to three handlers: broadcast events refresh only the
            // broadcast item, capture events rebuild the whole menu state, and monitoring and
            // recording events refresh the monitoring and recording items.
            cameraEvents.BroadcastingStopped += OnBroadcastStateChanged;
            cameraEvents.BroadcastingFailed += OnBroadcastStateChanged;
            cameraEvents.BroadcastingStarted += OnBroadcastStateChanged;
            cameraEvents.MonitoringStopped += OnCameraStateChanged;
            cameraEvents.MonitoringStarted += OnCameraStateChanged;
            cameraEvents.CaptureFailed += OnCaptureStateChanged;
            cameraEvents.CaptureStarted += OnCaptureStateChanged;
            cameraEvents.CaptureStopped += OnCaptureStateChanged;
            cameraEvents.RecordingCompleted += OnCameraStateChanged;
            cameraEvents.RecordingStopped += OnCameraStateChanged;
            cameraEvents.RecordingStarted += OnCameraStateChanged;
        }

        private void UnsubscribeCameraEvents(ICameraEvents cameraEvents)
        {
            if (cameraEvents == null)
                throw new ArgumentNullException(Resources2.StringLookup.GetString(56046));

            // This list must match the one in SubscribeCameraEvents event for event; any event
            // left out here keeps the form's handler attached to a camera that is no longer
            // active.
            cameraEvents.BroadcastingStopped -= OnBroadcastStateChanged;
            cameraEvents.BroadcastingFailed -= OnBroadcastStateChanged;
            cameraEvents.BroadcastingStarted -= OnBroadcastStateChanged;
            cameraEvents.MonitoringStopped -= OnCameraStateChanged;
            cameraEvents.MonitoringStarted -= OnCameraStateChanged;
            cameraEvents.CaptureFailed -= OnCaptureStateChanged;
            cameraEvents.CaptureStarted -= OnCaptureStateChanged;
            cameraEvents.CaptureStopped -= OnCaptureStateChanged;
            cameraEvents.RecordingCompleted -= OnCameraStateChanged;
            cameraEvents.RecordingStopped -= OnCameraStateChanged;
            cameraEvents.RecordingStarted -= OnCameraStateChanged;
        }

        private void UpdateMenuState()
        {
            // With no active camera, only the properties item is changed and the per-activity
            // items keep whatever state they last had.
            if (GetActiveCamera() == null)
            {
                cameraPropertiesMenuItem.Enabled = true;
                return;
            }

            UpdateRecordingMenu();
            UpdateMonitoringMenu();
            UpdateBroadcastMenu();
            UpdateSnapshotMenu();

            // This runs after the four per-item updates and sets cameraPropertiesMenuItem, cameraSettingsMenuItem
            // and editCameraMenuItem from the capture state alone.
            UpdateCaptureMenus(GetActiveCamera());

            // A camera whose settings are marked Disabled gets all four activity items enabled,
            // which overrides the capture checks made above.
            if (GetActiveCamera().Settings.Disabled)
            {
                toggleRecordingMenuItem.Enabled = toggleMonitoringMenuItem.Enabled = toggleBroadcastingMenuItem.Enabled = takePhotoMenuItem.Enabled = true;
            }
        }

        private void UpdateCaptureMenus(ICameraProperties camera)
        {
            // All three items are enabled only while capture is Started; Starting, Stopped or
            // Failed disable them.
            cameraPropertiesMenuItem.Enabled = cameraSettingsMenuItem.Enabled = editCameraMenuItem.Enabled =
                camera.CaptureStatus == CaptureState.Started;
        }

        private void UpdateRecordingMenu()
        {
            // Setting the UI culture here makes the Strings lookups below resolve in the culture
            // held in currentCulture, whichever thread raised the camera event that led here.
            Thread.CurrentThread.CurrentUICulture = currentCulture;
            if (GetActiveCamera() == null) return;
            var camera = GetActiveCamera();
            // The text offers Stop only while recording is Started or Starting and monitoring is
            // Stopped. For example, Started recording with monitoring Started still shows Start
            // Recording.
            toggleRecordingMenuItem.Text = (camera.RecordingStatus == RecordingState.Started ||
                                camera.RecordingStatus == RecordingState.Starting) &&
                               camera.MonitoringStatus == MonitoringState.Stopped
                ? Strings.StopRecording
                : Strings.StartRecording;
            // Enabled always for a Disabled camera; otherwise capture must be Started and
            // recording must not be Preparing.
            toggleRecordingMenuItem.Enabled = camera.Settings.Disabled ||
                                  ((camera.CaptureStatus == CaptureState.Started &&
                                  !(camera.RecordingStatus == RecordingState.Preparing)));
        }

        private void UpdateBroadcastMenu()
        {
            Thread.CurrentThread.CurrentUICulture = currentCulture;
            if (GetActiveCamera() == null) return;
            var camera = GetActiveCamera();

            // States not listed here, such as Starting, leave the text as it was, so a camera that
            // is starting to broadcast keeps its previous label until Started arrives.
            switch (camera.BroadcastingStatus)
            {
                case BroadcastingState.Started:
                    toggleBroadcastingMenuItem.Text = Strings.StopBroadcasting;
                    break;
                case BroadcastingState.Failed:
                case BroadcastingState.Stopped:
                    toggleBroadcastingMenuItem.Text = Strings.StartBroadcasting;
                    break;
            }

            // Unlike the recording and monitoring items, this one does not look at the Preparing
            // recording state.
            toggleBroadcastingMenuItem.Enabled = camera.Settings.Disabled || camera.CaptureStatus == CaptureState.Started;
        }

        private void UpdateMonitoringMenu()
        {
            Thread.CurrentThread.CurrentUICulture = currentCulture;
            if (GetActiveCamera() == null) return;
            var camera = GetActiveCamera();

            // Any monitoring state other than Started or Stopped leaves the previous text in
            // place.
            switch (camera.MonitoringStatus)
            {
                case MonitoringState.Started:
                    toggleMonitoringMenuItem.Text = Strings.StopMonitoring;
                    break;

                case MonitoringState.Stopped:
                    toggleMonitoringMenuItem.Text = Strings.StartMonitoring;
                    break;
            }

            // Because && binds tighter than ||, this reads: Disabled, or (capture Started and
            // recording not Preparing), the same rule as the recording item.
            toggleMonitoringMenuItem.Enabled = camera.Settings.Disabled ||
                                      camera.CaptureStatus == CaptureState.Started && !(camera.RecordingStatus == RecordingState.Preparing);
        }

        private void UpdateSnapshotMenu()
        {
            if (GetActiveCamera() == null) return;
            var camera = GetActiveCamera();

            // The snapshot item has no Disabled override of its own; UpdateMenuState enables it
            // for Disabled cameras after this runs.
            takePhotoMenuItem.Enabled = camera.CaptureStatus == CaptureState.Started;
        }

        private static void ToggleRecording(ICamera camera)
        {
            // Stops when recording is Started or Starting and monitoring is anything but Started;
            // in every other case, including Preparing, StartRecording is called.
            if ((camera.RecordingStatus == RecordingState.Started ||
                 camera.RecordingStatus == RecordingState.Starting) &&
                camera.MonitoringStatus != MonitoringState.Started)
            {
                camera.StopRecording();
                return;
            }

            camera.StartRecording();
        }

        private static void ToggleMonitoring(ICamera camera)
        {
            if (camera.MonitoringStatus == MonitoringState.Started)
            {
                camera.StopMonitoring();
                return;
            }

            camera.StartMonitoring();
        }

        private static void ToggleBroadcasting(ICamera camera)
        {
            // Failed is treated like Stopped, so choosing the item after a failure starts a new
            // broadcast; any state not listed here makes the call do nothing.
            switch (camera.BroadcastingStatus)
            {
                case BroadcastingState.Failed:
                case BroadcastingState.Stopped:
                    camera.StartBroadcasting(ReasonForStartingBroadcasting.Manual);
                    break;

                case BroadcastingState.Starting:
                case BroadcastingState.Started:
                    camera.StopBroadcasting(ReasonForStoppingBroadcasting.Manual);
                    break;
            }
        }

        /// <summary>
        /// Monitoring and recording changes can change each other's labels and enabled states, so
        /// both items are refreshed together.
        /// </summary>
        private void OnCameraStateChanged(object sender, EventArgs args)
        {
            UpdateMonitoringMenu();
            UpdateRecordingMenu();
        }

        /// <summary>
        /// Capture state decides almost every item's enabled state, so the whole menu is rebuilt.
        /// </summary>
        private void OnCaptureStateChanged(object sender, EventArgs args)
        {
            UpdateMenuState();
        }

        private void OnBroadcastStateChanged(object sender, EventArgs args)
        {
            UpdateBroadcastMenu();
        }

        private void UpdateThumbnailStrip()
        {
            // The strip is shown only when more cameras exist than one page of the current layout
            // can hold. For example, with a layout that fits 4, 4 cameras hide it and 5 show it.
            if (layoutPanel.CameraCount == 0 ||
                layoutPanel.CameraCount <= ControlLayoutPanel.GetMaxControlCount(layoutPanel.PreviewLayout))
                HideThumbnailStrip();
            else
            {
                // The splitter is brought to the front before it is shown, so it is drawn above
                // the panels it sits between.
                previewSplitter.BringToFront();

                thumbnailStrip.Visible = true;
                previewSplitter.Visible = true;
                // The layout panel gets a top gap from GetScaledPadding while the strip is shown,
                // and HideThumbnailStrip sets it back to zero.
                layoutPanel.Padding = GetScaledPadding();
            }
        }

        private void HideThumbnailStrip()
        {
            previewSplitter.Visible = false;
            thumbnailStrip.Visible = false;
            layoutPanel.Padding = new Padding(0);
        }

        private static Padding GetScaledPadding()
        {
            return new Padding(0, ScaleByDpi(3), 0, 0);
        }

        private static int ScaleByDpi(int value)
        {
            // Rounds half away from zero. At a scale of 1.5 the 3 pixels passed in by
            // GetScaledPadding become 4.5, which gives 5.
            return (int)Math.Round(value * DpiScaleFactors.ScaleFactorY, MidpointRounding.AwayFromZero);
        }

        private static int ScaleForThumbnails(int value)
        {
            // This one truncates instead of rounding, so at 1.5 a value of 3 gives 4.
            return (int)(value * ThumbnailStripControl.Utilities.GeneralUtilities.ScaleFactorY);
        }

        private void ResizePreviewSplitter()
        {
            // The reported main-area height counts the strip only while it is visible.
            Helpers.DialogHelper.SetMainAreaHeight(
                layoutPanel.Height + bottomBar.Height +
                (thumbnailStrip.Visible ? thumbnailStrip.Height : 0));
            // 200 scaled pixels is the lowest MinExtra allowed while the strip is shown.
            double splMin = 200 * ThumbnailStripControl.Utilities.GeneralUtilities.ScaleFactorY;
            if (thumbnailStrip.Visible)
            {
                // Worked at scale 1: a panel 600 high with a 100-high strip gives 600 - (150 -
                // 100) = 550, which is kept; a panel 200 high gives 150, which the check below
                // raises to 200.
                previewSplitter.MinExtra =
                       (int)
                       (layoutPanel.Height -
                        ((150 * ThumbnailStripControl.Utilities.GeneralUtilities.ScaleFactorY) - thumbnailStrip.Height));
                if (previewSplitter.MinExtra <= splMin)
                    previewSplitter.MinExtra = (int)splMin;
            }
            else
                previewSplitter.MinExtra =
                    (int)
                    (Helpers.DialogHelper.GetMainAreaHeight() - (Helpers.DialogHelper.GetMainAreaHeight() * .45F) -
                     thumbnailStrip.Height);

            previewSplitter.MinSize = (int)(70 * ThumbnailStripControl.Utilities.GeneralUtilities.ScaleFactorY);
        }

        private void OnFormResized(object sender, EventArgs e)
        {
            ResizePreviewSplitter();
        }

        private void OnLayoutPanelResized(object sender, EventArgs e)
        {
            ResizePreviewSplitter();
            // At zero height no camera window can be on screen, so selection is left as it is.
            if (layoutPanel.Height != 0)
                SelectFirstVisibleCamera();
        }

        /// <summary>
        /// When the selected camera window is not on the page in view, the first shown window that
        /// holds a camera is selected instead.
        /// </summary>
        private void SelectFirstVisibleCamera()
        {
            var selected = FindSelectedWindow();
            if (selected != null && selected.Visible) return;
            // Windows that hold no camera are skipped; if no shown window holds one, nothing is
            // selected.
            var first = cameraWindows.FirstOrDefault(window => window.Visible && window.Camera != null);
            if (first != null) first.IsSelected = true;
        }

        private void OnEventLogPanelResized(object sender, EventArgs e)
        {
            ResizePreviewSplitter();
        }

        private void OnThumbnailSelectionChanged(object sender,
            ThumbnailSelectionChangedEventArgs e)
        {
            // If no window is selected, IndexOf returns -1, so any new index counts as a move to
            // the right.
            var index = cameraWindows.IndexOf(FindSelectedWindow());
            if (index == e.CurrentSelectionIndex) return; // Step required to leave control when selecting the same ID multiple times. 
            var newSelectedCameraWindow = cameraWindows[e.CurrentSelectionIndex];
            // The page slides in the direction of travel. For example, moving the selection from
            // index 2 to 5 uses Right, and from 5 to 2 uses Left.
            layoutPanel.ShowPageContainingControl(newSelectedCameraWindow,
                e.CurrentSelectionIndex > index ? ArrowDirection.Right : ArrowDirection.Left);
            // Selection is set after the page change, so the window is selected once its page is
            // in view.
            newSelectedCameraWindow.IsSelected = true;
        }

        private void OnThumbnailsSwapped(object sender, ThumbnailsSwappedEventArgs e)
        {
            // Swap between involved camera windows. 
            SwapCameraWindows(e.OriginalIndex, e.NewIndex);
            // Applies swap to the controlLayoutPanel's data: order of controls in the cache.
            layoutPanel.SwapControls(e.OriginalIndex, e.NewIndex);
            // The strip's bar moves to the selected camera's new place, so the page shown holds
            // the highlighted thumbnail's camera.
            thumbnailStrip.SelectControl(cameraWindows.IndexOf(FindSelectedWindow()));
            UpdateLayoutCapacity(layoutPanel.CurrentLayoutCapacity);
        }

        private void SyncThumbnailContextMenu(object sender, EventArgs e)
        {
            // Handles only CameraWindow senders; for anything else the lookup index is -1 and the
            // method returns before assigning a menu.
            var cameraWindow = sender as CameraWindow;
            var index = cameraWindows.IndexOf(cameraWindow);
            var cameraThumbnail = thumbnailStrip.GetControl(index);

            if (cameraWindow == null) return;
            // The thumbnail shares the window's context menu object, so both offer the same
            // commands.
            if (cameraThumbnail != null) cameraThumbnail.ContextMenuStrip = cameraWindow.ContextMenuStrip;
        }

        private static void ApplyStartupSettings()
        {
            // When launch at startup is on, it is registered with the executable path, and a
            // command is added only for full preview and hidden modes; when it is off, the
            // registration under the application name is removed.
            if (ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.LaunchOnWindowsStart)
            {
                LaunchParameter launchParameter = new LaunchParameter
                {
                    ApplicationName =
                        Strings.ApplicationName
                };
                switch (ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.LaunchMode)
                {
                    case SettingsLaunchMode.DashboardMode:
                        launchParameter.ApplicationPath = Application.ExecutablePath;
                        break;

                    case SettingsLaunchMode.FullPreviewMode:
                        launchParameter.ApplicationPath = Application.ExecutablePath;
                        launchParameter.Command = Strings.FullPreviewMode;
                        break;

                    case SettingsLaunchMode.HiddenMode:
                        launchParameter.ApplicationPath = Application.ExecutablePath;
                        launchParameter.Command = Strings.HiddenMode;
                        break;
                }

                SystemUtilities.EnableLaunchAppOnWindowsStartup(launchParameter);
            }
            else
            {
                SystemUtilities.DisableLaunchAppOnWindowsStartup(Strings.ApplicationName);
            }
            {
                // This block runs whatever the startup setting is, so power-scheme and screensaver
                // preferences are applied on every call.
                var systemUtilities = new SystemUtilities();
                // Both arguments are the negated Disable flags, so a false DisableScreensaver
                // passes true here and to EnableScreensaver.
                systemUtilities.EnableLowPowerSchemes(
                    !ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.DisableLowPowerSchemes, !ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.DisableScreensaver);
                systemUtilities.EnableScreensaver(!ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.DisableScreensaver);
            }
        }

        private static bool IsLaunchOnStartupEnabled()
        {
            // Reads ScreenSaveActive under the current user's Control Panel\Desktop key and
            // returns true only when that string parses to 1; a missing key or a value that is not
            // a number returns false.
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop"))
            {
                if (key != null)
                {
                    int.TryParse((string)key.GetValue("ScreenSaveActive"), out var screenSaveActve);
                    return screenSaveActve == 1;
                }
            }

            return false;
        }

        private void HandleCommandLine()
        {
            // Only a Start command is acted on, and only when launch at startup is enabled in the
            // settings.
            if (commandLineResult == null || commandLineResult.Command != Command.Start) return;

            if (ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.LaunchOnWindowsStart)
            {
                switch (commandLineResult.ApplicationLaunchMode)
                {
                    case CommandLineLaunchMode.HiddenMode:
                        // The tray icon is set up only when a hotkey is configured, but the locked
                        // state is applied in hidden mode either way.
                        if (hotkeyConfigured)
                        {
                            trayIcon.MouseDoubleClick += OnTrayIconDoubleClick;
                            trayIcon.Icon = Icon;
                            trayIcon.Visible = true;
                            trayIcon.Text = Strings.Security_Monitor_Pro;
                            trayIcon.ContextMenuStrip = trayContextMenu;
                        }

                        SetLockedState();
                        break;

                    case CommandLineLaunchMode.FullPreviewMode:
                        {
                            var factoryInstance =
                                Settings.DBPersisters.DbPersisterFactory.Instance.CreateCameraSettingsPersisterUsingSQLite();
                            // Full-screen preview is entered only if at least one camera's
                            // settings are stored in the SQLite store, so an empty setup opens
                            // normally.
                            if (factoryInstance.GetAllCameraSettings().Any())
                                ApplyFullScreenMode(PlmMode.VerticalMode);
                        }
                        break;
                }
            }
            // Clearing the result makes later calls return at the first check, so a handled Start
            // command runs only once.
            commandLineResult = null;
        }

        private void StartAutoFileDeletion()
        {
            // Building the settings also stores the cloned media-file snapshot that
            // HasMediaSettingsChanged compares against later.
            IAutoFileDeletionSettings settings = BuildAutoFileDeletionSettings();
            AutoFileDeletionServicesProxy.Instance.ApplyAutoFileDeletionSettings(settings);
            // The completion handler is attached before the service starts, so a pass that
            // finishes right after start is still logged.
            AutoFileDeletionServicesProxy.Instance.AutoFileDeletionCompleted +=
                OnAutoFileDeletionCompleted;
            ((IBackgroundService)AutoFileDeletionServicesProxy.Instance).StartService();
        }

        private void RefreshAutoFileDeletion()
        {
            // Returns early until StartAutoFileDeletion has built a snapshot, and whenever the
            // current settings still equal that snapshot.
            if (!HasMediaSettingsChanged()) return;

            // Building the settings replaces the stored snapshot, so the new settings are applied
            // whatever the service state.
            IAutoFileDeletionSettings settings = BuildAutoFileDeletionSettings();
            AutoFileDeletionServicesProxy.Instance.ApplyAutoFileDeletionSettings(settings);
            // A forced pass is made only while the service is WaitingForTrigger.
            if (((IBackgroundService)AutoFileDeletionServicesProxy.Instance).State != State.WaitingForTrigger) return;

            AutoFileDeletionServicesProxy.Instance.ForceDeleteFilesAsync(true);
        }

        private IAutoFileDeletionSettings BuildAutoFileDeletionSettings()
        {
            // The settings are cloned so that later edits to the application's copy differ from
            // this snapshot and can be detected by Equals.
            mediaFileSettings = (IMediaFileSettings)((ICloneable)ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.MediaFileSettings).Clone();

            IAutoFileDeletionSettings autoFileDeletionSettings = new AutoFileDeletionSettings();

            autoFileDeletionSettings.TargetFolderPath = mediaFileSettings.RecordingFolderPath;
            autoFileDeletionSettings.MaxFileAgeInDays = mediaFileSettings.MaxFileAgeInDaysThreshold;
            autoFileDeletionSettings.MinFreeDiskSpace = mediaFileSettings.MinFreeDiskSpaceThreshold;

            // Each deletion mode maps to the criteria value of the same name; a mode outside these
            // four throws ArgumentOutOfRangeException.
            switch (mediaFileSettings.DeletionMode)
            {
                case MediaFileDeletionMode.None:
                    autoFileDeletionSettings.DeletionCriteria = AutoFileDeletionCriteria.None;
                    break;

                case MediaFileDeletionMode.CreateTime:
                    autoFileDeletionSettings.DeletionCriteria = AutoFileDeletionCriteria.CreateTime;
                    break;

                case MediaFileDeletionMode.DiskUsage:
                    autoFileDeletionSettings.DeletionCriteria = AutoFileDeletionCriteria.DiskUsage;
                    break;

                case MediaFileDeletionMode.All:
                    autoFileDeletionSettings.DeletionCriteria = AutoFileDeletionCriteria.All;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return autoFileDeletionSettings;
        }

        private bool HasMediaSettingsChanged()
        {
            IMediaFileSettings settingsInApp = ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.MediaFileSettings;
            // A null snapshot counts as unchanged, so no refresh happens before the first build.
            return mediaFileSettings != null && !mediaFileSettings.Equals(settingsInApp);
        }

        private void OnAutoFileDeletionCompleted(object sender,
            AutoFileDeletionCompletedEventArgs e)
        {
            // Nothing is logged while the event log is disabled in the settings, even when files
            // were deleted.
            if (!ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.EventLogSettings.Enabled) return;

            Thread.CurrentThread.CurrentCulture = currentCulture;
            Thread.CurrentThread.CurrentUICulture = currentCulture;
            eventLog.Enabled = true;
            // One entry is added for each criterion that deleted at least one file, and a pass
            // that removed nothing adds no entry.
            if (e.CreatedTimeFileDeletionCount > 0)
            {
                eventLog.AddEntry(LogEntryFactory.Create(string.Format(CultureInfo.CurrentUICulture,
                    Strings.AutoFileDeletion_CreateTime, mediaFileSettings.MaxFileAgeInDaysThreshold,
                    e.CreatedTimeFileDeletionCount), LogEntryType.Information));
            }

            if (e.DiskSizeFileDeletionCount > 0)
            {
                // The byte threshold is divided by 1024 * 1024 * 1024 to show whole gigabytes. For
                // example, 5368709120 bytes is shown as 5.
                eventLog.AddEntry(LogEntryFactory.Create(string.Format(CultureInfo.CurrentUICulture,
                    Strings.AutoFileDeletion_DiskSize,
                    mediaFileSettings.MinFreeDiskSpaceThreshold / (1024 * 1024 * 1024),
                    e.DiskSizeFileDeletionCount), LogEntryType.Information));
            }
        }

        private void SubscribeAudioPlayerEvents()
        {
            // Each of the player's four events gets its own handler: error, started, stopped and
            // completed.
            audioPlayer.ErrorOccurred += OnAudioErrorOccurred;
            audioPlayer.PlayingStarted += OnPlayingStarted;
            audioPlayer.PlayingStopped += OnPlayingStopped;
            audioPlayer.PlayingCompleted += OnPlayingCompleted;
        }
    }
}
