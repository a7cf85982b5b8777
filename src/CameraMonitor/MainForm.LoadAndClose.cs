/*
 * Drives the main window's life from first showing to closing, and reacts to license and network
 * changes. MainForm_Shown builds the monitoring services, restores opacity, starts the scheduler
 * and the auto-updater, sets startupFlag and then acts on the command line that RunCommand stored
 * in commandLineResult. Size, location and minimize handlers keep lastSize, lastLocation,
 * minimizeCount and restoreExpired, which MainForm_FormClosing writes back to the application
 * settings. Closing checks the lock, full screen and running actions first, then unsubscribes
 * events, stops services and persists settings. autoUpdater is created in MainForm_Shown and
 * aborted on close, so Shown must have run before a close gets that far.
 */
namespace CameraMonitor
{
    using SecurityMonitorPro;
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using DSUtilities;
    using DSUtilities.IO;
    using DSUtilities.SystemInformation;
    using DSUtilities.Updater;
    using DSErrorReporter;
    using CommandLineParser;
    using SecurityMonitorPro.StringResource;
    using Cameras;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using ApplicationSettings;
    using ScheduleEx;
    using BackgroundServices;
    using AuthenticationManager;
    using Settings.DBPersisters;
    using Licensing;
    using ApplicationHost;
    using Helpers;
    using ScheduleServices;
    using Scheduling;
    using CameraMonitoring;
    using EventLogViewer;
    using Resources2;
    using Uploads;
    using Registration;
    using WindowStates;
    using BackupRestore;
    using Agreements;
    using CameraManager = Application.CameraManager;

