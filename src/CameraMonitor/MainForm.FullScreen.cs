/*
 * Manages three concerns of the main form: FTP upload reporting, full screen mode and the hidden
 * (locked) state. Each upload profile gets a 60 second System.Timers.Timer in debounceTimers,
 * keyed by profile guid. An Uploading status starts it, and when it fires the uploaded-file count
 * is written to the event log and reset. ToggleFullScreen leads to EnterFullScreen, which picks
 * single or multi monitor mode, and then to ApplyFullScreenMode, which saves the bounds and closes
 * detached forms; ExitFullScreen restores both. SetLockedState alternates between hiding and
 * showing the application, using formsToHide and formsToClose, which SortOpenForms fills and the
 * show branch clears.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using AppEventLog;
using AppNotificationManager;
using Application;
using ApplicationSettings;
using AuthenticationManager;
using Cameras;
using CameraWindow;
using DSUtilities.HotKey;
using FileUploader;
using FtpUploadCommands;
using Helpers;
using PreviewLayoutManager;
using SecurityMonitorPro;
using StringResource = SecurityMonitorPro.StringResource;
using Timer = System.Timers.Timer;

#endregion
namespace CameraMonitor
{
    internal sealed partial class MainForm : Form, IAuthenticator, ILockable
    {
        #region Private Methods

        /// <summary>
        /// Shows the license information dialog once the cameras are configured.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowSubscriptionStatus()
        {
            // EnsureCamerasConfigured alone decides whether the dialog appears; when it returns
            // false nothing else happens.
            if (!EnsureCamerasConfigured()) return;
            DialogHelper.ShowLicenseInfoDialog(this);
        }

        /// <summary>
        /// Creates the timers for the ftp upload profiles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StartUploadTimers()
        {
            // The profiles are copied into a list so the count check and the loop see the same
            // set. With no profiles the method returns before clearing debounceTimers, so any
            // existing entries stay.
            List<IUploadProfile> ftpUploadProfiles = FtpProfileManager.Instance.FtpUploadProfiles.ToList();
            if (ftpUploadProfiles.Count <= 0) return;
            debounceTimers.Clear();
            foreach (IUploadProfile uploadProfile in ftpUploadProfiles)
            {
                // Each profile gets its own timer, created stopped; only
                // OnFileUploaderStatusChanged starts it, on an Uploading status. AutoReset keeps
                // its default of true, so once started the timer fires every 60000 ms (60 seconds)
                // until OnUploadTimerElapsed stops it.
                var timer = new Timer();
                timer.Elapsed += OnUploadTimerElapsed;
                timer.Interval = 60000;
                debounceTimers.Add(uploadProfile.Guid, timer);
                // The status handler is registered with the upload service per profile guid, which
                // is how uploader status changes reach OnFileUploaderStatusChanged;
                // StopUploadTimers removes the same registration.
                UploadServiceLocator.GetInstance().AddFileUploaderStatusChangedEventHandler(uploadProfile.Guid, OnFileUploaderStatusChanged);
            }
        }

        /// <summary>
        /// Records the FTP upload profiles that exist at start; OnProfileAdded adds the later ones.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeUploadProfiles()
        {
            // Only the guids are kept, not the profile objects; FindFtpProfile looks profiles up
            // again by guid when they are needed.
            activeProfileGuids.AddRange(FtpProfileManager.Instance.FtpUploadProfiles.Select(profile => profile.Guid));
        }

        /// <summary>
        /// Cancels the registration of the ftp profile specific timers
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StopUploadTimers()
        {
            // Each timer is detached from OnUploadTimerElapsed before it is disposed, then the
            // dictionary is emptied so later lookups by timer or guid find nothing.
            foreach (KeyValuePair<string, Timer> kvp in debounceTimers)
            {
                kvp.Value.Elapsed -= OnUploadTimerElapsed;
                kvp.Value.Dispose();
            }
            debounceTimers.Clear();

            // Handlers are removed for the profiles that exist at this moment, and the upload
            // service instance is disposed only after every removal has been made on it.
            foreach (IUploadProfile uploadProfile in FtpProfileManager.Instance.FtpUploadProfiles)
            {
                UploadServiceLocator.GetInstance().RemoveFileUploaderStatusChangedEventHandler(uploadProfile.Guid, OnFileUploaderStatusChanged);
            }
            UploadServiceLocator.GetInstance().Dispose();
        }

        /// <summary>
        /// Attempts to find an Ftp upload profile by guid.
        /// </summary>
        /// <param name="guid">The GUID of the profile to be returned.</param>
        /// <returns>returns the ftp upload profile object by guid</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private IFtpUploadProfile FindFtpProfile(string guid)
        {
            // Cast throws InvalidCastException if any profile does not implement
            // IFtpUploadProfile; FirstOrDefault returns null when no guid matches, which
            // OnUploadTimerElapsed checks for.
            return FtpProfileManager.Instance.FtpUploadProfiles.Cast<IFtpUploadProfile>().FirstOrDefault(profile => profile.Guid == guid);
        }

        /// <summary>
        /// Gets the name of the camera.
        /// </summary>
        /// <param name="cameraId">The camera identifier.</param>
        /// <returns>returns the display name of the camera</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCameraNameById(int cameraId)
        {
            // The loop returns on the first camera whose CamId matches, so with duplicate ids the
            // first one in CameraManager.Cameras wins; with no match the result is String.Empty.
            foreach (ICamera camera in CameraManager.Cameras.Where(camera => camera.CamId == cameraId))
            {
                return camera.Settings.DisplayName;
            }
            return String.Empty;
        }

        /// <summary>
        /// Occurs when a ftp upload timer has elapsed.
        /// </summary>
        /// <param name="sender">The timer identifier.</param>
        /// <param name="e">The <see cref="System.Timers.ElapsedEventArgs"/> instance containing the event data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnUploadTimerElapsed(Object sender, EventArgs e)
        {
            // With no SynchronizingObject set, a System.Timers.Timer raises Elapsed on a
            // thread-pool thread, so the thread's culture and UI culture are set to the form's
            // culture before any resource string is read.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = currentCulture;
            var timer = (Timer)sender;

            string profileGuid = String.Empty;
            // The profile guid is found by matching the sender against the stored timers by
            // reference; if the timer is no longer in debounceTimers the guid stays empty and the
            // handler returns.
            foreach (KeyValuePair<string, Timer> kvp in debounceTimers.Where(kvp => kvp.Value == timer))
            {
                profileGuid = kvp.Key;
            }

            if (String.IsNullOrEmpty(profileGuid)) return;

            IFtpUploadProfile ftpUploadProfile = FindFtpProfile(profileGuid);
            if (ftpUploadProfile == null) return;

            // A count of zero returns before Stop, so the timer keeps running and checks again on
            // the next 60 second tick.
            int uploadedContentCount = UploadServiceLocator.GetInstance().GetCurrentUploadedFilesCount(profileGuid);
            if (uploadedContentCount == 0) return;

            // From here the timer is stopped and stays idle until the next Uploading status starts
            // it. Example: three files uploaded since the last report give a log entry with the
            // profile name and 3, and the service's counter is reset to 0.
            timer.Stop();
            // When event logging is disabled the handler returns here, after stopping the timer
            // but without reading or resetting the service's counter.
            if (!ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled) return;
            int count = UploadServiceLocator.GetInstance().GetCurrentUploadedFilesCount(profileGuid);
            UploadServiceLocator.GetInstance().ResetCurrentUploadedFilesCount(profileGuid);
            // The message is formatted with the invariant culture from the profile name and the
            // count read just before the reset.
            eventLog.AddEntry(LogEntryFactory.GetLogEntry(
                String.Format(CultureInfo.InvariantCulture,
                              StringResource.Strings.MainForm_UploadCompletetFilesWereUploaded,
                              ftpUploadProfile.ProfileName, count), LogEntryType.Information));
        }

        /// <summary>
        /// When the status of the ftp uploader changes.
        /// Occurs when [file uploader status changed] event is fired.
        /// </summary>
        /// <param name="sender">object sender parameter</param>
        /// <param name="e">The <see cref="FileUploaderStatusChangedEventArgs"/> instance containing the event data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnFileUploaderStatusChanged(object sender, FileUploaderStatusChangedEventArgs e)
        {
            // The thread's cultures are set to the form's culture because the failure message
            // below is formatted with CurrentUICulture.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = currentCulture;
            var ftpUploader = sender as FtpUploader;
            // Only FtpUploader senders are handled; the profile guid then selects the matching
            // timer, and a profile that has no timer is ignored.
            if (ftpUploader == null) return;
            IFtpUploadProfile ftpUploadProfile = ftpUploader.Profile;
            if (ftpUploadProfile.Guid == null) return;

            IEnumerable<KeyValuePair<string, Timer>> keyValuePair = debounceTimers.Where(kvp => kvp.Key == ftpUploadProfile.Guid);
            Timer timer = keyValuePair.Select(kvp => kvp.Value).FirstOrDefault();
            if (timer == null) return;

            // Every new Uploading status starts the 60 second interval. Other statuses leave the
            // timer running, so OnUploadTimerElapsed logs the files uploaded before them.
            if (e.NewStatus == FileUploaderStatus.Uploading)
            {
                timer.Start();
            }

            // Only FailedToUpload statuses go on to write an error entry, and the file
            // specifications must be present because they carry the camera id.
            if (e.NewStatus != FileUploaderStatus.FailedToUpload) return;
            if (e.FileSpecifications == null) return;

            // FileSpecifications is cast through object to LogLinkEntry, which throws
            // InvalidCastException for any other type; GetCameraId supplies the id used for both
            // the name lookup and the settings command.
            int cameraId = ((LogLinkEntry)(object)e.FileSpecifications).GetCameraId();
            string cameraName = GetCameraNameById(((LogLinkEntry)(object)e.FileSpecifications).GetCameraId());
            if (cameraName == null)
            {
                return;
            }

            if (!ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogSettings.Enabled) return;
            // The error entry carries one link whose commands are an FtpUploadCommand and a
            // ShowCameraSettingsCommand for this camera, and the entry itself is tagged with the
            // camera id.
            eventLog.AddEntry(CreateLogEntry(string.Format(Thread.CurrentThread.CurrentUICulture,
                                                           StringResource.Strings.FTPUploadFailedLogMsg, cameraName),
                                             LogEntryType.Error,
                                             new List<LinkInfo>
                                             {
                                                 LogEntryFactory.CreateLinkInfo(
                                                     String.Format(Thread.CurrentThread.CurrentUICulture, StringResource.Strings.FTPUploadFailedLogMsg, cameraName),
                                                     StringResource.Strings.FTPUploadFailedLogMsgLink,
                                                     new FtpUploadCommand(),
                                                     new ShowCameraSettingsCommand(this, cameraId))
                                             }, cameraId));
        }

        /// <summary>
        /// Creates the upload timer for a newly added ftp profile and subscribes to its status changes.
        /// </summary>
        /// <param name="sender">object sender parameter</param>
        /// <param name="e">ProfileEventArgs object contains the event data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnProfileAdded(object sender, ProfileEventArgs e)
        {
            // A profile that already has a timer keeps it; a new timer gets the same settings as
            // in StartUploadTimers, 60000 ms with OnUploadTimerElapsed attached.
            if (!debounceTimers.ContainsKey(e.ProfileGuid))
            {
                var timer = new Timer();
                timer.Elapsed += OnUploadTimerElapsed;
                timer.Interval = 60000;
                debounceTimers.Add(e.ProfileGuid, timer);
            }
            // The status handler registration and the guid in activeProfileGuids are added whether
            // or not a timer already existed.
            UploadServiceLocator.GetInstance().
                AddFileUploaderStatusChangedEventHandler(e.ProfileGuid, OnFileUploaderStatusChanged);
            activeProfileGuids.Add(e.ProfileGuid);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnToggleFullScreenRequested(object sender, EventArgs e)
        {
            // Shares ToggleFullScreen with the toolbar button, so both requests enter or leave
            // full screen the same way.
            ToggleFullScreen();
        }

        /// <summary>
        /// Event handler for when a key is pressed. This form catches this event to capture certain keystoke patters.
        /// </summary>
        /// <param name="sender">object sender parameter</param>
        /// <param name="e">KeyEventArgs e parameter</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape only leaves full screen; outside it, Escape falls through to the switch,
            // which ignores it.
            if (e.KeyCode == Keys.Escape && IsInFullScreenLayout())
            {
                ExitFullScreen();
                return;
            }

            // Page Up and Page Down change the layout panel page in both normal and full screen
            // mode.
            switch (e.KeyCode)
            {
                case Keys.PageUp:
                    layoutPanel.NavigateToPreviousPage();
                    break;
                case Keys.PageDown:
                    layoutPanel.NavigateToNextPage();
                    break;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnFullScreenToolClick(object sender, EventArgs e)
        {
            ToggleFullScreen();
        }

        /// <summary>
        /// Event handler for when the full screen event is fired, used to close the full screen mode.
        /// </summary>
        /// <param name="sender">object sender parameter</param>
        /// <param name="e">EventArgs e parameter</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCloseFullScreenClicked(object sender, EventArgs e)
        {
            // ExitFullScreen is called directly rather than toggling, so the close button can only
            // leave full screen.
            ExitFullScreen();
        }

        /// <summary>
        /// Leaves full screen mode if it is active, otherwise enters it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ToggleFullScreen()
        {
            // Full screen is judged from layoutPanel.PlmMode, not from isFullScreen; entering also
            // requires EnsureCamerasConfigured to return true.
            if (IsInFullScreenLayout())
            {
                ExitFullScreen();
                return;
            }

            if (EnsureCamerasConfigured())
            {
                EnterFullScreen();
            }
        }

        /// <summary>
        /// Determines the full screen mode, asking the user about multiple monitors if needed, and applies it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EnterFullScreen()
        {
            PlmMode plmMode;
            // When the user has suppressed either answer of the multi-monitor question, the stored
            // answer is used and no dialog appears.
            if (IsMultiMonitorChoiceRemembered())
            {
                plmMode = GetDefaultFullScreenMode();
            }
            else
            {
                // No is the default, so without a prompt the mode is single screen full screen.
                // The prompt appears only with more than one screen and more cameras than the
                // current layout holds, for example 2 screens, a capacity of 4 and 6 cameras.
                DialogResult dialogResult = DialogResult.No;
                if (ShouldPromptForMultiMonitor())
                {
                    dialogResult = DialogHelper.ShowConfirmationDialogForOwner(this,
                                                                               StringResource.Strings.WouldYouLiikeToViewTheCamerasAcrossMultipleMonitors,
                                                                               StringResource.Strings.FullPreviewApplication,
                                                                               MessageBoxIcon.Question,
                                                                               ConfirmationDialogType.FullScreenMultiMonitorYes,
                                                                               ConfirmationDialogType.FullScreenMultiMonitorNo).GetResult();
                }

                // Yes selects multi-monitor and No selects single screen; any other result returns
                // without applying a mode, so the form stays as it is.
                switch (dialogResult)
                {
                    case DialogResult.Yes:
                        plmMode = PlmMode.ToMultiMonitor;
                        break;
                    case DialogResult.No:
                        plmMode = PlmMode.ToFullScreen;
                        break;
                    default:
                        return;
                }
            }

            ApplyFullScreenMode(plmMode);
        }

        /// <summary>
        /// Gets the full screen mode stored by the user's remembered answer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static PlmMode GetDefaultFullScreenMode()
        {
            // Called only when at least one of the two flags is set, so a missing Yes flag means
            // the No flag was stored; if both are set, Yes wins and the result is multi-monitor.
            if (!ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs.HasFlag(ConfirmationDialogType.FullScreenMultiMonitorYes))
            {
                return PlmMode.ToFullScreen;
            }
            return PlmMode.ToMultiMonitor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsInFullScreenLayout()
        {
            // Both full screen modes count; PlmMode.None, which ExitFullScreen sets, means the
            // normal layout.
            return layoutPanel.PlmMode == PlmMode.ToMultiMonitor || layoutPanel.PlmMode == PlmMode.ToFullScreen;
        }

        /// <summary>
        /// Switches the form and the layout panel into the given full screen mode.
        /// </summary>
        /// <param name="plmMode">The full screen mode to apply.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyFullScreenMode(PlmMode plmMode)
        {
            // All layouts are attached before the open detached forms are recorded by guid and
            // closed, so ReopenDetachedPreviewForms can detach exactly those windows again on
            // exit.
            layoutPanel.AttachAllLayouts();
            formsClosedForFullScreen = detachedWindows.Where(IsDetachedFormOpen).Select(entry => entry.GetFormGuid()).ToList();
            CloseDetachedPreviewForms();
            isFullScreen = true;
            // Painting of camera windows and form layout are both suspended while the form changes
            // shape, and painting is turned back on only at the end.
            layoutPanel.SkipPaintingOfAllCameraWindows = true;
            SuspendLayout();
            // This subscription is paired with the removal in ExitFullScreen, one for each entry
            // into full screen.
            layoutPanel.CloseFullScreenClicked += OnCloseFullScreenClicked;
            layoutPanel.PlmMode = plmMode;
            // The target is the screen that currently shows the layout panel.
            Screen screen = Screen.FromControl(layoutPanel);
            // Bounds and window state are saved before WindowState is set to Normal, because
            // changing the state changes Bounds; ExitFullScreen restores both. The form is then
            // made borderless and sized to the screen's full bounds.
            savedBounds = Bounds;
            savedWindowState = WindowState;
            WindowState = FormWindowState.Normal;
            FormBorderStyle = FormBorderStyle.None;
            Bounds = screen.Bounds;
            SetChromeVisible(false);
            BackColor = Color.Black;
            ResumeLayout(true);
            // Preview modes and padding are applied after ResumeLayout, once the form has its full
            // screen size, and the padding is computed from the current DPI and layout.
            ApplyPreviewModes();
            UpdatePreviewPadding();
            FocusSelectedCameraWindow();
            layoutPanel.SkipPaintingOfAllCameraWindows = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FocusSelectedCameraWindow()
        {
            // FindSelectedWindow may return null, in which case focus stays where it is.
            CameraWindow.CameraWindow cameraWindow = FindSelectedWindow();
            if (cameraWindow != null)
            {
                cameraWindow.Focus();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsMultiMonitorChoiceRemembered()
        {
            // Each flag records one remembered answer to the multi-monitor question; either one
            // means the question is not asked again.
            return ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs.HasFlag(ConfirmationDialogType.FullScreenMultiMonitorYes) ||
                   ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs.HasFlag(ConfirmationDialogType.FullScreenMultiMonitorNo);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ShouldPromptForMultiMonitor()
        {
            // Both conditions must hold: more than one screen, and more cameras than the current
            // layout capacity.
            return HasMultipleScreens() && HasMoreCamerasThanLayoutCapacity();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool HasMoreCamerasThanLayoutCapacity()
        {
            // The comparison is strict: with a capacity of 4 and exactly 4 cameras the result is
            // false.
            return layoutPanel.CurrentLayoutCapacity < CameraManager.Cameras.Count();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool HasMultipleScreens()
        {
            return Screen.AllScreens.Length > 1;
        }

        /// <summary>
        /// Returns the application to the state it was in before full screen mode was entered.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ExitFullScreen()
        {
            // Painting is turned off and layout suspended while the normal window is rebuilt, and
            // both are turned back on near the end.
            layoutPanel.SkipPaintingOfAllCameraWindows = true;
            SuspendLayout();
            // The padding that UpdatePreviewPadding added for full screen is removed; Padding is
            // only reassigned when some padding is set.
            if (Padding.All != 0)
            {
                Padding = new Padding(0);
            }
            // PlmMode.None is what IsInFullScreenLayout checks for, and the close-button handler
            // is removed to match the subscription made in ApplyFullScreenMode.
            layoutPanel.PlmMode = PlmMode.None;
            layoutPanel.CloseFullScreenClicked -= OnCloseFullScreenClicked;
            // The preview layout is set again from the panel's current capacity and layout.
            SetPreviewLayout(layoutPanel.CurrentLayoutCapacity, layoutPanel.PreviewLayout);
            FormBorderStyle = FormBorderStyle.Sizable;
            SetChromeVisible(true);
            // For a form that was maximized, lastSize and lastLocation are applied before the
            // state is switched back; Bounds is then set to the value saved on entry.
            if (savedWindowState == FormWindowState.Maximized)
            {
                Size = lastSize;
                Location = lastLocation;
            }
            // WindowState is only assigned when it differs from the saved state.
            if (!Equals(WindowState, savedWindowState))
            {
                WindowState = savedWindowState;
            }
            Bounds = savedBounds;
            ApplyPreviewModes();
            BackColor = SystemColors.Control;
            ResumeLayout(true);
            // IndexOf returns -1 when no window is selected, and the range check skips that case.
            // When the thumbnail strip is visible, the page shown is the one holding the window at
            // the strip's view-indicator start index rather than the selected window.
            int cameraWindowIndex = cameraWindows.IndexOf(FindSelectedWindow());
            if (cameraWindowIndex >= 0 && cameraWindowIndex < cameraWindows.Count)
            {
                layoutPanel.ShowPageContainingControl(
                    thumbnailStrip.Visible
                    ? cameraWindows[thumbnailStrip.ControlInViewIndicatorStartIndex]
                    : cameraWindows[cameraWindowIndex], true);
            }
            layoutPanel.SkipPaintingOfAllCameraWindows = false;
            // isFullScreen is cleared before the detached forms recorded on entry are reopened.
            isFullScreen = false;
            ReopenDetachedPreviewForms();
        }

        /// <summary>
        /// Guids of the camera windows whose detached forms ApplyFullScreenMode closed.
        /// </summary>
        private List<Guid> formsClosedForFullScreen = new List<Guid>();

        /// <summary>
        /// Detaches again the camera windows whose forms were closed on entering full screen.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReopenDetachedPreviewForms()
        {
            // Only windows that still have a camera and whose guid was recorded on entry are
            // detached again. The matches are copied to a list first, and the recorded guids are
            // cleared afterwards so a later exit reopens nothing a second time.
            foreach (var window in cameraWindows.Where(w => w.Camera != null && formsClosedForFullScreen.Contains(w.Guid)).ToList())
                DetachCameraWindow(window, new DetachedCameraEventArgs(window, false));
            formsClosedForFullScreen.Clear();
        }

        /// <summary>
        /// Resets the this forms padding based on the CreateGraphics().DpiY.
        /// Should only be used when scaling issues arise.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdatePreviewPadding()
        {
            // The base sizes are reset on each call so repeated calls do not compound the scaling.
            // At 144 DPI the factor is 1.5, giving a baseWidth of 195 and a baseHeight of 97,
            // since the cast truncates 97.5.
            baseWidth = 130;
            baseHeight = 65;

            using (Graphics formGraphics = CreateGraphics())
            {
                double formScalingExpansionFactor = formGraphics.DpiY / 96f;
                baseWidth = (int)(baseWidth * formScalingExpansionFactor);

                baseHeight = (int)(baseHeight * formScalingExpansionFactor);
            }

            // SingleH pads the top and bottom by the scaled height, and Jpeg3Vl2R pads the top and
            // bottom by the scaled width; every other layout gets no padding.
            switch (layoutPanel.PreviewLayout)
            {
                case PreviewLayout.SingleH:
                    Padding = new Padding(0, baseHeight, 0, baseHeight);
                    break;
                case PreviewLayout.Jpeg3Vl2R:
                    Padding = new Padding(0, baseWidth, 0, baseWidth);
                    break;
                default:
                    Padding = new Padding(0);
                    break;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetChromeVisible(bool value)
        {
            // The tool strip, menu, bottom bar and splitter are shown or hidden together.
            toolStrip.Visible = value;
            menuStrip.Visible = value;
            bottomBar.Visible = value;
            splitter.Visible = value;

            // For these three layouts the thumbnail strip follows the chrome: it is updated when
            // the chrome is shown and hidden when it is not.
            if (layoutPanel.PreviewLayout == PreviewLayout.Jpeg3Hl1 || layoutPanel.PreviewLayout == PreviewLayout.SingleH || layoutPanel.PreviewLayout == PreviewLayout.Jpeg3Vl2R)
            {
                if (value)
                {
                    UpdateThumbnailStrip();
                }
                else
                {
                    HideThumbnailStrip();
                }
            }
        }

        /// <summary>
        /// Unregisters a hotkey, ignoring failures.
        /// </summary>
        /// <param name="hotkey">Keyboard hotkey value</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void UnregisterHotkey(Keys hotkey)
        {
            // Only the not-registered and unregistration-failed exceptions are ignored; any other
            // exception reaches the caller.
            try
            {
                HotKeyManager.Instance.UnregisterHotkey(hotkey);
            }
            catch (HotKeyNotRegisteredException)
            {
            }
            catch (HotKeyUnRegistrationFailedException)
            {
            }
        }

        /// <summary>
        /// Switches the locked state when the user confirms the dialog.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ToggleLockedStateIfConfirmed(object sender, EventArgs e)
        {
            // Nothing changes unless the hidden-mode confirmation returns true.
            if (DialogHelper.ConfirmHiddenMode(this))
            {
                SetLockedState();
            }
        }

        /// <summary>
        /// Hides the application and its windows when visible, otherwise shows them again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetLockedState()
        {
            // Visible decides the direction: a visible application is hidden, and a hidden one is
            // shown.
            if (Visible)
            {
                // Check to see if any of the camera related directory path setting are invalid
                if (!CanUseRecordingFolder()) return;

                // The camera playing audio is remembered so the show branch can restart playback
                // if it is still capturing.
                audioCamera = DialogHelper.GetLastAudioPlaybackCamera();
                if (audioCamera != null) audioCamera.StopAudioPlayback();

                // SortOpenForms appends to formsToHide and formsToClose, and both lists are
                // emptied only in the show branch.
                SortOpenForms();

                if (ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.EnableCycleCameras)
                {
                    // Camera cycling is paused only when the setting enables it, and the show
                    // branch turns it back on under the same setting.
                    ControlLayoutPanel.EnableCameraCycle = false;
                }

                // The active form is remembered before forms are closed so it can be activated
                // again when the application is shown.
                previousActiveForm = Form.ActiveForm;
                foreach (Form f in formsToClose)
                {
                    // Every form in the list is closed, but KeepAliveForm instances are not
                    // disposed.
                    f.Close();
                    if (f is KeepAliveForm)
                        continue;
                    f.Dispose();
                }

                // ActivateMainWindow only queues the media analyzer close on that window's
                // dispatcher, so the close runs later.
                ActivateMainWindow();

                // formsToHide includes the main form itself, so this loop hides the whole
                // application.
                foreach (Form f in formsToHide)
                {
                    f.Hide();
                }

                // After the open windows dialogs are closed, the window whose class name comes
                // from the string lookup is brought to the foreground.
                NativeMethods.CloseAllOpenWindowsDialog();
                IntPtr windowHandle = NativeMethods.FindWindow(Resources2.StringLookup.GetString(56016), null);
                NativeMethods.SetForegroundWindow(windowHandle);
            }
            else
            {
                // Showing restores the taskbar button, removes the tray icon and shows the hidden
                // forms, activating the main form as it appears.
                ShowInTaskbar = true;
                HideTrayIcon();
                foreach (Form f in formsToHide)
                {
                    f.Show();
                    if (f is MainForm)
                        f.Activate();
                }

                // The remembered form is activated last, unless it has since been disposed.
                if (previousActiveForm != null && !previousActiveForm.IsDisposed)
                {
                    previousActiveForm.Activate();
                }

                // Playback restarts only if the remembered camera is still capturing audio.
                if (audioCamera != null && audioCamera.AudioCaptureStatus == CaptureState.Capturing)
                {
                    audioCamera.StartAudioPlayback();
                }

                if (ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.EnableCycleCameras)
                {
                    ControlLayoutPanel.EnableCameraCycle = true;
                }

                // The lists and the remembered form are cleared so the next hide starts from empty
                // lists.
                formsToHide.Clear();
                formsToClose.Clear();
                previousActiveForm = null;
            }
            // Notifications follow visibility and are disabled while the application is hidden;
            // this line runs after either branch, but not when the folder check returned early.
            NotificationManager.Enabled = Visible;
        }

        /// <summary>
        /// Schedules the media analyzer window to close on its own dispatcher, if it is open.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ActivateMainWindow()
        {
            // BeginInvoke queues CloseMediaAnalyzerWindow on the window's own dispatcher without
            // waiting for it to run.
            if (DialogHelper.GetMediaAnalyzerWindow() != null)
            {
                Dispatcher dispatcher = DialogHelper.GetMediaAnalyzerWindow().Dispatcher;
                dispatcher.BeginInvoke(new Action(CloseMediaAnalyzerWindow), new object[0]);
            }
        }

        /// <summary>
        /// Checks the recording and temporary folders and reports the first problem found.
        /// </summary>
        /// <returns>true if both folders can be used</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanUseRecordingFolder()
        {
            // The checks run in order and stop at the first problem: three on the recording
            // folder, then two on the temporary working folder. The same variable holds whichever
            // path is being checked.
            string invalidDirPath = ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath;
            // When IsFolderReady returns true for this path, the not-accessible message is shown
            // and the check fails.
            if (IsFolderReady(invalidDirPath))
            {
                ShowMediaFolderNotAccessible(invalidDirPath);
                return false;
            }

            if (IsFolderAccessDenied(invalidDirPath))
            {
                ShowMediaFolderDenied(invalidDirPath);
                return false;
            }

            // Low disk space opens the Advanced tab of the settings for this path instead of
            // showing a message.
            if (IsDiskSpaceLow(invalidDirPath))
            {
                OpenSettingsTab(invalidDirPath, SettingsForm.ApplicationSettingsTab.Advanced);
                return false;
            }

            // The temporary working folder gets only the access check and the disk space check.
            invalidDirPath = ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.TemporaryWorkingFolder;

            if (HandleTempFolderDenied(invalidDirPath))
            {
                ShowTempFolderDenied(invalidDirPath);
                return false;
            }

            if (IsDiskSpaceLow(invalidDirPath))
            {
                OpenSettingsTab(invalidDirPath, SettingsForm.ApplicationSettingsTab.Advanced);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Puts full screen, detached camera and main forms into the list of forms to hide, all other open forms into the list of forms to close.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SortOpenForms()
        {
            // Forms are only collected here; closing happens later in SetLockedState, because
            // closing a form removes it from Application.OpenForms.
            foreach (Form f in System.Windows.Forms.Application.OpenForms)
            {
                // Full screen, detached camera, overlay and main forms are kept for hiding; any
                // other open form goes to the list to close.
                if (f is FullScreenForm || f is DetachCameraForm || f is FullScreenOverlayForm || f is MainForm)
                {
                    formsToHide.Add(f);
                }
                else
                {
                    formsToClose.Add(f);
                }
            }
        }

        /// <summary>
        /// Registers a hotkey.
        /// </summary>
        /// <param name="hotkey">Keyboard hotkey value</param>
        /// <returns>true if the hotkey was registered</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool TryRegisterHotkey(Keys hotkey)
        {
            // Only the already-registered and registration-failed exceptions turn into false;
            // other exceptions propagate to the caller.
            try
            {
                HotKeyManager.Instance.RegisterHotkey(hotkey);
                return true;
            }
            catch (HotKeyAlreadyRegisteredException)
            {
                return false;
            }
            catch (HotKeyRegistrationFailedException)
            {
                return false;
            }
        }

        #endregion
    }
}
