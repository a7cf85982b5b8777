/*
 * Handles the main window's menu, toolbar, tray, hotkey, settings-change and thread-modal events,
 * plus the load-time and language-change refresh of the form. Several camera handlers first call
 * EnsureCamerasConfigured and then act on GetActiveCamera, returning early when it yields null;
 * toggles refresh the related menus afterwards. OnEnterThreadModal and OnLeaveThreadModal share
 * the detachedForms field: the first lowers the TopMost detached camera windows and stops cycling,
 * the second raises them again and resumes it. OnSettingsChanged reapplies theme, language, event
 * log state, the save timer, file deletion, cycling and startup settings. A language change runs
 * ApplyLanguage, then RefreshLocalizedText, which reapplies resource strings to the menus and
 * toolbars.
 */
namespace CameraMonitor
{
    using ApplicationHost;
    using AuthenticationManager;
    using Cameras.Settings.Ex;
    using PreviewLayoutManager;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    internal sealed partial class MainForm : Form, IAuthenticator, ILockable
    {
        #region Events

        /// <summary>
        /// Opens the properties of whatever GetActiveCamera returns, but only once
        /// EnsureCamerasConfigured reports true.
        /// </summary>
        private void OnCameraPropertiesClick(object sender, EventArgs e)
        {
            if (!EnsureCamerasConfigured())
            {
                return;
            }

            ShowCameraProperties(GetActiveCamera());
        }

        /// <summary>
        /// Sets three menu items from the activeCamera field in three cases. With no camera, all
        /// three are off. For an IP camera, only properties is on. Otherwise all three follow the
        /// capture state, so a stopped local camera disables all three and a capturing one enables
        /// all three.
        /// </summary>
        private void UpdateCameraMenuState(object sender, EventArgs e)
        {
            if (activeCamera == null)
            {
                cameraPropertiesMenuItem.Enabled = editCameraMenuItem.Enabled = cameraSettingsMenuItem.Enabled = false;
                return;
            }

            if (IsIpCameraSelected())
            {
                cameraPropertiesMenuItem.Enabled = true;
                editCameraMenuItem.Enabled = cameraSettingsMenuItem.Enabled = false;
                return;
            }

            bool enable = activeCamera.CaptureStatus == Cameras.CaptureState.Capturing;
            cameraPropertiesMenuItem.Enabled = editCameraMenuItem.Enabled = cameraSettingsMenuItem.Enabled = enable;
        }

        /// <summary>
        /// Requires activeCamera to be non-null; its only caller here checks that first. The test
        /// is on the type of the capture settings object, not on a flag.
        /// </summary>
        private bool IsIpCameraSelected()
        {
            return activeCamera.Settings.CaptureSettings is Cameras.Settings.IIPCameraCaptureSettings;
        }


        private void OnAddCameraMenuClick(object sender, EventArgs e)
        {
            Helpers.DialogHelper.AddCameraWithLicenseCheck(this);
        }

        private void OnRefreshCameraViewClick(object sender, EventArgs e)
        {
            RefreshCameraView();
        }

        /// <summary>
        /// The camera's id and display name are handed to the confirmation dialog, which does the
        /// removal.
        /// </summary>
        private void OnRemoveCameraClick(object sender, EventArgs e)
        {
            if (GetActiveCamera() == null)
            {
                return;
            }

            var current = GetActiveCamera();
            Helpers.DialogHelper.RemoveCameraWithConfirmation(this, current.Settings.Id, current.Settings.DisplayName);
        }

        private void OnCameraSettingsClick(object sender, EventArgs e)
        {
            // Detached camera windows that are TopMost are lowered while the settings dialog is
            // open so they do not stay above it. They are raised again afterwards, and
            // SetFormsTopMost empties this list. OnEditCameraClick opens the same dialog without
            // this step.
            var forms = GetOpenDetachedForms();
            ClearTopMost(forms);
            Helpers.DialogHelper.EditCameraSettings(this, GetSelectedCameraId(), Navigation.ActivationMode.GridLayout);
            SetFormsTopMost(forms);
        }

        private void OnEditCameraClick(object sender, EventArgs e)
        {
            Helpers.DialogHelper.EditCameraSettings(this, GetSelectedCameraId(), Navigation.ActivationMode.GridLayout);
        }

        private void OnCycleCamerasClick(object sender, EventArgs e)
        {
            // The menu item's Checked value, as read after the click, becomes the new cycling
            // state.
            SetCameraCycleEnabled(cycleCamerasMenuItem.Checked);
        }

        private void OnSubscriptionStatusClick(object sender, EventArgs e)
        {
            ShowSubscriptionStatus();
        }

        private void OnSupportClick(object sender, EventArgs e)
        {
            ShowSupport();
        }

        private void OnTakePhotoClick(object sender, EventArgs e)
        {
            if (!EnsureCamerasConfigured())
            {
                return;
            }

            if (GetActiveCamera() == null)
            {
                return;
            }

            // A photo is taken only while capturing and when the camera's settings do not mark it
            // Disabled. Any other state does nothing.
            if (GetActiveCamera().CaptureStatus == Cameras.CaptureState.Capturing && !GetActiveCamera().Settings.Disabled)
            {
                GetActiveCamera().TakePhoto();
            }
        }

        private void OnToggleRecordingClick(object sender, EventArgs e)
        {
            if (!EnsureCamerasConfigured())
            {
                return;
            }

            if (GetActiveCamera() == null)
            {
                return;
            }

            // Both the recording and the monitoring menus are refreshed after this toggle, and
            // also after the monitoring toggle below.
            ToggleRecording(GetActiveCamera());
            UpdateRecordingMenu();
            UpdateMonitoringMenu();
        }

        private void OnToggleMonitoringClick(object sender, EventArgs e)
        {
            if (!EnsureCamerasConfigured())
            {
                return;
            }

            if (GetActiveCamera() == null)
            {
                return;
            }

            ToggleMonitoring(GetActiveCamera());
            UpdateRecordingMenu();
            UpdateMonitoringMenu();
        }

        private void OnToggleBroadcastingClick(object sender, EventArgs e)
        {
            if (!EnsureCamerasConfigured())
            {
                return;
            }

            if (GetActiveCamera() == null)
            {
                return;
            }

            // Only the broadcast menu is refreshed here, unlike the recording and monitoring
            // toggles.
            ToggleBroadcasting(GetActiveCamera());
            UpdateBroadcastMenu();
        }

        private void OnSchedulerClick(object sender, EventArgs e)
        {
            ShowScheduler();
        }

        private void OnSettingsClick(object sender, EventArgs e)
        {
            Helpers.DialogHelper.ShowApplicationSettings(this, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.General, null, false);
        }

        private void OnAddCameraClick(object sender, EventArgs e)
        {
            Helpers.DialogHelper.AddCameraWithLicenseCheck(this);
        }

        private void OnRecordingsAndPhotosClick(object sender, EventArgs e)
        {
            ShowRecordingsAndPhotos();
        }

        private void OnSettingsToolClick(object sender, EventArgs e)
        {
            Helpers.DialogHelper.ShowApplicationSettings(this, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.General, null, false);
        }

        private void OnAddCameraToolClick(object sender, EventArgs e)
        {
            Helpers.DialogHelper.AddCameraWithLicenseCheck(this);
        }

        private void OnSchedulerToolClick(object sender, EventArgs e)
        {
            ShowScheduler();
        }

        private void OnInformationToolClick(object sender, EventArgs e)
        {
            if (!EnsureCamerasConfigured())
            {
                return;
            }

            Helpers.DialogHelper.ShowInfoDialog(this);
        }

        private void OnAboutToolClick(object sender, EventArgs e)
        {
            if (!EnsureCamerasConfigured())
            {
                return;
            }

            Helpers.DialogHelper.ShowAboutBox(this);
        }

        private void OnSupportToolClick(object sender, EventArgs e)
        {
            ShowSupport();
        }

        private void OnSubscriptionStatusToolClick(object sender, EventArgs e)
        {
            ShowSubscriptionStatus();
        }

        private void OnRecordingsAndPhotosToolClick(object sender, EventArgs e)
        {
            ShowRecordingsAndPhotos();
        }

        private void OnRefreshCameraViewToolClick(object sender, EventArgs e)
        {
            RefreshCameraView();
        }

        private void OnGeneralSettingsClick(object sender, EventArgs e)
        {
            Helpers.DialogHelper.ShowApplicationSettings(this, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.General, null, false);
        }

        private void OnNextLayoutClick(object sender, EventArgs e)
        {
            // layoutSelectedByUser is set before the layout is applied so that the layout code sees the
            // flag.
            layoutSelectedByUser = true;
            ApplyNextLayout();
        }

        private void OnAdvancedSettingsClick(object sender, EventArgs e)
        {
            Helpers.DialogHelper.ShowApplicationSettings(this, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.Advanced, null, false);
        }

        private void OnHelpContentsToolClick(object sender, EventArgs e)
        {
            // Forwards to the help contents handler, passing this form as the sender instead of
            // the tool item.
            ToolStripMenuItemHelpContents_Click(this, e);
        }

        private void OnActivateLicenseToolClick(object sender, EventArgs e)
        {
            Helpers.DialogHelper.ActivateLicense(this);
        }

        private void OnPurchaseToolClick(object sender, EventArgs e)
        {
            DSUtilities.ProductServices.Instance.OpenPurchaseWebPage();
        }

        private void OnExitClick(object sender, EventArgs e)
        {
            // isExiting is set before Close so that code run during closing sees it set. The tray
            // icon is hidden first.
            isExiting = true;
            HideTrayIcon();
            Close();
        }

        private void OnTraySettingsClick(object sender, EventArgs e)
        {
            // The window is restored from the tray before the settings dialog is shown with this
            // form as owner.
            RestoreFromTray();
            Helpers.DialogHelper.ShowApplicationSettings(this, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.General, null, false);
        }

        private void OnTrayOpenClick(object sender, EventArgs e)
        {
            HideTrayIcon();
            RestoreFromTray();
        }

        private void OnLayoutMenuItemClick(object sender, EventArgs e)
        {
            layoutSelectedByUser = true;
            ApplyPreviewLayout(SelectLayoutFromMenu(sender));
        }

        private void OnHotkeyPressed(object sender, DSUtilities.HotKey.HotkeyPressedEventArgs e)
        {
            // While the backup search progress form is the last open form, every hotkey is
            // ignored.
            if (IsBackupSearchFormOpen())
            {
                return; // we don't do anything in this case just swallow the hotkey
            }

            // Only the configured hidden-mode hotkey locks the form; any other hotkey does
            // nothing. The setting is read fresh on each press, so a changed hotkey applies at
            // once.
            if (e.Hotkey == SettingsProvider.GetInstance().GetSettings().GeneralSettings.HiddenModeHotkey)
            {
                SetLockedState();
            }
        }

        private static bool IsBackupSearchFormOpen()
        {
            // Looks only at the last entry of Application.OpenForms, the most recently opened form
            // still open, not at every open form.
            int lastFormIndex = Application.OpenForms.Count - 1;
            return Application.OpenForms[lastFormIndex] is FileSearcher.BackupFileSearch.BackupFileSearchProgressForm;
        }

        private void OnSettingsChanged(object sender, EventArgs e)
        {
            // Settings are read fresh from SettingsProvider for each step instead of being cached,
            // so every step sees the values just saved.
            ApplyTheme(SettingsProvider.GetInstance().GetSettings().GeneralSettings.Theme);

            // The language is reapplied only when it differs from currentLanguage. That field is
            // updated first, so a second settings change with the same language skips the costly
            // relocalization.
            if (SettingsProvider.GetInstance().GetSettings().GeneralSettings.Language != currentLanguage)
            {
                currentLanguage = SettingsProvider.GetInstance().GetSettings().GeneralSettings.Language;
                ApplyLanguage(currentLanguage);
            }

            UpdateEventLogState();

            // The timer is stopped before rescheduling because ScheduleEventLogSave only ever
            // enables it. If timed saving is now off or its interval is Disabled, the timer stays
            // stopped.
            if (eventLogSaveTimer.Enabled)
            {
                eventLogSaveTimer.Enabled = false;
            }

            ScheduleEventLogSave();
            RefreshAutoFileDeletion();

            SetCameraCycleEnabled(SettingsProvider.GetInstance().GetSettings().GeneralSettings.EnableCycleCameras);
            ApplyStartupSettings();
        }

        /// <summary>
        /// Undoes OnEnterThreadModal in reverse: restores TopMost, resets the modal dialog flag
        /// to false and re-enables interaction.
        /// </summary>
        private void OnLeaveThreadModal(object sender, EventArgs e)
        {
            SetFormsTopMost(detachedForms);
            Helpers.DialogHelper.SetIsModalDialogShown(false);
            SetCameraCycling(true);
        }

        /// <summary>
        /// Skips forms disposed while the dialog was open, then empties the passed collection.
        /// After OnLeaveThreadModal this leaves detachedForms empty, so the same forms are not
        /// raised twice.
        /// </summary>
        private static void SetFormsTopMost(ICollection<CameraWindow.DetachCameraForm> forms)
        {
            foreach (var f in forms.Where(form => !form.IsDisposed))
            {
                f.TopMost = true;
            }
            forms.Clear();            
        }

        /// <summary>
        /// Pairs with OnLeaveThreadModal. The captured list is kept in detachedForms so the
        /// close handler restores the same forms. If a second open comes before a close, the first
        /// capture is overwritten and those forms stay non-TopMost.
        /// </summary>
        private void OnEnterThreadModal(object sender, EventArgs e)
        {
            // Stores a new list of the forms that were TopMost at this moment. Forms that were not
            // TopMost are left out, so closing the dialog does not raise them.
            detachedForms = GetOpenDetachedForms();
            ClearTopMost(detachedForms);
            Helpers.DialogHelper.SetIsModalDialogShown(true);
            SetCameraCycling(false);
        }

        private static List<CameraWindow.DetachCameraForm> GetOpenDetachedForms()
        {
            // Returns a new list of open DetachCameraForm instances filtered by IsFormTopMost.
            // Later changes to OpenForms do not alter it.
            return Application.OpenForms.OfType<CameraWindow.DetachCameraForm>().Where(IsFormTopMost).ToList();
        }

        private static void ClearTopMost(IEnumerable<CameraWindow.DetachCameraForm> forms)
        {
            // Unlike SetFormsTopMost, this neither skips disposed forms nor clears the collection,
            // so callers keep the list for the restore step.
            foreach (CameraWindow.DetachCameraForm f in forms)
            {
                f.TopMost = false;
            }
        }

        protected override void OnResizeBegin(EventArgs e)
        {
            base.OnResizeBegin(e);
            // Camera window painting is skipped from the start of a user resize until OnResizeEnd
            // turns it back on.
            layoutPanel.SkipPaintingOfAllCameraWindows = true;
        }

        /// <summary>
        /// called main window is resized by the user and the user releases the mouse button
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            layoutPanel.SkipPaintingOfAllCameraWindows = false;
        }