    internal sealed partial class MainForm : Form,
        IAuthenticator, ILockable
    {
        /// <summary>
        /// Windows message sent when the mouse moves over the non-client area: title bar, borders
        /// and caption buttons.
        /// </summary>
        private const int WM_NCMOUSEMOVE = 0xA0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLicensedInformationChanged(object sender, EventArgs e)
        {
            // Keeps the error reporter's registration flag in step with the license each time the
            // license information changes.
            ApplicationErrorReporter.GetInstance().IsRegistered = LicenseService.Instance2().IsRegistered();

            UpdateTitleForRegistration();
            // Camera windows are only added, never removed. Example: 4 windows and a capacity of 9
            // adds 5; a lower capacity leaves the extra windows in place.
            ApplyLicensedCameraLimit();
            int requiredCameraWindowCount = GetCameraCapacity();
            if (cameraWindows.Count < requiredCameraWindowCount)
            {
                AddCameraWindows(requiredCameraWindowCount - cameraWindows.Count);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyLicensedCameraLimit()
        {
            // Number of cameras the current license activates; it is also published as a static
            // count on CameraWindowBase for the camera windows.
            short licensedCameras = LicenseService.Instance2().GetLicensedInformation().NumberOfActivatedCameras;
            CameraWindow.CameraWindowBase.LicensedCameraCount = licensedCameras;
            int enableCamerasCount = licensedCameras;

            // Enabling and disabling runs only for a registered license; without one the camera
            // settings are left as they are.
            if (LicenseService.Instance2().IsRegistered())
            {
                CameraSettingsDecor newCameraSettings;
                // Cameras are enabled in the order CameraManager.Cameras returns them until the
                // licensed count is used up. Example: 2 licensed and 3 cameras gives a counter of
                // 2, 1, 0, so the first two are enabled and the third disabled.
                foreach (ICamera camera in CameraManager.Cameras)
                {
                    // The changes are made on the object Clone returns and take effect only
                    // through UpdateCamera below.
                    newCameraSettings = (CameraSettingsDecor)camera.Settings.Clone();
                    // With a registered license, the trial text label is taken off every camera,
                    // including the ones that get disabled.
                    RemoveTrialMessageLabel(newCameraSettings);

                    if (enableCamerasCount > 0)
                    {
                        newCameraSettings.Disabled = false;
                    }
                    else
                    {
                        // this camera has lost the license
                        newCameraSettings.Disabled = true;
                    }

                    CameraManager.GetInstance().UpdateCamera(newCameraSettings);
                    enableCamerasCount--;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RemoveTrialMessageLabel(CameraSettingsDecor newCameraSettings)
        {
            Collection<ITextLabelSettings> textLabels = newCameraSettings.PreviewSettings.TextLabels;
            // Only the first label that matches IsTrialMessageSet is found; if several match, one
            // call removes just that one. When none match, the settings are left unchanged.
            ITextLabelSettings trialMessageLabel = textLabels.FirstOrDefault(IsTrialMessageSet);

            if (trialMessageLabel != null)
            {
                newCameraSettings.PreviewSettings.TextLabels.Remove(trialMessageLabel);
            }
        }

        /// <summary>
        /// Can run before the form is shown or after it; each branch below checks Visible or
        /// startupFlag to choose what it may do now and what it leaves to MainForm_Shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunCommand(
            CommandLineParser.ParserResult result)
        {
            // The result is kept for MainForm_Shown, which runs the command-line backup and
            // HandleCommandLine.
            commandLineResult = result;

            // The backup dialog opens here only once the form is visible. Before that,
            // MainForm_Shown shows it.
            if (!DialogHelper.GetIsModalDialogShown()
                && commandLineResult != null
                && commandLineResult.Command == Command.Backup && this.Visible)
            {
                ShowBackupDialog(commandLineResult.BackupFileName);
            }

            if (commandLineResult != null
                && commandLineResult.ApplicationLaunchMode == CommandLineParser.ApplicationLaunchMode.BackgroundMode)
            {
                // MainForm_Shown sets Opacity back to 1 if it is still exactly 0 when it runs.
                this.Opacity = 0;
            }

            // startupFlag is set only at the end of MainForm_Shown. Before that, it loads
            // the settings into the UI.
            if (startupFlag)
            {
                // After startup the new command line may come with changed settings, so the window
                // is brought in line with them again.
                RefreshSettings();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            // Any state except Minimized is recorded through SetFormWindowState.
            if (this.WindowState != FormWindowState.Minimized)
            {
                SetFormWindowState(this.WindowState);
            }

            if (this.WindowState == FormWindowState.Minimized)
            {
                // While minimized, the camera windows are not painted; the non-minimized path
                // below turns painting back on.
                layoutPanel.SkipPaintingOfAllCameraWindows = true;

                // A count above 2 resets the counter and drops the maximize timer. restoreExpired is
                // set so the check below cannot turn the setting off.
                if (minimizeCount > 2)
                {
                    // reset it to 0
                    minimizeCount = 0;

                    // restoreExpired is set only when a timer existed to drop. With no timer, the
                    // flag keeps its previous value.
                    if (restoreTimer != null)
                    {
                        restoreTimer.Tick -= new EventHandler(OnMaximizeTimerTick);
                        restoreTimer.Dispose();
                        restoreTimer = null;

                        restoreExpired = true;
                    }
                }

                // Example: minimizing 2.5 s after lastMinimizeTime returns here and leaves the setting
                // untouched.
                double elapsedSeconds = DateTime.Now.TimeOfDay.Subtract(lastMinimizeTime).TotalSeconds;
                if (elapsedSeconds > 2) // 2 seconds is too much time between minimize and maximize events
                {
                    return;
                }

                // The setting is switched off and persisted only when the counter is exactly 2 and
                // no timer tick has set restoreExpired.
                if (SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.MaximizeApplicationWhenMotionDetected
                    && minimizeCount == 2 && !restoreExpired)
                {
                    // The stored settings are fetched, changed and persisted so that the
                    // maximize-on-motion option stays off after a restart.
                    IApplicationSettings newSettings = SettingsProvider.GetInstance().GetApplicationSettings();
                    newSettings.GeneralSettings.MaximizeApplicationWhenMotionDetected = false;
                    SettingsProvider.GetInstance().PersistApplicationSettings(newSettings);

                    minimizeCount = 0;
                }

                // Minimized windows stop here, so layout, splitter limits and the saved location
                // and size are not touched.
                return;
            }

            // Painting resumes before the layout is adjusted for the new size.
            layoutPanel.SkipPaintingOfAllCameraWindows = false;

            AdjustLayout();
            UpdateSplitterLimits();

            // Only non-minimized states reach here, so PreviousWindowState never holds Minimized
            // from this handler; the close handler saves it as the main window state.
            FormWindowStateManager.PreviousWindowState = this.WindowState;
            // we only need to update the MainWindowLocation it the window state is normal
            if (this.WindowState == FormWindowState.Maximized || isFullScreen)
            {
                return;
            }

            // Kept only for the normal state, so the close handler stores the last normal bounds
            // and not the maximized or full-screen ones.
            this.lastLocation = this.Location;
            this.lastSize = this.Size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMaximizeTimerTick(object sender, EventArgs e)
        {
            // Once the timer fires, the SizeChanged check can no longer switch off the
            // maximize-on-motion setting until restoreExpired is cleared.
            restoreExpired = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A locked application closes only after successful authentication; a failed attempt
            // cancels the close and leaves the form open.
            if (LockPanel.IsAppLocked)
            {
                if (!this.Authenticate())
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    e.Cancel = false;
                }
            }

            // autoUpdater is created in MainForm_Shown.
            autoUpdater.Abort();

            // With skipExitChecks set, the close goes ahead without saving state or stopping services.
            if (skipExitChecks)
            {
                return;
            }

            // In full screen the first close request only leaves full screen and is cancelled; a
            // second request closes the form.
            if (IsInFullScreenLayout())
            {
                ExitFullScreen();
                e.Cancel = true;
                return;
            }

            // When this returns false the handler stops here, before any state is saved or any
            // service is stopped.
            if (!ConfirmCloseWhileActionsRunning(e))
            {
                return;
            }

            // Screensaver handling is set from the launch-on-startup setting.
            new SystemUtilities().EnableScreensaver(IsLaunchOnStartupEnabled());

            // 104857600 bytes is 100 * 1024 * 1024, that is 100 MB. GetPathRoot of the system
            // directory with a trailing separator gives that drive's root; schedules are only
            // updated when more than this is free.
            if (IOFactory.Instance.CreateDirectoryValidator().GetFreeDiskSpace(Path.GetPathRoot(Environment.SystemDirectory + Path.DirectorySeparatorChar)) > 104857600) // 100MB
            {
                foreach (CameraScheduleActionTimer timer in ScheduleService.GetInstance().GetActionTimers())
                {
                    // Schedules whose last run was skipped have their timer force-stopped; every
                    // schedule is then handed to UpdateCameraSchedule.
                    if (timer.GetSchedule().LastRunStatus == CameraScheduleLastRunStatus.Skipped)
                    {
                        timer.ForceStop();
                    }
                    ScheduleService.GetInstance().UpdateCameraSchedule(timer.GetSchedule());
                }
            }

            SaveApplicationState();
            HandleFormClosing(e);
            UnsubscribeAudioPlayerEvents();
            ReloadCameras();

            // Removal uses new delegate instances; delegates with the same target and method
            // compare equal, so these undo the earlier subscriptions.
            SettingsProvider.GetInstance().RemoveSettingsChanged(new EventHandler(OnSettingsChanged));
            appearanceMonitor.SystemColorChanged
                -= new EventHandler(OnSystemColorChanged);
            FtpProfileManager.Instance.NewProfileAdded
                -= new EventHandler<ProfileEventArgs>(OnProfileAdded);
            UnsubscribeGlobalEvents();
            UnsubscribePreviewEvents();

            CameraWindow.CameraWindow.SelectedCameraWindowChanged
                -= new EventHandler<EventArgs>(OnSelectedCameraWindowChanged);
            UnsubscribeCameraWindowEvents();

            LicenseService.Instance2().RemoveLicensedInformationChanged(new EventHandler(OnLicensedInformationChanged));
            LicenseService.Instance2().RemoveProductActivationChanged(new EventHandler(OnExitClicked));
            UnsubscribeNotifications();

            // After a reported error the close stops here: camera settings are not written,
            // captures and services are not stopped and window state is not saved.
            if (ApplicationErrorReporter.GetInstance().HasErrorOccurred)
            {
                return;
            }

            // Each camera's current settings are written through the SQLite-based persister.
            ICameraSettingsPersister cameraSettingsPersister = DbPersisterFactory.Instance.CreateCameraSettingsPersisterUsingSQLite();
            foreach (ICamera camera in CameraManager.Cameras)
            {
                cameraSettingsPersister.UpdateCameraSettings(camera.Settings);
            }

            ActivateMainWindow();
            CameraManager.GetInstance().StopAllCaptures();
            StopUploadTimers();
            ((IBackgroundService)AutoFileDeletionServicesProxy.Instance).StopService();
            AutoFileDeletionServicesProxy.Instance.AutoFileDeletionCompleted
                -= new EventHandler<AutoFileDeletionCompletedEventArgs>(OnAutoFileDeletionCompleted);
            System.Windows.Forms.Application.EnterThreadModal -= new EventHandler(OnEnterThreadModal);
            System.Windows.Forms.Application.LeaveThreadModal -= new EventHandler(OnLeaveThreadModal);
            SystemEvents.TimeChanged -= new EventHandler(OnSystemTimeChanged);

            // The maximize timer is detached and disposed, as in the minimize path of
            // MainForm_SizeChanged.
            if (restoreTimer != null)
            {
                restoreTimer.Tick -= new EventHandler(OnMaximizeTimerTick);
                restoreTimer.Dispose();
                restoreTimer = null;
            }

            // These values are set on the settings object before UpdateApplicationSettings below
            // writes it, so the order of these steps matters.
            SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.MainWindowState = FormWindowStateManager.PreviousWindowState;
            SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.MainWindowSize = lastSize;
            SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.MainWindowLocation = lastLocation;

            // The hidden-mode hotkey is unregistered using the hotkey stored in the current
            // settings.
            UnregisterHotkey(SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.HiddenModeHotkey);
            applicationSettingsPersister.UpdateApplicationSettings(SettingsProvider.GetInstance().GetApplicationSettings());
            ShowBlankBackground();
            CloseOpenMainForms();

            // The purchase dialog appears only when an unregistered user closes the window and
            // both exitRequested and isExiting are false.
            if (LicenseService.Instance2().IsRegistered()
                || e.CloseReason != CloseReason.UserClosing
                || exitRequested
                || isExiting)
            {
                return;
            }

            // The window is restored first so that the purchase dialog appears over a visible main
            // form.
            DialogHelper.RestoreMainFormIfMinimized();
            DialogHelper.ShowPurchaseNowDialog(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Paints the form before the longer initialization below runs.
            this.Refresh();

            try
            {
                // Services are built here only when the license service reports the product as not
                // registered; in that case the thumbnail strip is hidden first.
                if (!LicenseService.Instance2().IsRegistered())
                {
                    thumbnailStrip.Visible = false;
                    InitializeServices();
                }
            }
            finally
            {
                // The finally block restores opacity even if initialization throws. Only an
                // opacity of exactly 0, as set for background launch mode in RunCommand, is
                // changed; any other value is left.
                if (Opacity.Equals(0d))
                {
                    Opacity = 1;
                }
            }

            // The scheduler thread starts only for a visible, registered application with at least
            // one action timer and schedulerStarted false.
            if (Visible && ScheduleService.GetInstance().GetActionTimers().ToList().Count > 0
                && !schedulerStarted && RegistrationState.IsRegistered())
            {
                StartSchedulerThread();
            }

            // Scheduled media analysis and due triggered schedules run before the settings are
            // applied to the UI.
            RunMediaAnalyzerScheduledTask();
            RunDueTriggeredSchedules();
            RefreshSettings();

            // From here on RunCommand refreshes the settings itself instead of relying on this
            // handler.
            startupFlag = true;
            // The event log panel height and viewer mode come from the stored application state.
            bottomBar.Height = SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.EventLogHeight;
            bottomBar.ViewerMode = SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.EventLogMode;

            DSUtilities.ProductInformation productInformation = CreateProductInformation();
            NotificationFormLinks updateAppLinks = new UpdateHelper(productInformation).NotificationFormLinks;
            // autoUpdater is assigned here; MainForm_FormClosing calls Abort on it.
            autoUpdater = new AutoUpdater(productInformation, updateAppLinks);
            autoUpdater.Start();

            FocusSelectedCameraWindow();

            toolStrip.CanOverflow = true;

            // The lock panel calls back into this form, through IAuthenticator, to check
            // credentials.
            LockPanel.Authenticator = this;

            if (!LicenseService.Instance2().IsRegistered())
            {
                DialogHelper.ShowPurchaseReminder(PurchaseReminderType.ShownOnApplicationLaunch);
            }

            // A backup requested on the command line opens its dialog here when RunCommand ran
            // before the form was visible.
            if (commandLineResult != null && commandLineResult.Command == Command.Backup)
            {
                // If the application is locked and authentication fails, the handler returns, so
                // HandleCommandLine is also skipped.
                if (LockPanel.IsAppLocked && !Authenticate())
                {
                    return;
                }

                using (BackupForm backupForm = new BackupForm(commandLineResult.BackupFileName))
                {
                    backupForm.ShowDialog(this);
                }
            }

            // Runs after any command-line backup dialog has closed.
            HandleCommandLine();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(
            ref Message m)
        {
            // While locked, the cursor is forced to arrowCursor over the title bar and borders. The
            // message is still passed to the base handler.
            if (LockPanel.IsAppLocked && m.Msg == WM_NCMOUSEMOVE)
            {
                this.Cursor = arrowCursor;
            }

            base.WndProc(ref m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnSizeChanged(EventArgs e)
        {
            // lockPanel is kept filling the client area and focused while it exists.
            if (lockPanel != null)
            {
                lockPanel.Size = this.ClientSize;

                if (!lockPanel.Focused)
                {
                    lockPanel.Focus();
                }
            }

            // base.OnSizeChanged raises SizeChanged, so its subscribers run after the lock panel
            // has been resized.
            base.OnSizeChanged(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeMonitoring()
        {
            AddLaunchMenuItem();
            bottomBar.RefreshCameraState();
            // Schedule elapsed events are written to the event log, and camera add, update and
            // remove events update the window.
            ScheduleService.GetInstance().AddCameraScheduleElapsed(new EventHandler<WriteEventLogEventArgs>(OnWriteEventLog));
            CameraManager.GetInstance().AddCameraAdded(new EventHandler<CameraEventArgs>(OnCameraConnected));
            CameraManager.GetInstance().AddCameraUpdated(new EventHandler<CameraEventArgs>(OnCameraSettingsChanged));
            CameraManager.GetInstance().AddCameraRemoved(new EventHandler<CameraEventArgs>(OnCameraRemoved));
            SubscribeEventsAndLanguage();
            // The network handler is attached before the cameras are started below.
            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(OnNetworkAvailabilityChanged);

            // Each stored camera gets its event handlers and may start at once if its settings ask
            // for it.
            foreach (ICamera camera in CameraManager.Cameras)
            {
                SubscribeCameraEvents(camera);
                StartCameraIfScheduled(camera);
            }

            using (Graphics g = this.CreateGraphics())
            {
                // Scales by the vertical DPI relative to 96. Example: 144 DPI gives 1.5, so a
                // baseWidth of 200 becomes 300; the int cast drops any fraction.
                double dpiScale = g.DpiY / 96F; // 96 is the expected size
                baseWidth = (int)(baseWidth * dpiScale);
                baseHeight = (int)(baseHeight * dpiScale);
            }

            // A background thread does not keep the process alive after the last foreground thread
            // exits. Its cultures follow currentCulture, so messages and formats match the UI.
            this.backgroundThread = new Thread(StartAutoFileDeletion) { IsBackground = true, CurrentCulture = this.currentCulture, CurrentUICulture = this.currentCulture };
            this.backgroundThread.Start();
            // Startup settings are applied after the auto-deletion thread has started.
            ApplyStartupSettings();

            // Restores the selected thumbnail and the first index of the in-view indicator from
            // the stored application state.
            thumbnailStrip.SelectControl(SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.SelectedCameraIndex);
            thumbnailStrip.ControlInViewIndicatorStartIndex = SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.CameraInViewStartIndex;

            if (SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.EnableCycleCameras)
            {
                SetCameraCycleEnabled(true);
            }

            UpdateThumbnailStrip();

            // The event log enabled flag is read before the next timed save of the event log is
            // scheduled.
            eventLogEnabled = SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.EventLogSettings.Enabled;
            ScheduleEventLogSave();
            StartUploadTimers();
            // Add-camera menus are hidden once the camera limit is reached.
            HideAddCameraMenusAtLimit();

            FormWindowStateManager.PreviousWindowState = this.WindowState;

            // Starting from the stored bounds means a close without any move or resize in the
            // normal state writes the same values back.
            lastLocation = SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.MainWindowLocation;
            lastSize = SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.MainWindowSize;

            // FindSelectedWindow may return null, for example with no selection, so focus is set
            // only when a window is found.
            CameraWindow.CameraWindow cameraWindow = FindSelectedWindow();
            if (cameraWindow != null)
            {
                cameraWindow.Focus();
            }
        }

        /// <summary>
        /// Builds the camera windows, starts monitoring the cameras and starts showing alarm
        /// dialogs and balloon notifications.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeServices()
        {
            // The first use of the camera manager loads the stored cameras that the preview shows.
            CameraManager.GetInstance();
            // Sets up the camera preview windows before monitoring subscribes camera events and
            // starts the cameras.
            InitializePreview();
            InitializeMonitoring();
            StartNotificationListener();
        }

        /// <summary>
        /// The system clock was changed, so the next timed save of the event log is planned again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSystemTimeChanged(object sender, EventArgs e)
        {
            // Rescheduling after a clock change keeps the save timer in line with the new system
            // time.
            ScheduleEventLogSave();
        }

        /// <summary>
        /// Brings the window in line with the stored application settings: at start, after a new
        /// command line and after the settings dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RefreshSettings()
        {
            // Reuses the settings-changed handler with this form as sender and empty event args.
            OnSettingsChanged(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartCameraIfScheduled(ICamera camera)
        {
            // ActionToStartNextTime is a flags value; only the Start flag matters here.
            CameraAction cameraAction = ((CameraSettingsDecor)camera.Settings).ActionToStartNextTime;
            if (!cameraAction.HasFlag(CameraAction.Start))
            {
                return;
            }

            if (CanStartCamera(camera))
            {
                // The cast assumes every camera from CameraManager here is a CameraMonitor2; any
                // other type throws InvalidCastException.
                CameraMonitor2 cameraMonitor = (CameraMonitor2)camera;
                // StartType is set before StartCapture so that this start is recorded as coming
                // from application launch.
                cameraMonitor.StartType = ActionStartType.ApplicationLaunch;
                cameraMonitor.StartCapture();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CanStartCamera(ICamera camera)
        {
            // A camera can start only when it is neither started nor in the StartStop state and
            // its settings are not disabled.
            return camera.CaptureStatus != CaptureState.Started
                && camera.CaptureStatus != CaptureState.StartStop
                && !((CameraSettingsDecor)camera.Settings).Disabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNetworkAvailabilityChanged(
            object sender,
            NetworkAvailabilityEventArgs e)
        {
            // With no cameras configured, both the upload retry and the alarm are skipped.
            if (CameraManager.Cameras.Any() == false)
            {
                return;
            }

            if (e.IsAvailable)
            {
                // Regaining the network retries the uploads that failed earlier; losing it
                // triggers no retry.
                UploadServiceLocator.GetUploadManager().RetryUploadForFailedFiles();
            }

            // The audio alarm needs both the setting and at least one camera that is capturing;
            // the call then goes to the bool overload with the new availability.
            if (SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.EnableRaisingAudioAlarmOnNetworkFailure
                && EnableRaisingAlarmOnNetworkFailed())
            {
                OnNetworkAvailabilityChanged(e.IsAvailable);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool EnableRaisingAlarmOnNetworkFailed()
        {
            // True as soon as one camera matches IsCapturing; false when there are no cameras.
            return CameraManager.Cameras.Any(IsCapturing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainForm_LocationChanged(object sender, EventArgs e)
        {
            // Records the location before a drag, only in the normal state with isFullScreen false.
            if (this.WindowState != FormWindowState.Minimized
                && this.WindowState != FormWindowState.Maximized
                && !isFullScreen)
            {
                lastLocation = this.Location;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemActivateLicense_Click(object sender, EventArgs e)
        {
            DialogHelper.ActivateLicense(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemAbout_Click(object sender, EventArgs e)
        {
            if (LicenseService.Instance2().IsRegistered())
            {
                StringBuilder sb = new StringBuilder();
                // The about text is built from localized format strings looked up by number, with
                // the licensed user name.
                sb.AppendFormat(StringLookup.GetString(57512), Strings.UserName, LicenseService.Instance2().GetLicensedInformation().UserName);
                sb.AppendLine();
                sb.AppendFormat(StringLookup.GetString(57532), Strings.SerialNumber);
                sb.AppendLine();
                foreach (string serialKey in LicenseService.Instance2().GetLicensedInformation().SerialKeys)
                {
                    // Each serial key adds a line with the key and the camera count read from its
                    // prefix; Substring needs every key to be at least GetPrefixLength characters
                    // long.
                    sb.AppendFormat(StringLookup.GetString(57546), serialKey, LicenseService.GetCameraCountFromPrefix(serialKey.Substring(0, LicenseService.Instance2().GetPrefixLength())), Strings.Cameras, Environment.NewLine);
                }

                // Registered users get the about dialog with their license details; others get the
                // default dialog.
                ProductServices.Instance.ShowAboutDialog(sb.ToString(), true);
            }
            else {
                ProductServices.Instance.ShowAboutDialog();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemOpenSupportForum_Click(object sender, EventArgs e)
        {
            ProductServices.Instance.OpenSupportForumPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemContactTechnicalSupport_Click(object sender, EventArgs e)
        {
            ProductServices.Instance.OpenTechnicalSupportWebPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemSubscribeForNewsLetter_Click(object sender, EventArgs e)
        {
            ProductServices.Instance.OpenTalneVelNewsLetterWebPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemHelpContents_Click(object sender, EventArgs e)
        {
            ProductServices.Instance.ShowHelpGuide(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemCheckForUpdates_Click(object sender, EventArgs e)
        {
            ProductServices.Instance.CheckForUpdates();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemEnterLicense_Click(object sender, EventArgs e)
        {
            DialogHelper.ShowLicenseEntryDialog(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemPurchaseAdditionalLicense_Click(object sender, EventArgs e)
        {
            ProductServices.Instance.OpenPurchaseAdditonalLicenseWebPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemPurchase_Click(object sender, EventArgs e)
        {
            ProductServices.Instance.OpenPurchaseWebPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemPricingForNewPC_Click(object sender, EventArgs e)
        {
            ProductServices.Instance.OpenPricingWebPageForNewPC();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolStripMenuItemShow_Click(object sender, EventArgs e)
        {
            RestoreFromTray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, where the close can still be cancelled.
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void clearEventLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bottomBar.ClearEntries();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exportEventLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bottomBar.ExportEntries(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void backupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // After the modal backup dialog closes, focus goes back to the selected camera window
            // and its thumbnail.
            using (BackupForm backupForm = new BackupForm())
            {
                backupForm.ShowDialog(this);
            }

            CameraWindow.CameraWindow cameraWindow = FindSelectedWindow();

            int index = cameraWindows.IndexOf(cameraWindow);
            // IndexOf returns -1 when no window is selected or the window is not in cameraWindows,
            // so nothing is focused then.
            if (index < 0)
            {
                return;
            }

            cameraWindow.Focus();
            thumbnailStrip.SelectControl(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void termsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows the terms modally, owned by this form.
            using (TermsForm termsForm = new TermsForm())
            {
                termsForm.ShowDialog(this);
            }
        }
    }
}
