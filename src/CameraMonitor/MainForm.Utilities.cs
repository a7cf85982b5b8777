using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Forms;
using ApplicationHost;
using AuthenticationManager;
using CameraWindow;
using Cameras;
using Cameras.Settings;
using CommandLineParser;
using DSUtilities.Localization;
using CameraScheduling;
using Helpers;
using PreviewLayoutManager;
using ScheduleEx;
using ScheduleServices;
using Scheduler;
using SecurityMonitorPro;
using ThumbnailStripControl;

namespace CameraMonitor
{
    // ReSharper disable once ClassTooBig
    internal sealed partial class MainForm : Form, IAuthenticator, ILockable
    {
        #region Event Methods

        /// <summary>
        /// Called when a new camera has been added.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <param name="setActive">if set to <c>true</c> [set active].</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddCameraWindow(ICamera camera, bool setActive)
        {
            // The first window from FindFirstEmptyWindow is reused if there is one. Otherwise a new
            // window is created and added both to cameraWindows and to the layout panel, so the
            // list and the panel keep holding the same windows.
            var cameraWindow = FindFirstEmptyWindow();

            if (cameraWindow == null)
            {
                cameraWindow = CreateCameraWindow();
                cameraWindows.Add(cameraWindow);
                layoutPanel.AddRange(new Control[] { cameraWindow });
            }

            // Create the thumbnail
            var thumbnail = new CameraThumbnail {Camera = camera, IsDisabled = camera.Settings.Disabled, LanguageManager = LanguageManager.Instance};
            // The thumbnail is added to the strip in the same call that assigns the window. This
            // keeps thumbnail order matched to cameraWindows order, which SwapThumbnails relies on
            // when it is given list indices.
            thumbnailStrip.AddThumbnail(thumbnail);
            thumbnail.KeyDown += OnThumbnailKeyDown;

            // Register event handler for the ContextMenuStrip changed event
            cameraWindow.ContextMenuStripChanged += SyncThumbnailContextMenu;

            // Assign the camera to the camera window
            cameraWindow.IsPreviewDisabled = camera.Settings.Disabled;
            // The disabled flag is set before Camera is assigned, so the window already knows the
            // camera's disabled state when it receives the camera.
            cameraWindow.Camera = camera;
            cameraWindow.PreviewMode = GetPreviewMode(camera.Settings.CaptureSettings);
            cameraWindow.LanguageManager = LanguageManager.Instance;

            // Allow camera windows to handle drag-drop so they can be re-ordered
            cameraWindow.AllowDrop = true;

            // The page holding the window is shown first and only then is the window selected, so
            // the newly active camera is on the visible page.
            if (setActive)
            {
                layoutPanel.ShowPageContainingControl(cameraWindow, false);
                cameraWindow.IsSelected = true;
            }

            // Capacity is recomputed from the maximum control count of the current layout each
            // time a camera is added.
            UpdateLayoutCapacity(ControlLayoutPanel.GetMaxControlCount(layoutPanel.PreviewLayout));

            // The index is updated last, after the camera is bound to the window.
            UpdateCameraIndex(cameraWindow);
        }

        /// <summary>
        /// Called When a PreviewWindow Key is Down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A KeyEventArgs that contains the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnThumbnailKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Delete key removes a camera. Every other key is ignored here.
            if (e.KeyCode != Keys.Delete)
            {
                return;
            }

            // The camera removed is the one in the selected window, not the thumbnail that raised
            // the event. If no window is selected, nothing is removed.
            var cameraWindow = FindSelectedWindow();

            if (cameraWindow == null)
            {
                return;
            }

            // Removal goes through a confirmation dialog keyed by the camera's settings Id. The
            // display name is only passed along with it.
            DialogHelper.RemoveCameraWithConfirmation(
                this,
                cameraWindow.Camera.Settings.Id,
                cameraWindow.Camera.Settings.DisplayName);
        }

        /// <summary>
        /// Called when the layout of the preview controls has been changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="LayoutChangeEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLayoutChanged(object sender, LayoutChangeEventArgs e)
        {
            ApplyPreviewLayout(e.PreviewLayout);
        }