        #endregion

        #region OnFormLoad

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The event log viewer starts in list view on every load.
            bottomBar.ViewerMode = ApplicationSettings.EventLogViewerMode.ListView;

            // Version 6.2 is the number Windows 8 reports. Only then is a DirectXInfoProvider
            // created and disposed at once, with no other use, so its constructor and disposal are
            // the only effects.
            if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2)
            {
                using (new DirectXInformation.DirectXInfoProvider())
                {
                }
            }
        }

        private void ApplyLanguage(ApplicationSettings.ApplicationLanguage language)
        {
            // The order matters: the language manager switches first, then ApplyCulture, then
            // RefreshLocalizedText reads resources with currentCulture.
            DSUtilities.Localization.LanguageManager.Instance.ChangeLanguage(language);
            ApplyCulture(); // update the controls with the new strings
            RefreshLocalizedText();
        }

        private void RefreshLocalizedText()
        {
            DSUtilities.ProductServices.Instance.UpdateLocale();

            UpdateTitleForRegistration();

            var resources = new ComponentResourceManager(typeof(MainForm));
            // update menus
            foreach (var control in Controls)
            {
                // MenuStrip is tested before ToolStrip because MenuStrip derives from ToolStrip.
                // In the other order, menus would take the toolbar path and lose their drop-down
                // localization.
                if (control is MenuStrip)
                {
                    LocalizeMenuStrip(control, resources);
                }
                else if (control is ToolStrip)
                {
                    LocalizeToolStrip(control, resources);
                }
            }

            UpdateAddCameraLink();
            UpdateMenuItemStates();
            UpdateLaunchMenuText();
            UpdateMenuState();
            layoutPanel.UpdateLanguage();
            ApplyCameraSettings();
        }

        private void LocalizeMenuStrip(object menuStrip, ComponentResourceManager resources)
        {
            // The control arrives as object and is cast here. Each top-level item is localized
            // with currentCulture, and its drop-downs with it.
            var menu = (MenuStrip)menuStrip;
            foreach (ToolStripItem item in menu.Items)
            {
                LocalizeMenuItem(item, resources, currentCulture);                
            }
        }

        private void LocalizeToolStrip(object toolStrip, ComponentResourceManager resources)
        {
            var buttons = ((ToolStrip)toolStrip).Items.Cast<ToolStripItem>();

            // Separators are skipped. A split button has its drop-down items localized before the
            // button itself; every other item gets only its own resources.
            foreach (var button in buttons.Where(item => !(item is ToolStripSeparator)))
            {
                if (button is ToolStripSplitButton)
                {
                    var splitButton = (ToolStripSplitButton)button;
                    LocalizeSplitButtonItems(splitButton, resources, currentCulture);
                    resources.ApplyResources(button, button.Name, currentCulture);
                }
                else
                {
                    resources.ApplyResources(button, button.Name, currentCulture);
                }
            }
        }

        private void UpdateLaunchMenuText()
        {
            // The Launch item is found by its fixed position 8 in the File drop-down. Adding or
            // removing items before it changes which item gets this text.
            var launchItem = fileMenuItem.DropDownItems[8];
            launchItem.Text = SecurityMonitorPro.StringResource.Strings.LaunchToolStripItemName;            
        }

        private void ApplyCameraSettings()
        {
            // With an expired trial the cameras are left as they are and no settings are
            // reapplied.
            if (Licensing.LicenseService.Instance2().IsTrialExpired())
            {
                return;
            }

            foreach (Cameras.ICamera cam in global::Application.CameraManager.Cameras)
            {
                // The settings are cloned through ICloneable, so the timestamp labels are removed
                // and re-added on the copy, not on the live settings. The camera then receives the
                // copy through ApplySettings.
                Cameras.Settings.ICameraSettings resetSettings = (Cameras.Settings.ICameraSettings)((ICloneable)cam.Settings).Clone();
                CameraMonitoring.CameraMonitor2.RemoveTimestampTextLabels(resetSettings);
                CameraMonitoring.CameraMonitor2.AddTimestampTextLabel(resetSettings);
                cam.ApplySettings(resetSettings);
            }
        }

        /// <summary>
        ///     Updates the strip drop down button.
        /// </summary>
        /// <param name="splitButton">The strip drop down button.</param>
        private static void LocalizeSplitButtonItems(ToolStripSplitButton splitButton, ComponentResourceManager resources, CultureInfo culture)
        {
            foreach (ToolStripItem item in splitButton.DropDownItems)
            {
                resources.ApplyResources(item, item.Name, culture);
            }
        }

        /// <summary>
        ///     Updates the strip menu item.
        /// </summary>
        private static void LocalizeMenuItem(ToolStripItem item, ComponentResourceManager resources, CultureInfo culture)
        {
            if (item is ToolStripSeparator)
            {
                return;
            }

            var stripMenuItem = (ToolStripMenuItem)item;
            foreach (var subItem in stripMenuItem.DropDownItems.OfType<ToolStripMenuItem>())
            {
                foreach (var subSubItem in subItem.DropDownItems.OfType<ToolStripMenuItem>())
                {
                    resources.ApplyResources(subSubItem, subSubItem.Name, culture);
                }
                resources.ApplyResources(subItem, subItem.Name, culture);
            }

            resources.ApplyResources(item, item.Name, culture);
        }

        private void ScheduleEventLogSave()
        {
            // Nothing is scheduled unless the persisting mode includes the Timed flag. The flag
            // test lets Timed be combined with other modes.
            if (SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.PersistingMode.HasFlag(ApplicationSettings.EventLogPersistingModes.Timed))
            {
                // set up event to save event log every day @ specified time of day
                DateTime persistingDateTime = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.TimeToPersist;

                switch (SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.PersistingInterval)
                {
                    // Disabled leaves the timer as it is; OnSettingsChanged has already stopped
                    // it.
                    case ApplicationSettings.LogPersistingInterval.Disabled:
                        break;
                    case ApplicationSettings.LogPersistingInterval.Daily:
                        {
                            // The interval until the next daily save comes from the configured
                            // time and the current time, so it is recomputed on every settings
                            // change.
                            var interval = SecurityMonitorPro.EventLogSaveIntervalCalculator.GetSaveIntervalForEveryDay(persistingDateTime, DateTime.Now);

                            eventLogSaveTimer.Interval = interval;
                            eventLogSaveTimer.Enabled = true;

                            break;
                        }
                    case ApplicationSettings.LogPersistingInterval.PerWeekday:
                        {
                            var persistingWeekDay = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.WhichWeekdayToPersist;
                            // Only the time-of-day part of the stored DateTime is used here,
                            // together with the chosen weekday.
                            eventLogSaveTimer.Interval = SecurityMonitorPro.EventLogSaveIntervalCalculator.GetSaveIntervalForSpecificWeekDay(persistingWeekDay, persistingDateTime.TimeOfDay, DateTime.Now);
                            eventLogSaveTimer.Enabled = true;

                            break;
                        }
                    default:
                        // Any interval value not listed above throws instead of leaving the timer
                        // unset.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void UpdateEventLogState()
        {
            // eventLog is switched on first, so the notice entries below can be added even while
            // the log is being turned off. The last line then sets it to the configured state.
            if (!eventLog.Enabled)
            {
                eventLog.Enabled = true;
            }

            // eventLogEnabled holds the previous state, and comparing it with the setting detects
            // a change. With no change, no entry is written. Example: previous false, setting
            // true, three entries present, so an "enabled manually" entry is added and both flags
            // end true.
            if (SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled && !eventLogEnabled)
            {
                if (eventLog.Entries.Any())
                {
                    eventLog.AddEntry(EventLogging.LogEntryFactory.CreateEntry(SecurityMonitorPro.StringResource.Strings.EventLogEnabledManuallyMsg, AppEventLog.LogEntryType.Information));
                }
            }
            else if (!SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled && eventLogEnabled)
            {
                // Turning the log off with entries present adds a notice whose link opens
                // settings. With no entries, only the viewer is switched to list view.
                if (eventLog.Entries.Any())
                {
                    eventLog.AddEntry(CreateHyperlinkedLogEntry(
                                            SecurityMonitorPro.StringResource.Strings.EventLogDisabledManuallyMsg, AppEventLog.LogEntryType.Information,
                                            new List<AppEventLog.LinkInfo>()
                                                {
                                                        LogEntryFactory.CreateLinkInfo(
                                                            SecurityMonitorPro.StringResource.Strings.EventLogDisabledManuallyMsg,
                                                            SecurityMonitorPro.StringResource.Strings.EnableEventLoggingLinkMsg,
                                                            new EventLogCommands.SettingsLinkAction(), null)
                                                }));
                }
                else
                {
                    bottomBar.ViewerMode = ApplicationSettings.EventLogViewerMode.ListView; // turn the event log viewer to list view if the event log has no entries
                }
            }

            eventLogEnabled = eventLog.Enabled = SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled;
        }

        private static AppEventLog.HyperlinkedLogEntry CreateHyperlinkedLogEntry(string message, AppEventLog.LogEntryType entryType, IEnumerable<AppEventLog.LinkInfo> links)
        {
            // Thin wrapper that passes its arguments straight to the factory.
            return EventLogging.LogEntryFactory.CreateHyperlinkedEntry(message, entryType, links);
        }

        private static CameraLogs.CameraLogEntry CreateLogEntry(string message, AppEventLog.LogEntryType entryType, IEnumerable<AppEventLog.LinkInfo> links, int cameraId)
        {
            // Same as the hyperlinked wrapper, but also passes the camera id so the entry belongs
            // to that camera.
            return EventLogging.LogEntryFactory.CreateCameraEntry(message, entryType, links, cameraId);
        }

        #endregion
    }
}
