/*
 * Handles the main window's shutdown, saved view state, license-driven title and menus, and
 * reaction to motion alerts. The Unsubscribe methods detach this form's handlers from the camera
 * manager, schedule service, layout panel, camera windows, notification manager and each camera.
 * SaveApplicationState copies layout, selection, event log and thumbnail strip values into the
 * shared application settings object. OnExitClicked sets exitRequested before calling Close, so
 * ConfirmCloseWhileActionsRunning returns true at once instead of prompting. Motion alerts
 * arriving off the UI thread are re-posted to it, and may maximize a minimized window and restart
 * restoreTimer.
 */
namespace CameraMonitor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using AppForms;
    using SecurityMonitorPro;
    using SecurityMonitorPro.StringResource;
    using Cameras;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using DSUtilities;
    using DSUtilities.IO;
    using ApplicationSettings;
    using AppNotificationManager;
    using AppNotificationManager.Notifications;
    using AuthenticationManager;
    using PreviewLayoutManager;
    using ThumbnailStripControl.Utilities;
    using CameraWindow;
    using DSErrorReporter;
    using Application;
    using Helpers;
    using Licensing;
    using Resources2;
    using ScheduleServices;
    using Monitoring2;

    internal sealed partial class MainForm : Form, IAuthenticator, ILockable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsubscribeGlobalEvents()
        {
            // unregister Camera Manager events
            CameraManager.GetInstance().RemoveCameraAdded(OnCameraConnected);
            // The three camera manager handlers are removed one by one; removing a handler that
            // was never added does nothing, so a second call is harmless.
            CameraManager.GetInstance().RemoveCameraUpdated(OnCameraSettingsChanged);
            CameraManager.GetInstance().RemoveCameraRemoved(OnCameraRemoved);

            // Unregister from the Write Event Log event
            ScheduleService.GetInstance().RemoveWriteEventLog(OnWriteEventLog);

            // The schedule service singleton is disposed only after this form's event log handler
            // is detached from it.
            ScheduleService.GetInstance().Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsubscribePreviewEvents()
        {
            // Each removal must match a subscription made with the same handler, or the layout
            // panel keeps a reference to this form.
            layoutPanel.ControlSwapped -= OnControlSwapped;
            layoutPanel.LayoutChanged -= OnLayoutChanged;
            layoutPanel.CurrentPageChanged -= OnCurrentPageChanged;
            layoutPanel.DetachedLayoutCountChanged -= OnEmptyHandler;
            // ControlDroppedOutside is a static event, so without this removal the static delegate
            // list keeps the form reachable after it closes.
            ControlLayoutPanel.ControlDroppedOutside -= OnControlDroppedOutside;
            // OnCycleMouseEnter and OnCycleMouseLeave are shared by the page buttons, the full
            // screen button and each camera window's PTZ and status controls, so every pairing
            // must be removed separately.
            layoutPanel.BtnNextPageMouseEnter -= OnCycleMouseEnter;
            layoutPanel.BtnNextPageMouseLeave -= OnCycleMouseLeave;
            layoutPanel.BtnPreviousPageMouseEnter -= OnCycleMouseEnter;
            layoutPanel.BtnPreviousPageMouseLeave -= OnCycleMouseLeave;
            layoutPanel.FullScreenFromAllControlsMouseEnter -= OnCycleMouseEnter;
            layoutPanel.FullScreenFormAllControlsMouseLeave -= OnCycleMouseLeave;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsubscribeCameraWindowEvents()
        {
            // unsubscribe events
            foreach (var window in GetCameraWindows())
            {
                // The same handler set is removed from every window that GetCameraWindows returns;
                // windows created later are not covered by this loop.
                window.AddCameraClicked -= OnAddCameraToolClick;
                window.PurchaseLicenseClicked -= OpenPurchaseLicensePage;
                window.RemoveCameraClicked -= HandleRemoveCameraClicked;
                window.EditCameraRequested -= HandleCameraSettingsRequested;
                window.CameraPropertiesClicked -= HandleCameraPropertiesRequested;
                window.VideoPropertiesClicked -= HandleVideoPropertiesClicked;
                window.AudioPropertiesClicked -= HandleAudioPropertiesClicked;
                window.CameraWindowKeyDown -= OnCameraWindowKeyDown;
                window.PtzControlMouseEnter -= OnCycleMouseEnter;
                window.PtzControlMouseLeave -= OnCycleMouseLeave;
                window.CameraStatusButtonMouseEnter -= OnCycleMouseEnter;
                window.CameraStatusButtonMouseLeave -= OnCycleMouseLeave;
                window.DetachCameraRequested -= OnCameraDetached;
                window.AttachCameraRequested -= OnCloseDetachedWindowRequested;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CloseOpenMainForms()
        {
            // ToList takes a snapshot of the forms whose Tag holds a MainForm, because closing a
            // form while enumerating Application.OpenForms would change the collection mid-loop.
            List<Form> formsToClose = Application.OpenForms.Cast<Form>()
                .Select(f => new { mainForm = f, pluginForm = f.Tag as MainForm })
                .Where(t => t.pluginForm != null)
                .Select(t => t.mainForm)
                .ToList();

            // Forms whose Tag is null or any other type are left open.
            foreach (var form in formsToClose) form.Close();

            formsToClose.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ConfirmCloseWhileActionsRunning(FormClosingEventArgs e)
        {
            // exitRequested is set by OnExitClicked just before Close, so an exit from the menu
            // never shows the prompt.
            if (exitRequested)
                return true;

            // The result is a flags value; None means no action runs and skips the prompt.
            CameraAction cameraActions = CameraManager.GetCameraActions();

            // The prompt appears only for a user-initiated close while a camera monitors, records
            // or broadcasts. Closes caused by Windows shutdown or the task manager never ask.
            if (cameraActions != CameraAction.None &&
                HasBlockingCameraActions(cameraActions)
                && e.CloseReason == CloseReason.UserClosing
                && !isExiting)
            {
                // The window is restored first so the confirmation dialog appears over a visible
                // main form.
                DialogHelper.RestoreMainFormIfMinimized();

                // The format string from resource 2186 receives four values: the lead message, a
                // newline, the text listing the running actions and the stop-and-close question.
                string msg = string.Format(StringLookup.GetString(2186), Strings.ActionsRunningForCameraMsg, Environment.NewLine, DescribeCameraActions(cameraActions), Strings.StopActionAndCloseForm);
                string title = Strings.ActionsRunningForCameraMsgTitle;

                // The dialog result is converted to a DialogResult so IsDialogCancelled can test
                // it; Yes and any other value let the close go ahead.
                var result = DialogHelper.ShowConfirmationDialog(msg, title, MessageBoxIcon.Question, ConfirmationDialogType.QuestionYesNoDontShowAgain).ToDialogResult();

                if (IsDialogCancelled(result))
                {
                    // Setting Cancel keeps the form open, and the false return tells the caller to
                    // stop its shutdown steps.
                    e.Cancel = true;
                    return false;
                }
            }

            // Reached when no blocking action runs, the close was not user-initiated, isExiting is
            // set, or the user confirmed.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasBlockingCameraActions(CameraAction e)
        {
            // The transfer flags are the monitoring, recording and broadcasting flags that
            // GetCameraActions sets.
            return e.HasFlag(CameraAction.FtpTransfer) ||
                   e.HasFlag(CameraAction.NetworkTransfer) ||
                   e.HasFlag(CameraAction.CloudTransfer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsDialogCancelled(DialogResult e)
        {
            // Both No and Cancel count as declining, so closing the dialog with its close box also
            // keeps the form open when it yields Cancel.
            return e == DialogResult.No || e == DialogResult.Cancel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsubscribeNotifications()
        {
            // Unsubscribe from notification manager events
            NotificationManager.ShowNotificationRequested -= OnShowNotificationRequested;
            // NotificationManager events are static, so their handlers are removed here rather
            // than relying on the form being disposed.
            NotificationManager.HideCurrentNotificationRequested -= OnHideNotificationRequested;
            
            // Hide the tray icon.
            if (balloonIcon != null)
            {
                // Hiding the icon removes it from the notification area at once; the balloon
                // handlers are detached only when the icon was created.
                balloonIcon.Visible = false;
                balloonIcon.BalloonTipClosed -= OnBalloonTipClosed;
                balloonIcon.BalloonTipClicked -= OnBalloonTipClicked;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowBlankBackground()
        {
            // The thumbnail strip and layout panel are hidden so only the black form background
            // shows.
            if (thumbnailStrip.Visible)
                thumbnailStrip.Visible = false;

            BackColor = Color.Black;

            layoutPanel.Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReloadCameras()
        {
            // Detached preview forms are closed first, before the cameras they show are released.
            CloseDetachedPreviewForms();

            // Every thumbnail drops its camera reference, by index from 0 to ThumbnailsCount - 1.
            for (int i = 0; i < thumbnailStrip.ThumbnailsCount; i++)
                thumbnailStrip.GetControl(i).Camera = null;

            // Each camera known to the manager loses this form's handlers, so later camera events
            // no longer reach it.
            foreach (ICamera camera in CameraManager.Cameras) UnsubscribeCamera(camera);

            // Clearing the active camera and then reattaching all layouts brings every detached
            // layout back into the main panel.
            SetActiveCamera(null);

            layoutPanel.AttachAllLayouts();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseDetachedPreviewForms()
        {
            // Only entries that still have a form are closed; entries without one are skipped.
            foreach (DetachedWindowEntry entry in detachedWindows.Where(f => f.GetDetachedForm() != null)) entry.GetDetachedForm().Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMotionDetected(object sender, MotionDetectedEventArgs e)
        {
            // Motion events can arrive on a camera thread; BeginInvoke re-posts the call to the UI
            // thread without making the camera thread wait.
            if (InvokeRequired)
            {
                var methodInvoker = new MethodInvoker(() => OnMotionDetected(sender, e));
                BeginInvoke(methodInvoker);
                return;
            }

            IGeneralSettings generalSettings = ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings;
            bool maximizeApplicationWhenMotionDetected = generalSettings.MaximizeApplicationWhenMotionDetected;
            bool isApplicationMinimized = WindowState == FormWindowState.Minimized;
            // Both conditions must hold: the maximize-on-motion setting is on and the window is
            // currently minimized; otherwise nothing changes.
            bool maximizeAppAndMotionDetectionOccurred = maximizeApplicationWhenMotionDetected && isApplicationMinimized;

            if (!maximizeAppAndMotionDetectionOccurred)
                return;

            // Only the time of day is stored, with the date dropped.
            lastMinimizeTime = DateTime.Now.TimeOfDay;
            WindowState = FormWindowState.Maximized;
            Activate();

            // minimizeCount goes up once for each motion event that maximizes the window.
            minimizeCount++;

            // The timer is rebuilt and started only when restoreTimer already exists. If it is
            // null, the method returns without starting a timer. The existing instance is
            // released before CreateRestoreTimer replaces it.
            if (restoreTimer == null)
                return;
            // The old Tick handler is detached and the timer disposed before a new one is built,
            // so no stale timer can still fire OnMaximizeTimerTick.
            restoreTimer.Tick -= new EventHandler(OnMaximizeTimerTick);
            restoreTimer.Dispose();
            CreateRestoreTimer();
            // restoreExpired is reset before Start so the new 5 second interval begins in the
            // not-expired state.
            restoreExpired = false;
            restoreTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateRestoreTimer()
        {
            // A Windows Forms timer raises Tick on the UI thread; with Interval 5000 it fires
            // every 5 seconds once started, and it is not started here.
            restoreTimer = new Timer {Interval = 5000};
            restoreTimer.Tick += OnMaximizeTimerTick;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsubscribeCamera(ICamera camera)
        {
            // Removes the same handlers that this form attaches to a camera, including photo and
            // motion alerts.
            camera.PhotoTaken -= OnPhotoTaken;
            camera.MotionDetected -= OnMotionDetected;
        
            // unsubscribe from the events for that camera
            camera.RecordingCompleted -= OnRecordingCompleted;
            camera.RecordingStopped -= OnRecordingStopped;
            camera.AudioAlarmStopped -= OnAudioAlarmStopped;
            camera.AudioAlarmCompleted -= OnAudioAlarmCompleted;
            camera.AudioAlarmFailed -= OnAudioAlarmFailed;
            ((CameraMonitorBase) camera).RemoveWriteEventLog(OnWriteEventLog);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EnsureCamerasConfigured()
        {
            // It returns false after offering to add a camera, so callers such as
            // ShowSupport show nothing further when no cameras exist.
            if (CameraManager.Cameras.Any())
                return true;

            // With no cameras present, the user is offered the add-camera dialog, which runs its
            // own license check.
            DialogHelper.AddCameraWithLicenseCheck(this);
            
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowBackupDialog(string backupFileName)
        {
            // When the app is locked, a failed authentication ends the call without opening the
            // backup dialog.
            if (LockPanel.IsAppLocked && !Authenticate()) return;

            // The using block disposes the modal backup form as soon as ShowDialog returns.
            using (var frm = new MessageCenterForm(backupFileName))
                frm.ShowDialog(this);

            // Focus returns to the selected camera window after the dialog closes.
            FocusSelectedCameraWindow();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideAddCameraMenusAtLimit()
        {
            // At 32 or more activated cameras the detach and open entries are removed from the
            // settings menu; below that the menu is left as it is.
            if (LicenseService.Instance2().GetLicenseInfo().NumberOfActivatedCameras >= 32)
            {
                settingsMenuItem.DropDownItems.Remove(contextDetachItem);
                settingsMenuItem.DropDownItems.Remove(contextOpenItem);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreFromTray()
        {
            // The tray icon is hidden first, then the form is shown if hidden, un-minimized to
            // Normal (not Maximized) and brought to the front.
            HideTrayIcon();

            if (!Visible)
                Show();

            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;

            Activate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveApplicationState()
        {
            // Each value is written into the ApplicationState held by the shared settings
            // instance, read back through the provider on every line.
            ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.PreviewLayout =
                layoutPanel.PreviewLayout;

            ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.PreviewLayoutPageNumber =
                layoutPanel.CurrentPageNumber;

            ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.PreviewLayoutSelectedByUser =
                layoutSelectedByUser;

            var selectedItem = FindSelectedWindow();

            // With no selected window or a selected window without a camera, -1 is stored as the
            // selected camera index.
            if (selectedItem != null && selectedItem.Camera != null)
            {
                int selectedCameraIndex = selectedItem.Camera.Settings.Index;
                ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.SelectedCameraIndex = selectedCameraIndex;
            }
            else
            {
                ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.SelectedCameraIndex = -1;
            }

            // The event log bar's mode, height and selected camera id are saved so the bar can be
            // restored with the same view.
            ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.EventLogMode = bottomBar.GetWindowMode();
            ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.EventLogHeight = bottomBar.Height;
            ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.EventLogSelectedCameraId = bottomBar.GetSelectedCameraId();

            SaveThumbnailStripState();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveThumbnailStripState()
        {
            int height = thumbnailStrip.Height;

            // Height is stored in unscaled units when the scale factor exceeds 1; for example 301
            // pixels at factor 1.5 gives 200.66, truncated to 200 by the int cast.
            if (GeneralUtilities.ScaleFactorY > 1)
                height = (int) (height / GeneralUtilities.ScaleFactorY);

            ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.ThumbnailStripHeight = height;
            // The index of the first camera shown in view by the strip is saved alongside the
            // height.
            ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.CameraInViewStartIndex = thumbnailStrip.ControlInViewIndicatorStartIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsEventLogFolderInvalid(Notification e)
        {
            // The validator checks the configured event log folder with both flags set to true.
            var directoryValidator = IOFactory.Instance.CreateDirectoryValidator();
            var result = directoryValidator.Validate(ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.EventLogLocationFolder, true, true);
            // Returns true for every validation outcome except a missing event log folder path,
            // including a successful validation.
            return result.DirectoryValidationResultType != DirectoryValidationResultType.MissingEventLogLocationFolderPath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDefaultLabelText(ITextLabelSettings e)
        {
            // Compares exact RTF text, so any difference in formatting, font or color makes the
            // label count as changed.
            return e.RtfString.Equals(GetDefaultLabelRtf());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetDefaultLabelRtf()
        {
            // The resource text is formatted with a newline and put into a temporary RichTextBox
            // so its RTF form can be read back.
            string defalutStamp = string.Format(StringLookup.GetString(57320), Environment.NewLine);

            string result;

            using (var rb = new RichTextBox())
            {
                rb.Text = defalutStamp;
                // The fore color is set before Rtf is read, so the green color is part of the RTF
                // string being compared.
                rb.ForeColor = Color.FromArgb(94, 247, 88);
                result = rb.Rtf;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSupport()
        {
            // Support is shown only when at least one camera exists; otherwise
            // EnsureCamerasConfigured has already offered to add one.
            if (!EnsureCamerasConfigured()) return;

            DialogHelper.ShowSupportDialog(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnExitClicked(object sender, EventArgs e)
        {
            // The error reporter's registration flag is refreshed from the license state before
            // exiting.
            ApplicationErrorReporter.GetInstance().IsRegistered = LicenseService.Instance2().IsActivated(); 

            UpdateTitleForRegistration();
            EnableCamerasWithinLimit();

            // The flag must be set before Close so the closing handler skips the running-actions
            // prompt.
            exitRequested = true;
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTitleForRegistration()
        {
            if (LicenseService.Instance2().IsActivated())
                ApplyRegisteredTitle();
            else
                ApplyUnregisteredState();

            // The product services registration status is updated only once
            // productServicesInitialized is true.
            if (productServicesInitialized)
                UpdateRegistrationStatus();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyRegisteredTitle()
        {
            // The title shows the resource name followed by the activated camera count and the
            // localized word for cameras.
            Text = string.Format("{0} -- {1} {2}", StringLookup.GetString(52222), LicenseService.Instance2().GetLicenseInfo().NumberOfActivatedCameras, Strings.Cameras);

            fullscreenMenuItem.Visible = false;
            muteButton.Visible = false;

            UpdateCameraMenuItems();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateCameraMenuItems()
        { 
            // If the detach item is absent, IndexOf returns -1, so the zoom item is inserted at
            // position 0.
            if (!settingsMenuItem.DropDownItems.Contains(contextZoomItem))
                settingsMenuItem.DropDownItems.Insert(settingsMenuItem.DropDownItems.IndexOf(contextDetachItem) + 1,
                    contextZoomItem);

            // At 32 or more activated cameras, detach and open are removed and close is inserted
            // just after zoom; below that, open is restored after feedback and close is removed.
            if (LicenseService.Instance2().GetLicenseInfo().NumberOfActivatedCameras >= 32)
            {
                settingsMenuItem.DropDownItems.Remove(contextDetachItem);
                settingsMenuItem.DropDownItems.Remove(contextOpenItem);
                settingsMenuItem.DropDownItems.Insert(settingsMenuItem.DropDownItems.IndexOf(contextZoomItem) + 1,
                    contextCloseItem);
            }
            else
            {
                if (!settingsMenuItem.DropDownItems.Contains(contextOpenItem))
                    settingsMenuItem.DropDownItems.Insert(settingsMenuItem.DropDownItems.IndexOf(feedbackMenuItem) + 1,
                        contextOpenItem);
                settingsMenuItem.DropDownItems.Remove(contextCloseItem);
            }

            // The feedback item is removed whichever branch ran.
            if (settingsMenuItem.DropDownItems.Contains(feedbackMenuItem))
                settingsMenuItem.DropDownItems.Remove(feedbackMenuItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyUnregisteredState()
        {
            // The unregistered state shows full screen and mute and drops open, zoom and close
            // from the settings menu.
            Text = string.Format("{0} -- {1}", StringLookup.GetString(52222), Strings.UNREGISTERED);
            fullscreenMenuItem.Visible = true;
            muteButton.Visible = true;
            settingsMenuItem.DropDownItems.Remove(contextOpenItem);
            settingsMenuItem.DropDownItems.Remove(contextZoomItem);
            settingsMenuItem.DropDownItems.Remove(contextCloseItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateRegistrationStatus()
        {
            // The license snapshot combines activation state, activated camera count cast to int,
            // and the licensed user name.
            var licenserInformation = new LicenserInformation
            {
                IsLicenseActivated = LicenseService.Instance2().IsActivated(),
                NumberOfActivatedCameras = (int) LicenseService.Instance2().GetLicenseInfo().NumberOfActivatedCameras,
                UserName = LicenseService.Instance2().GetLicenseInfo().UserName
            };
            ProductServices.Instance.UpdateRegistrationStatus(licenserInformation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableCamerasWithinLimit()
        {
            int cameraNumber = 0;

            // The activated count is cast to int and stored on CameraWindowBase, where camera
            // windows can read it.
            CameraWindowBase.LicensedCameraCount = (int) LicenseService.Instance2().GetLicenseInfo().NumberOfActivatedCameras;

            // With 16 or fewer cameras, every disabled camera is re-enabled and its settings
            // reapplied.
            if (CameraManager.Cameras.Count() <= 16)
            {
                foreach (ICamera camera in CameraManager.Cameras)
                {
                    var settings = (CameraSettingsDecor) camera.Settings;

                    if (settings.Disabled)
                    {
                        settings.Disabled = false;
                        camera.ApplySettings(camera.Settings);
                    }
                }
            }
            else
            {
                foreach (ICamera camera in CameraManager.Cameras)
                {
                    cameraNumber++;
                    var settings = (CameraSettingsDecor) camera.Settings;

                    // Beyond 16 cameras, the 17th and later are removed from the manager; for
                    // example with 20 cameras, 1 to 16 are re-enabled if disabled and 17 to 20 are
                    // removed.
                    if (cameraNumber > 16 || settings.Disabled)
                    {
                        // Disabled is cleared on every camera reaching this branch, including
                        // those removed just after.
                        settings.Disabled = false;

                        if (cameraNumber <= 16)
                            camera.ApplySettings(camera.Settings);
                        else
                            CameraManager.GetInstance().RemoveCamera(settings.Id, true);
                    }
                }
            }
        }
    }
}