        /// <summary>
        /// Handles an event without further action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEmptyHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Swaps the preview windows.
        /// </summary>
        /// <param name="index1">The index1.</param>
        /// <param name="index2">The index2.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwapCameraWindows(int index1, int index2)
        {
            // Cameras and settings swap
            var swap = cameraWindows[index2];
            // This swaps the two entries in place, so the list length and all other positions stay
            // unchanged.
            cameraWindows[index2] = cameraWindows[index1];
            cameraWindows[index1] = swap;

            // Both windows changed position, so both get their index updated, not only the one
            // that was dragged.
            UpdateCameraIndex(cameraWindows[index1]);
            UpdateCameraIndex(cameraWindows[index2]);

            var cameraWindow = FindSelectedWindow();

            // If no window is selected, or the selected window has no camera, the selection state
            // and the view offset are left as they were.
            if (cameraWindow?.Camera == null)
            {
                return;
            }

            // Select the moved camera
            SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.SelectedCameraIndex = cameraWindow.Camera.Settings.Index;

            // Set the offset of the displayed windows
            var displayCameraWindow = layoutPanel.FirstControlInView as CameraWindow.CameraWindow;

            // If the first control in view is not a CameraWindow, the offset keeps its previous
            // value.
            if (displayCameraWindow == null)
            {
                return;
            }

            var index = cameraWindows.IndexOf(displayCameraWindow);
            // The offset is the distance between the first visible window's list position and the
            // selected camera's index. For example, a first visible window at position 4 with a
            // selected index of 6 gives 2. Math.Abs keeps the result non-negative when the
            // selected camera lies before the view.
            firstVisibleOffset = Math.Abs(index - cameraWindow.Camera.Settings.Index);
        }

        /// <summary>
        /// Called when the two controls are swapped.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ControlSwappedEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnControlSwapped(object sender, ControlSwappedEventArgs e)
        {
            // IndexOf returns -1 for a control that is not in cameraWindows. The cast throws if
            // the control is not a CameraWindow.
            var firstIndex = cameraWindows.IndexOf((CameraWindow.CameraWindow)e.FirstControl);
            var secondIndex = cameraWindows.IndexOf((CameraWindow.CameraWindow)e.SecondControl);
            // The window list and the thumbnail strip are swapped with the same indices so both
            // keep the same order. The layout is reapplied afterwards so the previews show the new
            // order.
            SwapCameraWindows(firstIndex, secondIndex);
            thumbnailStrip.SwapThumbnails(firstIndex, secondIndex);
            ApplyPreviewLayout(layoutPanel.PreviewLayout);
        }

        /// <summary>
        /// Shows the scheduler dialog when the cameras are configured.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowScheduler()
        {
            // The scheduler dialog opens only after EnsureCamerasConfigured returns true.
            if (!EnsureCamerasConfigured())
            {
                return;
            }

            DialogHelper.ShowSchedulerDialog(this);
        }

        /// <summary>
        /// Runs the scheduled task named on the command line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunMediaAnalyzerScheduledTask()
        {
            // This only acts when the command line asked to run a named scheduled task.
            if (commandLineResult == null)
            {
                return;
            }

            if (commandLineResult.Command != Command.RunMediaAnalyzerScheduledTask)
            {
                return;
            }

            // Names are matched case-insensitively. Only the first matching schedule that is not
            // already running is executed. If every match is running, nothing runs.
            foreach (var schedule in ScheduleService.GetInstance().GetSchedules().Where(MatchesScheduledTaskName))
            {
                if (schedule.GetSchedule().LastRunStatus != CameraScheduleLastRunStatus.IsRunning)
                {
                    schedule.RunScheduledActions();
                    break;
                }
            }
        }

