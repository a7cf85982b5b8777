/*
 * Opens and coordinates the application's dialogs from one static class: adding and editing
 * cameras within license limits, the per-camera settings sub-dialogs, application settings, media
 * file browsing, confirmations, purchase reminders and the scheduler. MainForm must be assigned
 * once before most methods run, because they use it as dialog owner, as the target for marshalling
 * onto the UI thread, or as the window to restore from minimized. EditCameraSettings sets
 * isInContextMenu and currentSelectedCameraSettings while its dialog is open, and the
 * Edit*Settings methods called during that time copy their result into that shared object and pass
 * a clone to CameraManager.UpdateCamera. Static flags and fields act as single-instance guards so
 * a dialog is not stacked twice, and the Media Analyzer runs as a WPF window on its own STA thread
 * whose geometry is remembered between openings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using AppEventLog;
using Application;
using ApplicationHost;
using Cameras;
using Cameras.Gdip;
using Cameras.Settings;
using DSUtilities;
using DSUtilities.Controls;
using DSUtilities.CustomMessageBox;
using DSUtilities.IO;
using DSUtilities.Net;
using FileUploader;
using Licensing;
using Logging;
using MediaAnalyzerCore;
using MetadataStore;
using Navigation;
using RecordingSupport;
using Resources2;
using ScheduleEx;
using ScheduleServices;
using SecurityMonitorPro;
using SecurityMonitorPro.StringResource;
using SMPCustomControls;

namespace Helpers
{
    /// <summary>
    /// All state is static and therefore shared by every caller in the process.
    /// ShowApplicationSettingsTab and ShowMessageBoxWithOk re-post themselves to the UI thread when
    /// called from another thread. The other dialog methods call ShowDialog directly on the calling
    /// thread, so they expect to be called on the UI thread.
    /// </summary>
    internal static class DialogHelper
    {
        #region Constants

        /// <summary>
        /// Upper bound on the total number of cameras for a registered license;
        /// AddCameraWithLicenseCheck compares both the current camera count and the number of
        /// activated cameras against it.
        /// </summary>
        private const int MaximumNumberOfCameras = 32;

        /// <summary>
        /// Camera limit for an unregistered copy. AddCameraWithLicenseCheck compares the camera
        /// count against it, and it is formatted into the trial-version purchase reminder text.
        /// </summary>
        internal const short MaximumNumberOfTrialCameras = 16;

        #endregion

        #region Camera Changed Handlers

        /// <summary>
        /// Guards the cameraChanged delegate so that adding, removing and raising from different
        /// threads do not race. Handlers are invoked while this lock is held, so a handler must not
        /// wait on another thread that is itself adding or removing a handler.
        /// </summary>
        private static readonly object lockObject = new object();

        /// <summary>
        /// Multicast delegate built up by AddCameraChangedHandler; it is null while no handler is
        /// attached.
        /// </summary>
        private static EventHandler<CameraChangedEventArgs> cameraChanged;

        /// <summary>
        /// Combining with += works when the field is null. A handler added twice is invoked twice.
        /// </summary>
        public static void AddCameraChangedHandler(EventHandler<CameraChangedEventArgs> handler)
        {
            lock (lockObject)
            {
                cameraChanged += handler;
            }
        }

        /// <summary>
        /// Removing a handler that was never added leaves the delegate unchanged. When the same
        /// handler was added twice, one removal takes off only one occurrence.
        /// </summary>
        public static void RemoveCameraChangedHandler(EventHandler<CameraChangedEventArgs> handler)
        {
            lock (lockObject)
            {
                cameraChanged -= handler;
            }
        }

        /// <summary>
        /// The sender passed to handlers is MainForm, which is still null if raised before MainForm
        /// is assigned.
        /// </summary>
        private static void RaiseCameraChanged(CameraChangedEventArgs args)
        {
            lock (lockObject)
            {
                if (cameraChanged != null)
                {
                    // Handlers run synchronously on the raising thread, in the order they were
                    // added.
                    cameraChanged(MainForm, args);
                }
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Set while RemoveCameraWithConfirmation has a confirmation box open, so a second remove
        /// request returns without stacking another box.
        /// </summary>
        private static bool messageBoxDisplayed;

        /// <summary>
        /// The copy of the camera settings being edited by EditCameraSettings. Sub-dialogs write
        /// into it and then push a clone of it to CameraManager. It is null outside that dialog, so
        /// code that dereferences it must first check isInContextMenu.
        /// </summary>
        private static ICameraSettings currentSelectedCameraSettings;

        /// <summary>
        /// True only while EditCameraSettings has its dialog open. The Edit*Settings methods read
        /// it to decide whether to write their result back into currentSelectedCameraSettings and
        /// update the camera.
        /// </summary>
        private static bool isInContextMenu;

        /// <summary>
        /// Backing field for MainForm; it is written only once, through the property setter.
        /// </summary>
        private static CameraMonitor.MainForm mainForm;

        /// <summary>
        /// The box currently shown by ShowConfirmationDialogForOwner, kept so
        /// CancelConfirmationDialog can close it and CreateConfirmationResult can read its
        /// checkbox. It is null between calls.
        /// </summary>
        private static ConfirmationMessageBox confirmationDialog;

        /// <summary>
        /// Non-null while a connection check dialog is open; ShowConnectionCheckDialog returns
        /// early when it is set.
        /// </summary>
        private static ConnectionCheckDialog connectionCheckDialog;

        /// <summary>
        /// Non-null while a folder check dialog is open; ShowFolderCheckDialog returns early when
        /// it is set.
        /// </summary>
        private static FolderCheckDialog folderCheckDialog;

        /// <summary>
        /// Re-entrance guard for ShowPurchaseReminderDialog. A nested request while a reminder is
        /// open returns true at once.
        /// </summary>
        private static bool isPurchaseReminderShown;

        /// <summary>
        /// Size used for the next Media Analyzer window, starting at 1040 by 680 and overwritten
        /// from RenderSize when the window closes in a non-maximized state.
        /// </summary>
        private static System.Windows.Size mediaAnalyzerWindowSize = new System.Windows.Size(1040, 680);

        /// <summary>
        /// Stored top edge of the Media Analyzer. While either stored coordinate is null, the
        /// window opens centered on screen.
        /// </summary>
        private static double? mediaAnalyzerWindowTop;

        private static double? mediaAnalyzerWindowLeft;

        /// <summary>
        /// Maximized or Normal state taken from the last closed Media Analyzer window; Maximized
        /// takes precedence over the stored position when the window reopens.
        /// </summary>
        private static System.Windows.WindowState mediaAnalyzerWindowState = System.Windows.WindowState.Normal;

        /// <summary>
        /// The STA thread that creates and runs the Media Analyzer window. It is replaced each time
        /// a new window is opened.
        /// </summary>
        private static Thread mediaAnalyzerThread;

        /// <summary>
        /// Non-null while the Media Analyzer window exists. It is written on the analyzer thread
        /// and read from the caller's thread in OpenMediaAnalyzer.
        /// </summary>
        private static MediaAnalyzerWpf.MediaAnalyzerWindow mediaAnalyzerWindow;

        /// <summary>
        /// This and the next two fields are plain stored values exposed through the Get/Set methods
        /// below; nothing else in this class reads them.
        /// </summary>
        private static int defaultEventLogHeight;

        private static int mainAreaHeight;

        private static bool isModalDialogShown;

        #endregion

        #region Properties

        /// <summary>
        /// Set-once property. A second assignment throws InvalidOperationException even when the
        /// value is null, because the already-set check comes first; a first assignment of null
        /// throws ArgumentNullException.
        /// </summary>
        public static CameraMonitor.MainForm MainForm
        {
            get => mainForm;

            set
            {
                if (mainForm != null)
                {
                    throw new InvalidOperationException("MainForm is already set");
                }

                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                mainForm = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Walks the whole camera sequence and keeps overwriting the result, so it returns the last
        /// camera, in CameraManager.Cameras order, whose AudioPlaybackEnabled equals true. It
        /// returns null when no camera matches. For example, with cameras 1, 3 and 5 enabled,
        /// camera 5 is returned.
        /// </summary>
        public static ICamera GetLastAudioPlaybackCamera()
        {
            ICamera camera = null;

            foreach (var temp in CameraManager.Cameras.Where(tempCamera => tempCamera.AudioPlaybackEnabled == true))
            {
                camera = temp;
            }

            return camera;
        }

        /// <summary>
        /// Raises cameraChanged with the given id without checking that a camera with that id
        /// exists.
        /// </summary>
        public static void NotifyCameraChanged(int cameraId)
        {
            RaiseCameraChanged(new CameraChangedEventArgs(cameraId));
        }

        #region Camera Display Methods

        /// <summary>
        /// Chooses what happens on "add camera" from the license state and counts. Registered with
        /// 8 activated and 8 cameras: the purchase reminder is shown, then the add dialog opens if
        /// the reminder returns true. Registered with 8 activated and 32 cameras: only the reminder
        /// is shown. Registered with 32 or more activated and at least that many cameras: a warning
        /// box is shown. Unregistered with 16 cameras: the trial reminder is shown. In every other
        /// case the add dialog opens.
        /// </summary>
        public static void AddCameraWithLicenseCheck(Form parent)
        {
            // check to see if the user reach their Maximum Cameras allowed
            var currentCameraCount = CameraManager.Cameras.Count();

            var licenseService = LicenseService.Instance2();

            var numberOfActivatedCameras = licenseService.GetLicenseInformation().NumberOfActivatedCameras;

            // The counts and license information are read before this check. When an add/edit form
            // is already open, the check brings it to the front and nothing else happens.
            if (IsAddEditCameraFormOpen())
            {
                return;
            }

            if (licenseService.IsRegistered())
            {
                // Licenses with fewer than 32 activated cameras can still buy more, so they get
                // purchase reminders; licenses with 32 or more get a warning box instead.
                if (numberOfActivatedCameras < MaximumNumberOfCameras)
                {
                    // This is an equality test, so a count above 32 is not caught here. For
                    // example, 33 cameras with 8 activated fall through to the next branch.
                    if (currentCameraCount == MaximumNumberOfCameras)
                    {
                        ShowPurchaseReminder(PurchaseReminderType.ExceedingMaxNumberOfRegisteredCameras);
                    }
                    else if (currentCameraCount >= numberOfActivatedCameras)
                    {
                        AfterUserPurchaseAdditionalCameraLicenseAndStillExceedsNumberOfActivatedCameras(parent);
                    }
                    else
                    {
                        HandleVerifyCamerasAvailableToAdd(parent);
                    }
                }
                else
                {
                    if (currentCameraCount >= numberOfActivatedCameras)
                    {
                        ShowMessageBoxWithOk(parent, Strings.ManageCameraForm_CameraMaxLimitExceeded,
                            string.Format(Strings.CameraLimitExceededWithPurchaseAdditionalLicense, Environment.NewLine),
                            MessageBoxIcon.Warning);
                    }
                    else
                    {
                        HandleVerifyCamerasAvailableToAdd(parent);
                    }
                }
            }
            else
            {
                // The short constant is widened to int for the comparison, so 16 or more cameras
                // blocks the add in the unregistered case.
                if (currentCameraCount >= MaximumNumberOfTrialCameras)
                {
                    ShowPurchaseReminder(PurchaseReminderType.ExceedingMaxNumberOfCamerasInTrialVersion);
                }
                else
                {
                    // ok to verify if can add
                    HandleVerifyCamerasAvailableToAdd(parent);
                }
            }
        }

        /// <summary>
        /// Opens the add dialog only when the reminder returns true. That happens when the user did
        /// not cancel, when a purchase was chosen and activation succeeded, or when another
        /// reminder was already open.
        /// </summary>
        private static void AfterUserPurchaseAdditionalCameraLicenseAndStillExceedsNumberOfActivatedCameras(Form parent)
        {
            if (ShowPurchaseReminder(PurchaseReminderType.ExceedingMaxNumberOfRegisteredCameras))
            {
                HandleVerifyCamerasAvailableToAdd(parent);
            }
        }

        /// <summary>
        /// Handles the navigation to the add camera method depending on the license policy.
        /// </summary>
        /// <param name="parent">The parent window.</param>
        private static void HandleVerifyCamerasAvailableToAdd(Form parent)
        {
            // When the main window is not visible, no add dialog opens and the method returns
            // without any message.
            if (!MainForm.Visible)
            {
                return;
            }

            using (var form = new AddEditCameraForm())
            {
                var dialogResult = form.ShowDialog(parent);

                if (dialogResult != DialogResult.OK)
                {
                    return;
                }

                // The new camera is registered only on OK, and it is registered before the form is
                // disposed at the end of the using block.
                CameraManager.GetInstance().RegisterExistingCamera(form.Camera);

                // An unregistered copy shows the limited-actions reminder after every successful
                // add.
                if (!LicenseService.Instance2().IsRegistered())
                {
                    ShowPurchaseReminder(PurchaseReminderType.StartingActionsLimitedInTrialVersion);
                }
            }
        }

        #endregion

        #region Camera Settings Menu Actions

        /// <summary>
        /// Uses MainForm as owner and the default General_Settings tab.
        /// </summary>
        public static void OpenCameraSettings(int cameraId)
        {
            EditCameraSettings(MainForm, cameraId);
        }

        /// <summary>
        /// Opens the add/edit camera settings window with the settings of the specified camera.
        /// </summary>
        /// <param name="parent">The parent window.</param>
        /// <param name="cameraId">The camera id.</param>
        /// <param name="applicationSettingsTab">The tab to select.</param>
        public static void EditCameraSettings(IWin32Window parent, int cameraId, ActivationMode applicationSettingsTab = ActivationMode.General_Settings)
        {
            if (IsAddEditCameraFormOpen())
            {
                return;
            }

            // Brings a minimized main window back first, so the dialog it owns is visible.
            RestoreMainFormIfMinimized();

            ICameraSettings iCameraSettings = null;
            System.Drawing.Image image = null;

            // Takes the first camera whose settings id matches. The dialog gets the result of
            // Clone(), not the camera's own Settings object, together with the camera's current
            // preview frame.
            foreach (var camera in CameraManager.Cameras.Where(camera => camera.Settings.Id == cameraId))
            {
                iCameraSettings = (ICameraSettings)camera.Settings.Clone();
                image = camera.PreviewFrame;
                break;
            }

            // Unknown id: no dialog opens and the shared fields are left untouched.
            if (iCameraSettings == null)
            {
                return;
            }

            // A camera disabled because of the license limit gets a license reminder instead of
            // the editor, and the shared fields are never set.
            if (iCameraSettings.Disabled)
            {
                ShowPurchaseReminder(PurchaseReminderType.StartingActionsOnCameraDisabledDueToLicenseLimit);
                return;
            }

            // Set before ShowDialog, so any Edit*Settings call made while this dialog is open
            // writes into this same object and updates the camera.
            isInContextMenu = true;
            currentSelectedCameraSettings = iCameraSettings;

            using (var addEditCameraForm = new AddEditCameraForm(iCameraSettings, image))
            {
                addEditCameraForm.SelectTab(applicationSettingsTab);

                if (addEditCameraForm.ShowDialog(parent) == DialogResult.OK)
                {
                    // On OK, the camera is updated with a clone of the form's settings, not with
                    // the form's own object.
                    CameraManager.GetInstance().UpdateCamera((ICameraSettings)addEditCameraForm.CameraSettings.Clone());
                }
            }

            // Reset once the dialog closes, whatever its result, so later Edit*Settings calls no
            // longer write back.
            isInContextMenu = false;
            currentSelectedCameraSettings = null;
        }

        /// <summary>
        /// Asks before removing a camera. The wording depends on whether monitoring, manual
        /// recording or broadcasting is running, and the camera is removed only on Yes.
        /// </summary>
        public static void RemoveCameraWithConfirmation(IWin32Window parent, int cameraId, string cameraName)
        {
            ICamera tempCamera = CameraManager.Cameras.FirstOrDefault(camera => camera.Settings.Id == cameraId);

            // An unknown id returns before the guard flag is set, so it cannot block later calls.
            if (tempCamera == null)
            {
                return;
            }

            if (messageBoxDisplayed)
            {
                return;
            }

            messageBoxDisplayed = true;

            // Empty when the camera is idle, which selects the plain "are you sure" box instead of
            // the running-actions box.
            var message = GetRunningActionsMessage(tempCamera);

            if (!string.IsNullOrEmpty(message))
            {
                // The message is composed with the invariant culture from a looked-up format
                // string, the restart text, a newline, the list of running actions and the stop
                // prompt.
                if (ShowMessageDialog(parent, string.Format(CultureInfo.InvariantCulture,
                    StringLookup.GetString(2186),
                    Strings.ActionsRunningForCamera_RestartActionMsg,
                    Environment.NewLine, message,
                    Strings.StopRunningActionsForCameraMsg),
                    Strings.ActionsRunningForCameraMsgTitle, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    CameraManager.GetInstance().RemoveCamera(cameraId, true);
                }
            }
            else if (ShowMessageDialog(parent, string.Format(CultureInfo.InvariantCulture,
                StringLookup.GetString(51950),
                Strings.MsgSuretoRemoveCamera,
                Environment.NewLine, Strings.CameraName, cameraName),
                Strings.MsgSuretoRemoveCamera_Title, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                CameraManager.GetInstance().RemoveCamera(cameraId, true);
            }

            // Cleared after either box closes, so the next remove request can show a box again.
            messageBoxDisplayed = false;
        }

        /// <summary>
        /// Returns true only for a registered copy whose camera count has reached or passed the
        /// activated count. With 4 activated, 4 cameras gives true and 3 gives false; an
        /// unregistered copy always gives false.
        /// </summary>
        public static bool CanAddMoreCameras()
        {
            return LicenseService.Instance2().IsRegistered() &&
                !(CameraManager.Cameras.Count() < LicenseService.Instance2().GetLicenseInformation().NumberOfActivatedCameras);
        }

        /// <summary>
        /// Returns on the first AddEditCameraForm found among the open forms, after bringing it to
        /// the front.
        /// </summary>
        private static bool IsAddEditCameraFormOpen()
        {
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(formToCheck => formToCheck is AddEditCameraForm))
            {
                form.BringToFront();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds one line per running action using the same looked-up format. Monitoring and
        /// manual recording share an else-if, so while monitoring is started a manual recording is
        /// not listed. Broadcasting is checked independently. The result is empty when nothing
        /// runs.
        /// </summary>
        private static string GetRunningActionsMessage(ICameraProperties camera)
        {
            var msg = string.Empty;

            if (camera.MonitoringStatus == MonitoringState.Started)
            {
                msg += string.Format(CultureInfo.InvariantCulture,
                    StringLookup.GetString(3432),
                    Strings.FormManager_MonitoringAction,
                    Environment.NewLine);
            }
            else if (camera.RecordingStatus == RecordingState.RecordingManually)
            {
                msg += string.Format(CultureInfo.InvariantCulture,
                    StringLookup.GetString(3432),
                    Strings.FormManager_RecordingAction,
                    Environment.NewLine);
            }

            if (camera.BroadcastingStatus == BroadcastingState.Started)
            {
                msg += string.Format(CultureInfo.InvariantCulture,
                    StringLookup.GetString(3432),
                    Strings.FormManager_BroadcastingAction,
                    Environment.NewLine);
            }

            return msg;
        }

        #endregion

        #region Settings Form Methods

        /// <summary>
        /// Nothing changes on cancel. On OK inside EditCameraSettings, the motion fields are copied
        /// into the shared settings and the camera is updated. Then the passed cameraSettings
        /// always receives the form's monitoring settings object.
        /// </summary>
        public static void EditMonitoringSettings(IWin32Window parent, IGdipCamera camera, ICameraSettings cameraSettings,
            IMonitoringSettings monitoringSettings, IRotationSettings rotationSettings)
        {
            using (var form = new MotionDetectionForm(camera, cameraSettings, monitoringSettings, rotationSettings))
            {
                var dialogResult = form.ShowDialog(parent);

                if (dialogResult != DialogResult.OK)
                {
                    return;
                }

                if (isInContextMenu)
                {
                    UpdateContextMenuSelectedCameraSettings(form.GetMonitoringSettings());
                }

                UpdateSelectedCameraSettings(cameraSettings, form.GetMonitoringSettings());
            }
        }

        private static void UpdateSelectedCameraSettings(ICameraSettings cameraSettings, IMonitoringSettings monitoringSettings)
        {
            cameraSettings.MonitoringSettings = monitoringSettings;
        }

        /// <summary>
        /// Copies only these six motion fields into the existing MonitoringSettings, so its other
        /// fields keep their values. It then pushes a clone to CameraManager. It dereferences
        /// currentSelectedCameraSettings, so it may only run while isInContextMenu is true.
        /// </summary>
        private static void UpdateContextMenuSelectedCameraSettings(IMonitoringSettings monitoringSettings)
        {
            currentSelectedCameraSettings.MonitoringSettings.MotionTrigger = monitoringSettings.MotionTrigger;
            currentSelectedCameraSettings.MonitoringSettings.IntervalToSuppressMotionDetection = monitoringSettings.IntervalToSuppressMotionDetection;
            currentSelectedCameraSettings.MonitoringSettings.EnableMotionAreaHighlighting = monitoringSettings.EnableMotionAreaHighlighting;
            currentSelectedCameraSettings.MonitoringSettings.EnableCameraBorderHighlighting = monitoringSettings.EnableCameraBorderHighlighting;
            currentSelectedCameraSettings.MonitoringSettings.HighlightPreviewType = monitoringSettings.HighlightPreviewType;
            currentSelectedCameraSettings.MonitoringSettings.MotionHighlightColor = monitoringSettings.MotionHighlightColor;

            CameraManager.GetInstance().UpdateCamera((ICameraSettings)currentSelectedCameraSettings.Clone());
        }

        /// <summary>
        /// The dialog result is returned in every case. Only inside EditCameraSettings with OK are
        /// the recording settings written into the shared settings and pushed; otherwise the caller
        /// acts on the result.
        /// </summary>
        public static DialogResult EditRecordingSettings(IWin32Window parent, ICameraSettings currentSettings, RecordingType recordingType)
        {
            using (var recordingSettingsForm = new RecordingSettingsForm(currentSettings, recordingType))
            {
                var dialogResult = recordingSettingsForm.ShowDialog(parent);

                if (isInContextMenu && dialogResult == DialogResult.OK)
                {
                    currentSelectedCameraSettings.RecordingSettings = recordingSettingsForm.GetRecordingSettings();
                    CameraManager.GetInstance().UpdateCamera((ICameraSettings)currentSelectedCameraSettings.Clone());
                }

                return dialogResult;
            }
        }

        /// <summary>
        /// Displays the Trigger And Actions Form.
        /// </summary>
        /// <param name="parent">The parent window.</param>
        /// <param name="cameraSettings">The camera settings.</param>
        public static void EditPhotoSettings(IWin32Window parent, ICameraSettings cameraSettings)
        {
            using (var triggerSettingsForm = new TriggerAndActionsForm(cameraSettings))
            {
                var dialogResult = triggerSettingsForm.ShowDialog(parent);

                // Outside EditCameraSettings, or on anything but OK, the form's photo settings are
                // discarded here.
                if (!isInContextMenu || dialogResult != DialogResult.OK)
                {
                    return;
                }

                currentSelectedCameraSettings.PhotoSettings = triggerSettingsForm.GetPhotoSettings();

                CameraManager.GetInstance().UpdateCamera((ICameraSettings)currentSelectedCameraSettings.Clone());
            }
        }

        /// <summary>
        /// When no FTP profile exists, the profile manager is opened first. Unless it closes with
        /// OK, false is returned and the upload settings never open. The profile count is not
        /// checked again after the manager closes.
        /// </summary>
        public static bool EditFtpUploadSettings(IWin32Window parent, ICameraSettings cameraSettings)
        {
            if (FtpProfileManager.Instance.FtpUploadProfiles.Any() == false)
            {
                if (ConfirmFtpSetup(parent) == false)
                {
                    return false;
                }
            }

            // Returns true exactly when the upload settings dialog closes with OK; the write-back
            // happens only inside EditCameraSettings.
            using (var form = new FtpUploadSettingsForm(cameraSettings))
            {
                var dialogResult = form.ShowDialog(parent);

                if (isInContextMenu && dialogResult == DialogResult.OK)
                {
                    currentSelectedCameraSettings.FtpUploadSettings = form.GetFtpUploadSettings();

                    CameraManager.GetInstance().UpdateCamera((ICameraSettings)currentSelectedCameraSettings.Clone());
                }

                return dialogResult == DialogResult.OK;
            }
        }

        /// <summary>
        /// Reads form.DialogResult after ShowDialog returns, which is the same value ShowDialog
        /// returned.
        /// </summary>
        public static bool ConfirmFtpSetup(IWin32Window parent)
        {
            using (var form = new ManageFtpUploadProfilesForm())
            {
                form.ShowDialog(parent);

                return form.DialogResult == DialogResult.OK;
            }
        }

        /// <summary>
        /// The chosen profile is not applied here; the caller acts on the returned result.
        /// </summary>
        public static DialogResult EditFtpUploadProfile(IWin32Window parent, IFtpUploadProfile uploadProfile)
        {
            RestoreMainFormIfMinimized();

            using (var form = new ManageFtpUploadProfilesForm(uploadProfile))
            {
                return form.ShowDialog(parent);
            }
        }

        public static bool EditEmailSettings(IWin32Window parent, IEmailSettings emailSettings, MonitoringType monitoringType)
        {
            // The form is built before the main window is restored, and shown afterwards. The same
            // order is used by the audio alarm and launch program editors below.
            using (var form = new EmailSettingsForm(emailSettings, monitoringType))
            {
                RestoreMainFormIfMinimized();

                var dialogResult = form.ShowDialog(parent);

                if (isInContextMenu && dialogResult == DialogResult.OK)
                {
                    currentSelectedCameraSettings.EmailSettings = form.GetEmailSettings();

                    CameraManager.GetInstance().UpdateCamera((ICameraSettings)currentSelectedCameraSettings.Clone());
                }

                return dialogResult == DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns true exactly on OK. Inside EditCameraSettings it also copies the audio alarm
        /// settings into the shared settings and updates the camera.
        /// </summary>
        public static bool EditAudioAlarmSettings(IWin32Window parent, IAudioAlarmSettings audioSettings)
        {
            using (var form = new AudioAlarmSettingsForm(audioSettings))
            {
                RestoreMainFormIfMinimized();

                var dialogResult = form.ShowDialog(parent);

                if (isInContextMenu && dialogResult == DialogResult.OK)
                {
                    currentSelectedCameraSettings.AudioAlarmSettings = form.GetAudioAlarmSettings();

                    CameraManager.GetInstance().UpdateCamera((ICameraSettings)currentSelectedCameraSettings.Clone());
                }

                return dialogResult == DialogResult.OK;
            }
        }

        /// <summary>
        /// Same pattern as the audio alarm editor, applied to the launch program settings.
        /// </summary>
        public static bool EditLaunchProgramSettings(IWin32Window parent, ILaunchProgramSettings launchProgramSettings)
        {
            using (var form = new LaunchProgramSettingsForm(launchProgramSettings))
            {
                RestoreMainFormIfMinimized();

                var dialogResult = form.ShowDialog(parent);

                if (isInContextMenu && dialogResult == DialogResult.OK)
                {
                    currentSelectedCameraSettings.LaunchProgramSettings = form.GetLaunchProgramSettings();

                    CameraManager.GetInstance().UpdateCamera((ICameraSettings)currentSelectedCameraSettings.Clone());
                }

                return dialogResult == DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns the edited settings on OK and null otherwise, so callers treat null as cancel.
        /// Nothing is written back to a camera here. The two label editors below follow the same
        /// rule.
        /// </summary>
        public static IImageLabelSettings EditImageLabelSettings(IWin32Window parent, IImageLabelSettings imageLabelSettings, bool cameraLabel)
        {
            using (var form = new ImageLabelSettingsForm(imageLabelSettings, cameraLabel))
            {
                form.ShowDialog(parent);

                return form.DialogResult == DialogResult.OK ? form.GetImageLabelSettings() : null;
            }
        }

        public static ITextLabelSettings EditTextLabelSettings(IWin32Window parent, ITextLabelSettings textLabelSettings, string displayName)
        {
            using (var form = new TextLabelSettingsForm(textLabelSettings, displayName))
            {
                form.ShowDialog(parent);

                return form.DialogResult == DialogResult.OK ? form.GetTextLabelSettings() : null;
            }
        }

        public static IDateTimeLabelSettings EditDateTimeLabelSettings(IWin32Window parent, IDateTimeLabelSettings dateTimeLabelSettings)
        {
            using (var form = new DateTimeLabelSettingsForm(dateTimeLabelSettings))
            {
                form.ShowDialog(parent);

                return form.DialogResult == DialogResult.OK ? form.GetDateTimeLabelSettings() : null;
            }
        }
        #endregion

        #region Port Methods

        /// <summary>
        /// Gets an available port for camera
        /// </summary>
        /// <param name="port">The preferred port.</param>
        /// <param name="cameraSettings">The settings of the camera that needs the port.</param>
        /// <returns>The port, or -1 if none is available.</returns>
        public static int FindAvailablePort(int port, ICameraSettings cameraSettings)
        {
            // Tries the preferred port first, then scans upward from 1030 while i is below
            // IPEndPoint.MaxPort (65535), so 65535 itself is never tried. A port qualifies when a
            // TCP bind on all IPv4 interfaces succeeds and no other camera broadcasts on it.
            // Example: preferred 8080 is used by camera 2 while camera 1 is edited, so the scan
            // returns 1030 if it is free. The result is -1 when nothing qualifies.
            var ipEndPoint = new IPEndPoint(IPAddress.Any, port);

            // A preferred port outside 0 to 65535 makes the IPEndPoint constructor throw
            // ArgumentOutOfRangeException before any check runs.
            if (IsPortAvailable(ipEndPoint) && !IsPortUsedByOtherCamera(port, cameraSettings))
            {
                return port;
            }

            for (var i = 1030; i < IPEndPoint.MaxPort; i++)
            {
                ipEndPoint = new IPEndPoint(IPAddress.Any, i);

                if (IsPortAvailable(ipEndPoint) && !IsPortUsedByOtherCamera(i, cameraSettings))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns ipAddress unchanged when it exactly matches one of the machine's local address
        /// strings; otherwise, including null, it returns the first local address. First() throws
        /// InvalidOperationException when no local address is reported.
        /// </summary>
        public static string GetLocalIpAddressOrDefault(string ipAddress)
        {
            var networkUtilities = new NetworkUtilities();
            var allLocalIPAddresses = networkUtilities.GetAllLocalIPAddresses().ToList();

            if (!allLocalIPAddresses.Contains(ipAddress))
            {
                return allLocalIPAddresses.First();
            }

            return ipAddress;
        }

        /// <summary>
        /// Availability is tested only by binding an IPv4 TCP socket and closing it again; any
        /// SocketException counts as unavailable. The port is not held, so it can be taken by the
        /// time the caller uses it.
        /// </summary>
        private static bool IsPortAvailable(EndPoint ipEndPoint)
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                socket.Bind(ipEndPoint);

                socket.Close();

                return true;
            }
            catch (SocketException)
            {
                socket.Close();
                return false;
            }
        }

        /// <summary>
        /// The camera whose id equals cameraSettings.Id is skipped, so a camera keeping its own
        /// current port does not count as a clash with itself.
        /// </summary>
        private static bool IsPortUsedByOtherCamera(int port, ICameraSettings cameraSettings)
        {
            return CameraManager.Cameras
                .Any(camera => camera.Settings.BroadcastingSettings.Port == port
                    && !(cameraSettings.Id == camera.Settings.Id));
        }

        #endregion

        #region Dialog Methods

        /// <summary>
        /// Runs only on OK, in this order: close any application-settings notification, reload
        /// settings into the main form, then call Authenticate_Click on it.
        /// </summary>
        internal static void ShowApplicationSettings(IWin32Window parent, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tabToSelect,
            string folderPathToValidate = null, bool isToValidatePage = false)
        {
            using (var form = new ApplicationSettingsForm(tabToSelect, folderPathToValidate, isToValidatePage))
            {
                if (form.ShowDialog(parent) == DialogResult.OK)
                {
                    CloseNotificationWindow(NotificationWindowType.ApplicationSettingsForm);
                    MainForm.RefreshSettings();
                    MainForm.Authenticate_Click();
                }
            }
        }

        /// <summary>
        /// The already-open check runs first, on the calling thread. When called off the UI thread,
        /// the method re-posts itself with BeginInvoke and returns at once; the posted call repeats
        /// the check before restoring the main window and showing the settings.
        /// </summary>
        internal static void ShowApplicationSettingsTab(SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tabToSelect, string folderPathToValidate, bool isToValidatePage)
        {
            if (IsApplicationSettingsFormOpen())
            {
                return;
            }

            if (MainForm.InvokeRequired)
            {
                MainForm.BeginInvoke(new MethodInvoker(delegate
                {
                    ShowApplicationSettingsTab(tabToSelect, folderPathToValidate, isToValidatePage);
                }));

                return;
            }

            RestoreMainFormIfMinimized();

            ShowApplicationSettings(MainForm, tabToSelect, folderPathToValidate, isToValidatePage);
        }

        /// <summary>
        /// Same single-instance check as IsAddEditCameraFormOpen, applied to the application
        /// settings form.
        /// </summary>
        private static bool IsApplicationSettingsFormOpen()
        {
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(formToCheck => formToCheck is ApplicationSettingsForm))
            {
                form.BringToFront();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when no Media Analyzer window currently exists.
        /// </summary>
        public static MediaAnalyzerWpf.MediaAnalyzerWindow GetMediaAnalyzerWindow()
        {
            return mediaAnalyzerWindow;
        }

        private static void SetMediaAnalyzerWindow(MediaAnalyzerWpf.MediaAnalyzerWindow value)
        {
            mediaAnalyzerWindow = value;
        }

        public static int GetDefaultEventLogHeight()
        {
            return defaultEventLogHeight;
        }

        public static void SetDefaultEventLogHeight(int value)
        {
            defaultEventLogHeight = value;
        }

        public static int GetMainAreaHeight()
        {
            return mainAreaHeight;
        }

        public static void SetMainAreaHeight(int value)
        {
            mainAreaHeight = value;
        }

        /// <summary>
        /// Only stores and returns the flag; nothing in this class reads it to block dialogs.
        /// </summary>
        public static bool GetIsModalDialogShown()
        {
            return isModalDialogShown;
        }

        public static void SetIsModalDialogShown(bool value)
        {
            isModalDialogShown = value;
        }

        public static void ShowMyComputerIpAddress(IWin32Window parent)
        {
            var networkUtilities = new NetworkUtilities();

            var ipAddress = networkUtilities.GetFirstOrDefaultIPAddress();

            if (!string.IsNullOrEmpty(ipAddress) && string.CompareOrdinal(ipAddress, IPAddress.Loopback.ToString()) != 0)
            {
                using (var form = new ViewMyComputerIPForm(ipAddress))
                {
                    form.ShowDialog(parent);
                }
            }
            else
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    MessageBox.Show(parent, Strings.FormManager_ViewMyComputerIPForm_IP_Not_Configured_Message,
                        Strings.FormManager_ViewMyComputerIPForm_Configure_IP_Address_Caption, MessageBoxButtons.OK,
                        MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    return;
                }

                MessageBox.Show(parent, Strings.FormManager_ViewMyComputerIPForm_NetworkNotAvailable_Message,
                    Strings.FormManager_ViewMyComputerIPForm_Network_Not_Available_Caption, MessageBoxButtons.OK,
                    MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// The returned value comes from the form's IsSendEmail, not from its dialog result.
        /// </summary>
        public static bool ConfirmHiddenMode(IWin32Window parent)
        {
            using (var messageBox = new SendEmailForm())
            {
                messageBox.ShowDialog(parent);

                return messageBox.IsSendEmail();
            }
        }

        /// <summary>
        /// The caller's reference is replaced only on OK; on cancel it keeps the object it passed
        /// in.
        /// </summary>
        public static void EditProxySettings(IWin32Window parent, ref ProxySettings proxySettings)
        {
            using (var form = new ProxySetupForm(proxySettings))
            {
                if (form.ShowDialog(parent) == DialogResult.OK)
                {
                    proxySettings = form.GetProxySettings();
                }
            }
        }

        public static void ShowInfoDialog(IWin32Window parent)
        {
            using (var form = new InfoForm())
            {
                form.ShowDialog(parent);
            }
        }

        public static void ShowSupportDialog(IWin32Window parent)
        {
            using (var form = new SupportForm())
            {
                form.ShowDialog(parent);
            }
        }

        /// <summary>
        /// -1 means no camera is selected, so no dialog opens.
        /// </summary>
        public static void ShowCameraDetailsDialog(IWin32Window parent, int selectedCameraId)
        {
            if (selectedCameraId == -1)
            {
                return;
            }

            using (var form = new CameraDetailsForm(selectedCameraId))
            {
                form.ShowDialog(parent);
            }
        }

        public static void ShowAboutBox(IWin32Window parent)
        {
            using (var form = new AboutBoxForm())
            {
                form.ShowDialog(parent);
            }
        }

        /// <summary>
        /// The move and delete handlers are attached before the dialog is shown and detached after
        /// it closes, so upload-queue fixes happen only while this form is open. The four
        /// media-file dialog methods below follow the same pattern.
        /// </summary>
        public static void ShowMediaFileMetadataDialog(IWin32Window parent, IMetadataStore<MediaFile> db)
        {
            using (var form = new MediaFileMetadataForm(db))
            {
                form.AddMediaFileMovedHandler(OnMediaFileMoved);
                form.AddMediaFilesDeletedHandler(OnMediaFilesDeleted);

                form.ShowDialog(parent);

                // detach the events
                form.RemoveMediaFileMovedHandler(OnMediaFileMoved);
                form.RemoveMediaFilesDeletedHandler(OnMediaFilesDeleted);
            }
        }

        /// <summary>
        /// Three outcomes: an existing window is restored and activated through its dispatcher; a
        /// thread still alive without a window (starting up or shutting down) means the call
        /// returns; otherwise a new thread is started. The thread is STA, which WPF windows
        /// require, and background, so it does not keep the process alive on exit.
        /// </summary>
        public static void OpenMediaAnalyzer(int selectedCameraId = -1)
        {
            if (GetMediaAnalyzerWindow() != null)
            {
                ActivateMediaAnalyzerWindow();
                return;
            }

            if (IsMediaAnalyzerThreadRunning())
            {
                return;
            }

            mediaAnalyzerThread = new Thread(() =>
            {
                try
                {
                    // Only the four exception types in the filter are handled here; exceptions of
                    // any other type are not caught on this thread.
                    RunMediaAnalyzer(selectedCameraId);
                }
                catch (Exception e) when (e is TypeLoadException || e is MissingMemberException || e is InvalidOperationException || e is NotImplementedException)
                {
                    // Where WPF is missing (Mono) the window cannot open: the user is told so.
                    SetMediaAnalyzerWindow(null);
                    // The message is posted to the UI thread because this runs on the analyzer
                    // thread. When MainForm is null, nothing is shown.
                    MainForm?.BeginInvoke(new MethodInvoker(() => ShowMainFormMessage("The Media Analyzer cannot open on this system: " + e.Message, "Media Analyzer", MessageBoxIcon.Error)));
                }
            });
            mediaAnalyzerThread.SetApartmentState(ApartmentState.STA);
            mediaAnalyzerThread.Name = "Media Analyzer";
            mediaAnalyzerThread.IsBackground = true;
            mediaAnalyzerThread.Start();
        }

        /// <summary>
        /// A thread that has finished counts as not running, so the next OpenMediaAnalyzer call
        /// starts a fresh one.
        /// </summary>
        private static bool IsMediaAnalyzerThreadRunning()
        {
            return mediaAnalyzerThread != null && mediaAnalyzerThread.IsAlive;
        }

        /// <summary>
        /// The window belongs to the analyzer thread, so the restore is posted to that window's
        /// Dispatcher; touching it directly from another thread would throw
        /// InvalidOperationException.
        /// </summary>
        private static void ActivateMediaAnalyzerWindow()
        {
            GetMediaAnalyzerWindow().Dispatcher.BeginInvoke(new Action(RestoreMediaAnalyzerWindow));
        }

        /// <summary>
        /// Runs on the analyzer thread through the dispatcher. It un-minimizes only a minimized
        /// window and leaves a maximized one as it is.
        /// </summary>
        private static void RestoreMediaAnalyzerWindow()
        {
            if (GetMediaAnalyzerWindow().WindowState == System.Windows.WindowState.Minimized)
            {
                GetMediaAnalyzerWindow().WindowState = System.Windows.WindowState.Normal;
            }

            GetMediaAnalyzerWindow().Activate();
        }

        /// <summary>
        /// Creates the window on the current thread so this thread owns it, and applies the
        /// remembered geometry. Maximized wins; without a stored position the window is centered;
        /// otherwise the stored top and left are used. ShowDialog blocks this thread until the
        /// window closes, and then the geometry is saved.
        /// </summary>
        private static void RunMediaAnalyzer(int selectedCameraId = -1)
        {
            SetMediaAnalyzerWindow(new MediaAnalyzerWpf.MediaAnalyzerWindow(CameraManager.Cameras, Settings.DBPersisters.ApplicationDatabaseManager.GetDMLManager(),
                selectedCameraId, SettingsProvider.GetInstance().GetSettings().MediaAnalyzerSettings));

            GetMediaAnalyzerWindow().Width = mediaAnalyzerWindowSize.Width;
            GetMediaAnalyzerWindow().Height = mediaAnalyzerWindowSize.Height;

            // On first use the window gets the default 1040 by 680 size and, with no stored
            // position, opens centered on the screen.
            if (mediaAnalyzerWindowState == System.Windows.WindowState.Maximized)
            {
                GetMediaAnalyzerWindow().WindowState = System.Windows.WindowState.Maximized;
            }
            else if (!mediaAnalyzerWindowTop.HasValue || !mediaAnalyzerWindowLeft.HasValue)
            {
                GetMediaAnalyzerWindow().WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else
            {
                GetMediaAnalyzerWindow().Top = mediaAnalyzerWindowTop.Value;
                GetMediaAnalyzerWindow().Left = mediaAnalyzerWindowLeft.Value;
            }

            GetMediaAnalyzerWindow().ShowDialog();

            // When closed maximized, only the state is stored, and the previous position and size
            // remain for later use. Example: closed normal at left 100, top 50, so it reopens at
            // that spot with the same RenderSize.
            if (GetMediaAnalyzerWindow().WindowState == System.Windows.WindowState.Maximized)
            {
                mediaAnalyzerWindowState = System.Windows.WindowState.Maximized;
            }
            else
            {
                mediaAnalyzerWindowState = System.Windows.WindowState.Normal;
                mediaAnalyzerWindowTop = GetMediaAnalyzerWindow().Top;
                mediaAnalyzerWindowLeft = GetMediaAnalyzerWindow().Left;
                mediaAnalyzerWindowSize = GetMediaAnalyzerWindow().RenderSize;
            }

            // Cleared after closing, so the next OpenMediaAnalyzer builds a new window instead of
            // activating this one.
            SetMediaAnalyzerWindow(null);
        }

        /// <summary>
        /// Opens the metadata browser on the main form's store with MainForm as owner. The three
        /// variants below differ only in the owner and store they use.
        /// </summary>
        public static void ShowMediaFilesDialog(string fileName)
        {
            RestoreMainFormIfMinimized();

            using (var form = new MediaFileMetadataForm(MainForm.GetMetadataStore(), fileName))
            {
                form.AddMediaFileMovedHandler(OnMediaFileMoved);
                form.AddMediaFilesDeletedHandler(OnMediaFilesDeleted);

                form.ShowDialog(MainForm);

                // detach the events
                form.RemoveMediaFileMovedHandler(OnMediaFileMoved);
                form.RemoveMediaFilesDeletedHandler(OnMediaFilesDeleted);
            }
        }

        public static void ShowMediaFilesDialogForOwner(string fileName, IWin32Window owner)
        {
            RestoreMainFormIfMinimized();

            using (var form = new MediaFileMetadataForm(MainForm.GetMetadataStore(), fileName))
            {
                form.AddMediaFileMovedHandler(OnMediaFileMoved);
                form.AddMediaFilesDeletedHandler(OnMediaFilesDeleted);

                form.ShowDialog(owner);

                // detach the events
                form.RemoveMediaFileMovedHandler(OnMediaFileMoved);
                form.RemoveMediaFilesDeletedHandler(OnMediaFilesDeleted);
            }
        }

        public static void ShowMediaFilesDialogWithStore(string fileName, IMetadataStore<MediaFile> db)
        {
            RestoreMainFormIfMinimized();

            using (var form = new MediaFileMetadataForm(db, fileName))
            {
                form.AddMediaFileMovedHandler(OnMediaFileMoved);
                form.AddMediaFilesDeletedHandler(OnMediaFilesDeleted);

                form.ShowDialog(MainForm);

                // detach the events
                form.RemoveMediaFileMovedHandler(OnMediaFileMoved);
                form.RemoveMediaFilesDeletedHandler(OnMediaFilesDeleted);
            }
        }

        public static void ShowMediaFilesDialogForOwnerWithStore(string fileName, IWin32Window owner, IMetadataStore<MediaFile> db)
        {
            RestoreMainFormIfMinimized();

            using (var form = new MediaFileMetadataForm(db, fileName))
            {
                form.AddMediaFileMovedHandler(OnMediaFileMoved);
                form.AddMediaFilesDeletedHandler(OnMediaFilesDeleted);

                form.ShowDialog(owner);

                // detach the events
                form.RemoveMediaFileMovedHandler(OnMediaFileMoved);
                form.RemoveMediaFilesDeletedHandler(OnMediaFilesDeleted);
            }
        }

        /// <summary>
        /// Returns a minimized main window to whatever state GetNormalWindowState reports; any
        /// other state is left unchanged.
        /// </summary>
        public static void RestoreMainFormIfMinimized()
        {
            if (MainForm.WindowState == FormWindowState.Minimized)
            {
                MainForm.WindowState = MainForm.GetNormalWindowState();
            }
        }

        public static void ShowTextDialog(IWin32Window owner, string text)
        {
            using (var form = new TextViewerForm(text))
            {
                form.ShowDialog(owner);
            }
        }

        public static void ShowLicenseInfoDialog(IWin32Window owner)
        {
            using (var form = new SubscriptionServiceExpiredForm())
            {
                form.ShowDialog(owner);
            }
        }

        public static void ShowSubscriptionWillExpireDialog(IWin32Window owner)
        {
            using (var form = new SubscriptionServiceWillExpireForm())
            {
                form.ShowDialog(owner);
            }
        }

        /// <summary>
        /// The main window is restored even when the guard then returns because a dialog is already
        /// open. The field holds the dialog while it shows, is disposed by the using block, and is
        /// cleared afterwards.
        /// </summary>
        public static void ShowConnectionCheckDialog(string folderPath, string message, string title, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tabToSelect)
        {
            RestoreMainFormIfMinimized();

            if (connectionCheckDialog != null)
            {
                return;
            }

            using (connectionCheckDialog = new ConnectionCheckDialog(message, title, folderPath, tabToSelect, MessageBoxIcon.Hand))
            {
                connectionCheckDialog.ShowDialog(MainForm);
            }

            connectionCheckDialog = null;
        }

        /// <summary>
        /// The network and IP check result is computed once, before the dialog opens, and passed to
        /// it; the dialog is guarded the same way as the connection check.
        /// </summary>
        public static void ShowFolderCheckDialog(SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tabToSelect, string folderPath)
        {
            RestoreMainFormIfMinimized();

            if (folderCheckDialog != null)
            {
                return;
            }

            using (folderCheckDialog = new FolderCheckDialog(tabToSelect, folderPath, NativeMethods.CheckIfNetworkAndIPAddressExist(folderPath)))
            {
                folderCheckDialog.ShowDialog(MainForm);
            }

            folderCheckDialog = null;
        }

        /// <summary>
        /// Shown without an owner window, so it is not parented to any form.
        /// </summary>
        public static void ShowBroadcastStartFailure()
        {
            MessageBox.Show(string.Format(CultureInfo.InvariantCulture,
                Strings.CameraManager_UnableToStartBroadcasting,
                Environment.NewLine), Strings.CameraManager_UnableToStartBroadcastingTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// A box centered on a minimized main window would be placed relative to a window that is
        /// not on screen, so in that case it is centered on the screen; other owners get
        /// CenterParent.
        /// </summary>
        public static DialogResult ShowMessageDialog(IWin32Window owner, string message, string title, MessageBoxIcon type)
        {
            using (var messageBox = new ConfirmationMessageBox(message, title, type, false))
            {
                messageBox.StartPosition = owner is CameraMonitor.MainForm && MainForm.WindowState == FormWindowState.Minimized
                    ? FormStartPosition.CenterScreen
                    : FormStartPosition.CenterParent;

                return messageBox.ShowDialog(owner);
            }
        }

        public static DialogResult ShowMainFormMessage(string message, string title, MessageBoxIcon type)
        {
            return ShowMessageDialog(MainForm, message, title, type);
        }

        /// <summary>
        /// Uses MainForm as owner and no alternate confirmation type.
        /// </summary>
        public static ConfirmationResult ShowConfirmationDialog(string message, string title, MessageBoxIcon type, ApplicationSettings.ConfirmationDialogType confirmationDialogType)
        {
            return ShowConfirmationDialogForOwner(MainForm, message, title, type, confirmationDialogType);
        }

        /// <summary>
        /// The box is stored in the shared field so CancelConfirmationDialog can close it. Its
        /// fourth argument is true whenever a confirmation type is given. On any result except
        /// Cancel the preference is saved, and No switches the saved type to the alternate one.
        /// Example: type U, alternate S, No with the checkbox ticked disables S.
        /// </summary>
        public static ConfirmationResult ShowConfirmationDialogForOwner(IWin32Window owner, string message, string title, MessageBoxIcon type, ApplicationSettings.ConfirmationDialogType confirmationDialogType, ApplicationSettings.ConfirmationDialogType applyingConfirmationDialogType = ApplicationSettings.ConfirmationDialogType.None)
        {
            confirmationDialog = new ConfirmationMessageBox(message, title, type, confirmationDialogType != ApplicationSettings.ConfirmationDialogType.None);

            DialogResult res = confirmationDialog.ShowDialog(owner);

            if (res != DialogResult.Cancel)
            {
                if (ShouldApplyAlternateConfirmationType(applyingConfirmationDialogType, res))
                {
                    confirmationDialogType = applyingConfirmationDialogType;
                }

                SaveConfirmationDialogPreference(confirmationDialogType, confirmationDialog.IsDontShowAgainChecked());
            }

            // The result is built before disposal because CreateConfirmationResult reads the
            // checkbox through the shared field, which is cleared next.
            var result = CreateConfirmationResult(res);

            confirmationDialog.Dispose();
            confirmationDialog = null;

            return result;
        }

        /// <summary>
        /// Reads the shared confirmationDialog, so it may run only while
        /// ShowConfirmationDialogForOwner still holds it.
        /// </summary>
        private static ConfirmationResult CreateConfirmationResult(DialogResult dialogResult)
        {
            ConfirmationResult result = new ConfirmationResult();
            result.SetDialogResult(dialogResult);
            result.SetDontShowAgain(confirmationDialog.IsDontShowAgainChecked());
            return result;
        }

        /// <summary>
        /// True only when the user answered No and an alternate type other than None was supplied.
        /// </summary>
        private static bool ShouldApplyAlternateConfirmationType(ApplicationSettings.ConfirmationDialogType applyingConfirmationDialogType, DialogResult res)
        {
            return res == DialogResult.No && applyingConfirmationDialogType != ApplicationSettings.ConfirmationDialogType.None;
        }

        /// <summary>
        /// The constructor that takes a section title is used only when one is given. This box is
        /// never stored in the shared field, so CancelConfirmationDialog cannot close it.
        /// </summary>
        public static DialogResult ShowConfirmationDialogWithDetails(string message, string title, MessageBoxIcon type, ApplicationSettings.ConfirmationDialogType confirmationDialogType, string sectionTitle)
        {
            using (ConfirmationMessageBox messageBox = string.IsNullOrEmpty(sectionTitle) ? new ConfirmationMessageBox(message, title, type, confirmationDialogType != ApplicationSettings.ConfirmationDialogType.None)
                : new ConfirmationMessageBox(message, title, type, confirmationDialogType != ApplicationSettings.ConfirmationDialogType.None, sectionTitle))
            {
                var dialogResult = messageBox.ShowDialog(MainForm);

                if (dialogResult != DialogResult.Cancel)
                {
                    SaveConfirmationDialogPreference(confirmationDialogType, messageBox.IsDontShowAgainChecked());
                }

                return dialogResult;
            }
        }

        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog closes it, so the pending
        /// ShowConfirmationDialogForOwner returns No, which may apply its alternate type and save
        /// the preference. It does nothing when no box is open.
        /// </summary>
        public static void CancelConfirmationDialog()
        {
            if (confirmationDialog != null)
            {
                confirmationDialog.DialogResult = DialogResult.No;
            }
        }

        public static void ShowBrowserErrorMessage(IWin32Window parent)
        {
            MessageBox.Show(parent, string.Format(Strings.UnableToOpenBrowserMsg, Environment.NewLine),
                Strings.UnableToOpenBrowserMsgTitle, MessageBoxButtons.OK, MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Uses MainForm as owner; see ShowPurchaseReminderDialog for the meaning of the returned
        /// value.
        /// </summary>
        public static bool ShowPurchaseReminder(PurchaseReminderType type)
        {
            return ShowPurchaseReminderDialog(type, MainForm);
        }

        public static void ShowPurchaseNowDialog(Control owner)
        {
            ProductServices.Instance.ShowPurchaseNowDialog(owner);
        }

        private static bool ActivateLicenseForMainForm()
        {
            return TryActivateLicense(MainForm);
        }

        public static void ActivateLicense(IWin32Window owner)
        {
            TryActivateLicense(owner);
        }

        public static void ShowLicenseEntryDialog(IWin32Window owner)
        {
            OpenLicenseEntry(owner);
        }

        /// <summary>
        /// Counts the folder as valid for any validation result except PathIsEmpty, so only an
        /// empty path gives false. IsTemporaryFolderValid below applies the same rule to the
        /// temporary working folder.
        /// </summary>
        public static bool IsRecordingFolderValid()
        {
            return IOFactory.Instance.CreateDirectoryValidator().Validate(
                SettingsProvider.GetInstance().GetSettings().GeneralSettings.MediaFileSettings.RecordingFolderPath,
                true, true).DirectoryValidationResultType != DirectoryValidationResultType.PathIsEmpty;
        }

        public static bool IsTemporaryFolderValid()
        {
            return IOFactory.Instance.CreateDirectoryValidator().Validate(
                SettingsProvider.GetInstance().GetSettings().GeneralSettings.TemporaryWorkingFolder,
                true, true).DirectoryValidationResultType != DirectoryValidationResultType.PathIsEmpty;
        }

        /// <summary>
        /// Closes the first open notification form whose window type contains the given flag and
        /// stops there; the break also ends the loop over OpenForms once a form is closed. Passing
        /// None matches the first notification form, because HasFlag of zero is always true.
        /// </summary>
        public static void CloseNotificationWindow(NotificationWindowType type)
        {
            foreach (var form in System.Windows.Forms.Application.OpenForms.OfType<NotificationForm>())
            {
                if (form.GetWindowType().HasFlag(type))
                {
                    form.CloseNotification();
                    break;
                }
            }
        }

        /// <summary>
        /// Maps a command to the notification kind it relates to; unknown commands map to None.
        /// </summary>
        public static NotificationWindowType GetNotificationWindowType(ICommand command)
        {
            if (command is OpenCameraSettingsAction || command is SettingsLinkTarget)
            {
                return NotificationWindowType.AddEditCameraForm;
            }

            if (command is FolderOpenAction)
            {
                return NotificationWindowType.ApplicationSettingsForm;
            }

            return NotificationWindowType.None;
        }

        public static void ActivateMainForm()
        {
            MainForm.Activate();
        }

        /// <summary>
        /// Matches the exact runtime type, so subclasses are not found. Returns the first match in
        /// OpenForms, or null.
        /// </summary>
        public static Form FindOpenFormOfType(Type formType)
        {
            return System.Windows.Forms.Application.OpenForms.Cast<Form>()
                .FirstOrDefault(form => form.GetType() == formType);
        }

        /// <summary>
        /// When parentWindow is on another thread, the call is re-posted through MainForm's
        /// BeginInvoke rather than the parent's, and the caller returns without waiting for the
        /// box.
        /// </summary>
        public static void ShowMessageBoxWithOk(Form parentWindow, string caption, string message, MessageBoxIcon messageBoxIcon)
        {
            if (parentWindow.InvokeRequired)
            {
                MainForm.BeginInvoke(new MethodInvoker(delegate
                {
                    ShowMessageBoxWithOk(parentWindow, caption, message, messageBoxIcon);
                }));

                return;
            }

            using (var messageBox = new MessageBoxWithOkButton(caption, message, messageBoxIcon))
            {
                messageBox.ShowDialog(parentWindow);
            }
        }

        /// <summary>
        /// Returns the last modal form in OpenForms order, or null when none is modal.
        /// </summary>
        public static Form FindLastModalForm()
        {
            return System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal);
        }

        public static void ShowNetworkNotAvailableDialog(IWin32Window owner)
        {
            using (NetworkNotAvailableForm form = new NetworkNotAvailableForm())
            {
                form.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Shown without an owner; the button pressed is handed to HandleNetworkFolderErrorResult.
        /// </summary>
        public static void ShowNetworkFolderError(string message, string checkFolderPath, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tabToSelect)
        {
            using (var messageBox = new CheckConnectionChangeFolderCancelMsgBox(message, Strings.NetworkFolderNotAccessible, MessageBoxIcon.Hand))
            {
                HandleNetworkFolderErrorResult(messageBox.ShowDialog(), checkFolderPath, tabToSelect);
            }
        }

        /// <summary>
        /// Handles the three known buttons; any other value throws ArgumentOutOfRangeException.
        /// "Change folder" opens the settings tab with the path to check and true as the second
        /// argument.
        /// </summary>
        private static void HandleNetworkFolderErrorResult(CustomDialogResult customDialogResult, string checkFolderPath, SecurityMonitorPro.SettingsForm.ApplicationSettingsTab tabToSelect)
        {
            switch (customDialogResult)
            {
                case CustomDialogResult.CheckConnection:
                    new CheckConnectionCommand().Execute(null);
                    break;
                case CustomDialogResult.ChangeFolder:
                    new FolderOpenAction().Execute(new SettingsTabCommandArgs(tabToSelect, true, checkFolderPath));
                    break;
                case CustomDialogResult.Cancel:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("customDialogResult", customDialogResult, null);
            }
        }

        /// <summary>
        /// DisabledConfirmationDialogs is a flag set, and a ticked checkbox ORs the type into it.
        /// Only UpdatingFolderPathOnLostFocus is ever cleared again, and the other types stay
        /// disabled once set. Settings are saved on every call, including for None. An unknown or
        /// combined value throws before saving.
        /// </summary>
        private static void SaveConfirmationDialogPreference(ApplicationSettings.ConfirmationDialogType confirmationDialogType, bool dontShowAgainIsChecked)
        {
            ApplicationSettings.IApplicationSettings applicationSettings = SettingsProvider.GetInstance().GetSettings();

            switch (confirmationDialogType)
            {
                case ApplicationSettings.ConfirmationDialogType.EnteringEmptyValueForApiUrlFieldForCustomApiUrlOption:
                    if (dontShowAgainIsChecked)
                    {
                        applicationSettings.GeneralSettings.DisabledConfirmationDialogs |= ApplicationSettings.ConfirmationDialogType.EnteringEmptyValueForApiUrlFieldForCustomApiUrlOption;
                    }

                    break;
                case ApplicationSettings.ConfirmationDialogType.UpdatingFolderPathOnLostFocus:
                    if (dontShowAgainIsChecked)
                    {
                        applicationSettings.GeneralSettings.DisabledConfirmationDialogs |= ApplicationSettings.ConfirmationDialogType.UpdatingFolderPathOnLostFocus;
                    }
                    else if (applicationSettings.GeneralSettings.DisabledConfirmationDialogs.HasFlag(ApplicationSettings.ConfirmationDialogType.UpdatingFolderPathOnLostFocus))
                    {
                        applicationSettings.GeneralSettings.DisabledConfirmationDialogs ^= ApplicationSettings.ConfirmationDialogType.UpdatingFolderPathOnLostFocus;
                    }

                    break;
                case ApplicationSettings.ConfirmationDialogType.SwitchToDifferentWorkingFolder:
                    if (dontShowAgainIsChecked)
                    {
                        applicationSettings.GeneralSettings.DisabledConfirmationDialogs |= ApplicationSettings.ConfirmationDialogType.SwitchToDifferentWorkingFolder;
                    }

                    break;
                case ApplicationSettings.ConfirmationDialogType.ExportingAttributesFromMediaAnalyzerDataGrid:
                    if (dontShowAgainIsChecked)
                    {
                        applicationSettings.GeneralSettings.DisabledConfirmationDialogs |= ApplicationSettings.ConfirmationDialogType.ExportingAttributesFromMediaAnalyzerDataGrid;
                    }

                    break;
                case ApplicationSettings.ConfirmationDialogType.Cancel:
                    if (dontShowAgainIsChecked)
                    {
                        applicationSettings.GeneralSettings.DisabledConfirmationDialogs |= ApplicationSettings.ConfirmationDialogType.Cancel;
                    }

                    break;
                case ApplicationSettings.ConfirmationDialogType.None:
                    break;

                default:
                    throw new ArgumentOutOfRangeException("confirmationDialogType");
            }

            SettingsProvider.GetInstance().SaveSettings(applicationSettings);
        }

        /// <summary>
        /// The guard makes a nested request return true without showing anything. The strings are
        /// chosen per reminder type, and any other type throws after the guard is set. The owner is
        /// cast to Control, so an owner that is not a Control throws InvalidCastException.
        /// </summary>
        private static bool ShowPurchaseReminderDialog(PurchaseReminderType type, IWin32Window owner)
        {
            if (isPurchaseReminderShown)
            {
                return true;
            }

            isPurchaseReminderShown = true;
            PurchaseReminderStrings strings = new PurchaseReminderStrings();
            strings.DialogTitle = Strings.PurchaseReminderDialogTitle;

            switch (type)
            {
                // Cases belong to unregistered version
                case PurchaseReminderType.ShownOnApplicationLaunch:

                    // Set the dialog items
                    strings.LimitationString = string.Format(CultureInfo.CurrentUICulture, StringLookup.GetString(52202),
                        Strings.IfYouLikeTrialVersion, StringLookup.GetString(52222));
                    strings.BuyNowLinkText = Strings.UnregisteredVersionBuyNowLink;
                    strings.BuyNowDescription = Strings.UnregisterdVersionBuyNowDescription;
                    strings.EnterSerialNumberLinkText = Strings.UnregisterdVersionEnterSerialNumberLinkText;
                    strings.EnterSerialNumberDescription = Strings.UnregisteredVersionEnterSerialNumberDescription;

                    break;

                case PurchaseReminderType.StartingActionsLimitedInTrialVersion:
                    // Set the dialog items
                    strings.LimitationString = string.Format(CultureInfo.CurrentUICulture, StringLookup.GetString(52266),
                        Strings.UnRegisteredVersionLimitActions, Environment.NewLine, Environment.NewLine,
                        Strings.UnregisteredVersionLimitActionsNoteString);
                    strings.BuyNowLinkText = Strings.UnregisteredVersionBuyNowLink;
                    strings.BuyNowDescription = Strings.UnregisterdVersionBuyNowDescription;
                    strings.EnterSerialNumberLinkText = Strings.UnregisterdVersionEnterSerialNumberLinkText;
                    strings.EnterSerialNumberDescription = Strings.UnregisteredVersionEnterSerialNumberDescription;

                    break;

                case PurchaseReminderType.ExceedingMaxNumberOfCamerasInTrialVersion:
                    // Set the dialog items
                    strings.LimitationString = string.Format(CultureInfo.CurrentUICulture, StringLookup.GetString(52294),
                        string.Format(Strings.TrialVersionCameraCount, MaximumNumberOfTrialCameras), Environment.NewLine, Environment.NewLine,
                        Strings.ToAddMoreCameras, StringLookup.GetString(52222));
                    strings.BuyNowLinkText = Strings.UnregisteredVersionBuyNowLink;
                    strings.BuyNowDescription = Strings.UnregisterdVersionBuyNowDescription;
                    strings.EnterSerialNumberLinkText = Strings.UnregisterdVersionEnterSerialNumberLinkText;
                    strings.EnterSerialNumberDescription = Strings.UnregisteredVersionEnterSerialNumberDescription;

                    break;

                // Cases belong to registered version
                case PurchaseReminderType.ExceedingMaxNumberOfRegisteredCameras:
                    // Set the dialog items and labels
                    strings.DialogTitle = Strings.PurchaseAdditionalCameraLicense;
                    strings.DialogHeader = string.Format(CultureInfo.CurrentUICulture, Strings.YouHave, LicenseService.Instance2().GetLicenseInformation().NumberOfActivatedCameras);
                    strings.LimitationString = Strings.ToAddCamerasPurchaseLicense;
                    strings.BuyNowLinkText = Strings.RegisteredVersionBuyNowLinkText;
                    strings.BuyNowDescription = Strings.PurchaseAdditionalCameraLicenseToAddMoreCameras;
                    strings.EnterSerialNumberLinkText = Strings.EnterSerialNumberAndActivateAdditionalCamera;
                    strings.EnterSerialNumberDescription = Strings.EnterSerialKeyIfLicenseIsAvailable;
                    strings.ButtonContinueFreeTrial = Strings.ContinueWithMnemonic;
                    break;

                case PurchaseReminderType.StartingActionsOnCameraDisabledDueToLicenseLimit:
                    strings.DialogTitle = Strings.PurchaseAdditionalCameraLicense;
                    strings.DialogHeader = string.Format(CultureInfo.CurrentUICulture, Strings.YouHave, LicenseService.Instance2().GetLicenseInformation().NumberOfActivatedCameras);
                    strings.LimitationString = Strings.PurchaseAdditionalCameraLicenseToUseNewCamera;
                    strings.BuyNowLinkText = Strings.RegisteredVersionBuyNowLinkText;
                    strings.BuyNowDescription = Strings.PurchaseAdditionalCameraLicenseToAddMoreCameras;
                    strings.EnterSerialNumberLinkText = Strings.EnterSerialNumberAndActivateAdditionalCamera;
                    strings.EnterSerialNumberDescription = Strings.EnterSerialKeyIfLicenseIsAvailable;
                    strings.ButtonContinueFreeTrial = Strings.Close;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type");
            }

            var result = ProductServices.Instance.ShowPurchaseReminderDialog(strings, (Control)owner);

            // Cleared before a license activation can start, so the activation path is not blocked
            // by the guard.
            isPurchaseReminderShown = false;

            // Choosing purchase returns the outcome of license activation on MainForm. Every other
            // result except Cancel returns true.
            if (result == PurchaseReminderDialogResult.PurchaseChosen)
            {
                return ActivateLicenseForMainForm();
            }

            return result != PurchaseReminderDialogResult.Cancel;
        }

        /// <summary>
        /// Returns whatever LicenseService reports for the activation attempt.
        /// </summary>
        private static bool TryActivateLicense(IWin32Window parent)
        {
            return LicenseService.Instance2().ActivateLicense(parent);
        }

        private static void OpenLicenseEntry(IWin32Window parent)
        {
            LicenseService.Instance2().ShowLicenseEntryDialog(parent);
        }

        /// <summary>
        /// For every FTP profile, gathers the queued and failed files into one list, so removals do
        /// not change the sequence being enumerated. It then removes each file whose source path is
        /// in the deleted set, using that collection's Contains rather than a case-insensitive
        /// match.
        /// </summary>
        private static void OnMediaFilesDeleted(object sender, MediaFilesDeletedEventArgs e)
        {
            foreach (var profile in FtpProfileManager.Instance.FtpUploadProfiles)
            {
                var files = new List<IFileSpecifications>();

                files.AddRange(UploadServiceLocator.GetUploadQueue().GetAllQueuedFiles(profile.Guid).ToList());
                files.AddRange(UploadServiceLocator.GetUploadQueue().GetFailedFiles(profile.Guid).ToList());

                foreach (var file in files.Where(fileSpecification => e.GetFilePaths().Contains(fileSpecification.SourceFilePath)))
                {
                    UploadServiceLocator.GetUploadQueue().RemoveFile(profile.Guid, file.Guid);
                }
            }
        }

        /// <summary>
        /// For each profile, the first queued or failed file whose source path matches the old
        /// path, ignoring case, is removed, given the new path and queued again. The break limits
        /// this to one file per profile, so further matches keep the old path.
        /// </summary>
        private static void OnMediaFileMoved(object sender, MediaFileMovedEventArgs e)
        {
            foreach (var profile in FtpProfileManager.Instance.FtpUploadProfiles)
            {
                var files = new List<IFileSpecifications>();

                files.AddRange(UploadServiceLocator.GetUploadQueue().GetAllQueuedFiles(profile.Guid).ToList());
                files.AddRange(UploadServiceLocator.GetUploadQueue().GetFailedFiles(profile.Guid).ToList());

                foreach (var file in files.Where(fileSpecification => string.Compare(
                       fileSpecification.SourceFilePath, e.GetSourceFilePath(), StringComparison.OrdinalIgnoreCase) == 0))
                {
                    UploadServiceLocator.GetUploadQueue().RemoveFile(profile.Guid, file.Guid);
                    file.SourceFilePath = e.GetModifiedSourceFilePath();
                    UploadServiceLocator.GetUploadQueue().QueueFile(profile.Guid, file);

                    break;
                }
            }
        }

        /// <summary>
        /// Uses the camera device type and no owner; ShowEnableOtherDeviceDialog is the same with
        /// the microphone type.
        /// </summary>
        public static void ShowEnableDeviceDialog()
        {
            using (var messageBox = new EnableDeviceMessageBox(DeviceType.Camera))
            {
                messageBox.ShowDialog();
            }
        }

        public static void ShowEnableAudioServiceMessage()
        {
            EnableAudioServiceMessagBox.Show();
        }

        public static void ShowEnableOtherDeviceDialog()
        {
            using (var messageBox = new EnableDeviceMessageBox(DeviceType.Microphone))
            {
                messageBox.ShowDialog();
            }
        }

        /// <summary>
        /// Does nothing when the scheduler may not be used. With no schedules defined, the
        /// new-schedule dialog opens first, and the scheduler opens only if that returns a
        /// schedule; the returned schedule is only tested for null here.
        /// </summary>
        public static void ShowSchedulerDialog(IWin32Window owner)
        {
            if (!SchedulerAccess.CanUseScheduler())
            {
                return;
            }

            // Return immediately if no camera schedules are defined and the user cancels
            // the new scheduling task dialog window.
            if (!ScheduleService.GetInstance().GetSchedules().Any() && ShowCameraScheduleDialog(owner) == null)
            {
                return;
            }

            using (var form = new SchedulerForm())
            {
                form.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Returns the new schedule on OK and null on any other result; EditCameraSchedule below
        /// applies the same rule to an existing schedule.
        /// </summary>
        public static CameraSchedule ShowCameraScheduleDialog(IWin32Window owner)
        {
            using (var form = new CameraScheduleForm())
            {
                return form.ShowDialog(owner) == DialogResult.OK ? form.GetCameraSchedule() : null;
            }
        }

        public static CameraSchedule EditCameraSchedule(IWin32Window owner, CameraSchedule cameraScheduleToEdit)
        {
            using (var form = new CameraScheduleForm(cameraScheduleToEdit))
            {
                return form.ShowDialog(owner) == DialogResult.OK ? form.GetCameraSchedule() : null;
            }
        }
        #endregion

        #endregion
    }
}