        /// <summary>
        /// Runs the trigger based schedules that are due.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunDueTriggeredSchedules()
        {
            // A command-line run of a named task skips trigger schedules, so the two paths never
            // run in the same start.
            if ((commandLineResult != null) && commandLineResult.Command == Command.RunMediaAnalyzerScheduledTask)
            {
                return;
            }

            // Execute triggers
            foreach (var schedule in ScheduleService.GetInstance().GetSchedules())
            {
                if (schedule.GetSchedule().ScheduleType != CameraScheduleType.Triggers)
                {
                    continue;
                }

                // Only the first trigger of the schedule is used for the date checks below.
                var trigger = ((Schedule)schedule.GetSchedule()).Triggers.ToList()[0];

                if (!((Schedule)schedule.GetSchedule()).Enabled)
                {
                    continue;
                }

                // A trigger whose start is still to come is skipped on this run, while one
                // starting now or earlier runs.
                if (trigger.StartDateTime > DateTime.Now)
                {
                    continue;
                }

                // Expiry is compared against the full current time, and an expiry equal to now
                // counts as expired. Expiry is ignored unless EnableExpireDate is set.
                if (trigger.EnableExpireDate &&
                    trigger.ExpireDateTime <= DateTime.Now)
                {
                    continue;
                }

                schedule.RunScheduledActions();
            }
        }

        /// <summary>
        /// Starts the synchronization of the schedules with windows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartSchedulerThread()
        {
            // This guard keeps a second call from starting another sync thread.
            if (schedulerStarted)
            {
                return;
            }

            // It runs as a background thread so it does not keep the process alive after the main
            // window closes.
            var thread = new Thread(SyncSchedulesWithTaskScheduler) {IsBackground = true};
            thread.Start();
            schedulerStarted = true;
        }

        /// <summary>
        /// Synchronizes the schedules with the windows task scheduler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncSchedulesWithTaskScheduler()
        {
            // The schedules are materialized once so the filtering below works on a fixed
            // snapshot.
            var schedules = ScheduleService.GetInstance().GetSchedules().Select(GetCameraSchedule).ToList();

            // Get a list of schedules that run through the task scheduler
            var taskSchedules = ExcludeSpecialSchedules(schedules).ToList();

            // If only trigger schedules exist, the system task scheduler is not touched at all.
            if (taskSchedules.Count <= 0)
            {
                return;
            }

            // The license is validated with the product names of the first task schedule only. On
            // failure, every schedule is cleared and nothing is synced.
            if (!IsScheduleValid(taskSchedules[0]))
            {
                ScheduleService.GetInstance().ClearSchedules();
                return;
            }

            // Schedules are updated before the delete pass runs, and the delete pass receives the
            // same list together with the product name.
            scheduleManager.UpdateSchedulesInWinTaskScheduler(taskSchedules);
            scheduleManager.DeleteAllTasks(ProductName, taskSchedules);
        }

        /// <summary>
        /// Determines whether the license of the specified schedule is valid.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        /// <returns><c>true</c> if the license is valid; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsScheduleValid(CameraSchedule schedule)
        {
            // Only ValidationResult.Success counts as valid. Any other result is treated as
            // invalid.
            var validationResult = ScheduleService.ValidateLicense(schedule.ProductShortName, schedule.ProductLongName);
            return validationResult.Result == ValidationResult.Success;
        }

        /// <summary>
        /// Gets the schedules that are not trigger based.
        /// </summary>
        /// <param name="schedules">The schedules.</param>
        /// <returns>The schedules without the trigger based ones.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<CameraSchedule> ExcludeSpecialSchedules(List<CameraSchedule> schedules)
        {
            // The result is built eagerly as a new list, so the caller's list is not modified.
            var result = new List<CameraSchedule>();

            foreach (var schedule in schedules)
            {
                if (schedule.ScheduleType != CameraScheduleType.Triggers)
                {
                    result.Add(schedule);
                }
            }

            return result;
        }

        /// <summary>
        /// Writes to event log.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="WriteEventLogEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWriteEventLog(object sender, WriteEventLogEventArgs e)
        {
            // The setting is read on every event, so turning logging on or off takes effect
            // without a restart. No entry is written while it is off.
            if (!SettingsProvider.GetInstance().GetApplicationSettings().GeneralSettings.EventLogSettings.Enabled)
            {
                return;
            }

            // The log is enabled here, just before the first entry is added.
            eventLog.Enabled = true;
            eventLog.AddEntry(e.LogEntry);
        }

        #endregion Event Methods

        #region Utilities Methods

        /// <summary>
        /// Initializes the notify icon.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeBalloonIcon()
        {
            // Passing components makes the form's container own the icon, so the icon is disposed
            // along with the form.
            balloonIcon = new NotifyIcon(components) {Icon = Icon, BalloonTipTitle = "Security Monitor Pro"};

            balloonIcon.BalloonTipClosed += OnBalloonTipClosed;
            balloonIcon.BalloonTipClicked += OnBalloonTipClicked;
        }

        /// <summary>
        /// Shows the notify icon.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowBalloonIcon()
        {
            // The icon must be created by InitializeBalloonIcon before this is called.
            balloonIcon.Visible = true;
        }

        /// <summary>
        /// Determines whether the specified camera is not playing audio.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <returns>
        /// <c>true</c> if the specified camera is not playing audio; otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsAudioNotPlaying(ICamera camera)
        {
            return camera.AudioPlayerState != AudioPlayerState.PlayingAudio;
        }

        /// <summary>
        /// Determines whether the specified camera is playing audio.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <returns>
        /// <c>true</c> if the specified camera is playing audio; otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsAudioPlayingOrPaused(ICamera camera)
        {
            // MuteAudio counts as playing here, so a muted camera is treated as active audio.
            return (camera.AudioPlayerState == AudioPlayerState.PlayingAudio) || (camera.AudioPlayerState == AudioPlayerState.MuteAudio);
        }

        /// <summary>
        /// Determines whether a camera is assigned to the specified camera window.
        /// </summary>
        /// <param name="cameraWindow">The camera window.</param>
        /// <returns><c>true</c> if a camera is assigned; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsCameraAssigned(CameraWindow.CameraWindow cameraWindow)
        {
            return cameraWindow.Camera != null;
        }

        /// <summary>
        /// Determines whether the specified camera window is selected.
        /// </summary>
        /// <param name="cameraWindow">The camera window.</param>
        /// <returns><c>true</c> if the camera window is selected; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsSelectedWindow(CameraWindow.CameraWindow cameraWindow)
        {
            return cameraWindow.IsSelected;
        }

        /// <summary>
        /// Determines whether no camera is assigned to the specified camera window.
        /// </summary>
        /// <param name="cameraWindow">The camera window.</param>
        /// <returns><c>true</c> if no camera is assigned; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsCameraUnassigned(CameraWindow.CameraWindow cameraWindow)
        {
            return cameraWindow.Camera == null;
        }

        /// <summary>
        /// Determines whether the specified camera window contains a camera.
        /// </summary>
        /// <param name="cameraWindow">The camera window.</param>
        /// <returns><c>true</c> if the camera window contains a camera; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasCamera(CameraWindow.CameraWindow cameraWindow)
        {
            return cameraWindow.Camera != null;
        }

        /// <summary>
        /// Determines whether the specified camera is enabled.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <returns>
        /// <c>true</c> if the specified camera is enabled; otherwise, <c>false</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsCameraEnabled(ICamera camera)
        {
            return !camera.Settings.Disabled;
        }

        /// <summary>
        /// Determines whether the specified access rule does not deny access.
        /// </summary>
        /// <param name="rule">The access rule.</param>
        /// <returns><c>true</c> if the rule does not deny access; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsNotDenyRule(FileSystemAccessRule rule)
        {
            return rule.AccessControlType != AccessControlType.Deny;
        }

        /// <summary>
        /// Pairs an open form with its main form instance.
        /// </summary>
        /// <param name="form">The open form.</param>
        /// <returns>The form pair.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FormPair<Form, MainForm> CreateFormPair(Form form)
        {
            // The as cast yields null for any form that is not a MainForm. IsMainFormMissing tests
            // exactly that null.
            return new FormPair<Form, MainForm>(form, form as MainForm);
        }

        /// <summary>
        /// Determines whether the form pair holds no main form.
        /// </summary>
        /// <param name="pair">The form pair.</param>
        /// <returns><c>true</c> if the main form is missing; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsMainFormMissing(FormPair<Form, MainForm> pair)
        {
            return pair.mainForm == null;
        }

        /// <summary>
        /// Gets the open form of the form pair.
        /// </summary>
        /// <param name="pair">The form pair.</param>
        /// <returns>The open form.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Form GetOpenForm(FormPair<Form, MainForm> pair)
        {
            return pair.openForm;
        }

        /// <summary>
        /// Determines whether the detached form of the specified entry is open.
        /// </summary>
        /// <param name="entry">The detached window entry.</param>
        /// <returns><c>true</c> if the detached form is open; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsDetachedFormOpen(DetachedWindowEntry entry)
        {
            return entry.HasDetachedForm();
        }

        /// <summary>
        /// Determines whether the specified text label is the trial message.
        /// </summary>
        /// <param name="settings">The text label settings.</param>
        /// <returns><c>true</c> if the label is the trial message; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsTrialMessageSet(ITextLabelSettings settings)
        {
            return settings.IsTrialMessage;
        }

        /// <summary>
        /// Determines whether the specified camera is capturing.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <returns><c>true</c> if the camera is capturing; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsCapturing(ICamera camera)
        {
            return camera.CaptureStatus == CaptureState.Capturing;
        }

        /// <summary>
        /// Determines whether the specified detached form is not disposed.
        /// </summary>
        /// <param name="form">The detached form.</param>
        /// <returns><c>true</c> if the form is not disposed; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFormNotDisposed(DetachCameraForm form)
        {
            return !form.IsDisposed;
        }

        /// <summary>
        /// Determines whether the specified detached form is top most.
        /// </summary>
        /// <param name="form">The detached form.</param>
        /// <returns><c>true</c> if the form is top most; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFormTopMost(DetachCameraForm form)
        {
            return form.TopMost;
        }

        /// <summary>
        /// Determines whether the specified menu item is not a separator.
        /// </summary>
        /// <param name="item">The menu item.</param>
        /// <returns><c>true</c> if the item is not a separator; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsNotSeparator(ToolStripItem item)
        {
            // Every item except a ToolStripSeparator passes this check.
            return !(item is ToolStripSeparator);
        }

        /// <summary>
        /// Gets the timer of the specified entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>The timer.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static System.Timers.Timer GetTimerValue(KeyValuePair<string, System.Timers.Timer> entry)
        {
            return entry.Value;
        }

        /// <summary>
        /// Closes the media analyzer window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CloseMediaAnalyzerWindow()
        {
            ((System.Windows.Window)DialogHelper.GetMediaAnalyzerWindow()).Close();
        }

        /// <summary>
        /// Determines whether the schedule belongs to the task named on the command line.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        /// <returns><c>true</c> if the task names match; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MatchesScheduledTaskName(ScheduleEntry schedule)
        {
            // commandLineResult is not null-checked here. It is only safe from
            // RunMediaAnalyzerScheduledTask, which checks it before filtering.
            return string.Compare(((Schedule)schedule.GetSchedule()).TaskName, commandLineResult.ScheduledTaskName, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Gets the camera schedule of the specified schedule.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        /// <returns>The camera schedule.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static CameraSchedule GetCameraSchedule(ScheduleEntry schedule)
        {
            return schedule.GetSchedule();
        }

        #endregion Utilities Methods

        /// <summary>
        /// This holds a detached camera form together with its Guid and saved state.
        /// HasDetachedForm is false until a form is set.
        /// </summary>
        private class DetachedWindowEntry
        {
            #region Fields

            private Guid formGuid;
            private DetachCameraForm detachedForm;
            private DetachCameraFormState formState;

            #endregion Fields

            #region Methods

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Guid GetFormGuid()
            {
                return formGuid;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetFormGuid(Guid guid)
            {
                formGuid = guid;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DetachCameraForm GetDetachedForm()
            {
                return detachedForm;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetDetachedForm(DetachCameraForm form)
            {
                detachedForm = form;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DetachCameraFormState GetFormState()
            {
                return formState;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetFormState(DetachCameraFormState state)
            {
                formState = state;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool HasDetachedForm()
            {
                return GetDetachedForm() != null;
            }

            #endregion Methods
        }
    }
}
