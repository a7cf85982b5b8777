/*
 * Part of the main window that writes event-log warnings and stamps with clickable links, opens
 * settings tabs from quick-access menus, locks and unlocks the application, and tears down the
 * form's resources. Locking starts in Authenticate_Click: ShowLockPanel loads one shared cursor
 * and calls Lock on every open ILockable form, each of which adds a LockPanel and subscribes to
 * the static LockPanel.Unlocked event. Authenticate then shows the password dialog and, on OK,
 * calls UnlockApp on this form's panel. LockPanel_Unlock removes the panel and releases the shared
 * cursor. Dispose runs its cleanup once, guarded by componentsDisposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AppEventLog;
using ApplicationHost;
using AuthenticationManager;
using Helpers;
using Logging;
using Media;
using RecordingSupport;
using SecurityMonitorPro;
using SecurityMonitorPro.StringResource;
using Storage;
using ApplicationSettingsTab = SecurityMonitorPro.SettingsForm.ApplicationSettingsTab;
using CameraControl = CameraWindow.CameraWindow;

namespace CameraMonitor
{
    #region Main Form

    internal sealed partial class MainForm : Form, IAuthenticator, ILockable
    {
        #region Non Event handler Methods

        #region Event Log

        /// <summary>
        /// Adds a Warning entry saying the event log could not be saved because access to its
        /// folder was denied. The entry carries two links over the same message: one runs
        /// ChangePermissionsCommand on path, the other opens the EventLogging settings tab with
        /// path.
        /// </summary>
        private static void LogEvlSettingsInSameDriveMsg(string path)
        {
            string noteMessage = string.Format(CultureInfo.InvariantCulture,
                "\"{0}\" {1}",
                Strings.EventLogNotSaved,
                Strings.AccessToEventLogFolderIsDenied);

            IEventLog log = Factory.Instance.GetEventLog();

            // goto1 is used both as sentence text in message1 and as the words of the second link,
            // so the link matches text that is in the message.
            string goto1 = GetFolderChangeMessage(ApplicationSettingsTab.EventLogging);

            string message1 = string.Format(CultureInfo.InvariantCulture,
                "{0} {1} {2} {3}",
                noteMessage,
                Strings.PleaseChangeItsPermissionsMessage,
                Strings.Or,
                goto1);

            log.AddEntry(LogEntryFactory.CreateLogEntry(message1, LogEntryType.Warning,
                new List<LinkInfo>
                {
                    LogEntryFactory.CreateLinkInfo(message1, Strings.ChnageItsPermission,
                        new ChangePermissionsCommand(), new ChangePermissionsArgs(path)),

                    LogEntryFactory.CreateLinkInfo(message1, goto1,
                        new FolderOpenAction(),
                        new SettingsTabCommandArgs(ApplicationSettingsTab.EventLogging, true, path))
                }));
        }

        /// <summary>
        /// Adds a Warning entry about lack of disk space where the event log is kept. The text and
        /// links depend on whether path is on a network drive.
        /// </summary>
        private static void LogEvlSettingsInInvalidPermissions(string path)
        {
            IEventLog log = Factory.Instance.GetEventLog();

            string rootPath = Path.GetPathRoot(path);

            string volumeLabel = GetVolumeLabel(rootPath);
            // Falls back to Strings.Local_Disk when the drive has no volume label, so the message
            // never shows an empty name.
            string driveLabel = string.IsNullOrEmpty(volumeLabel) ? Strings.Local_Disk : volumeLabel;

            // Without a root there is no drive to name or open, so no entry is written.
            if (rootPath == null) return;

            string selectDriveMessage = string.Format(Strings.SelectDifferentDriveMessage,
                Strings.EventLoggingSettingsMessage);

            // The local message names the drive and the root without backslashes, for example a
            // root of "D:\" prints as "D:". It also puts a break tag before the cleanup advice.
            // The network message names neither.
            string message1 = NativeMethods.IsNetworkDrive(path) ?

                string.Format(CultureInfo.InvariantCulture,
                        "{0} {1} {2}{3} {4}",
                        Strings.EventLogNotSaved,
                        Strings.InSuffiocientDiscSpaceOn,
                        Strings.NetworkFolderMessage,
                        Strings.PleaseMessage,
                        selectDriveMessage)
                    : string.Format(CultureInfo.InvariantCulture,
                        "{0} : {1} {2} {3} <br /> {4} {5}",
                        Strings.EventLogNotSaved,
                        Strings.InSuffiocientDiscSpaceOn,
                        driveLabel,
                        rootPath.Trim('\\'),
                        Strings.PleasePerformDiskCleanUP,
                        selectDriveMessage);

            List<LinkInfo> list;
            // Network drives get only the settings link, opened with rootPath. Local drives also
            // get a Disk Cleanup link for path, and their settings link is opened with the full
            // path.
            if (NativeMethods.IsNetworkDrive(path))
            {
                list = new List<LinkInfo>
                {
                    CreateLink(message1,
                        selectDriveMessage,
                        new FolderOpenAction(),
                        new SettingsTabCommandArgs(ApplicationSettingsTab.EventLogging,
                            true, rootPath))
                };
            }
            else
            {
                list = new List<LinkInfo>
                {
                    CreateCommandLink(new DiskCleanupCommand(), new DiskCleanupArgs(path),
                        message1, Strings.DiskCleanUP)
                    ,
                    CreateLink(message1,
                        selectDriveMessage,
                        new FolderOpenAction(),
                        new SettingsTabCommandArgs(ApplicationSettingsTab.EventLogging,
                            true, path))
                };
            }

            log.AddEntry(LogEntryFactory.CreateLogEntry(message1, LogEntryType.Warning, list));
        }

        #endregion Event Log

        #region Startup items

        /// <summary>
        /// Each tick asks ScheduleEventLogSave to arrange the next event-log save.
        /// </summary>
        private void TmrAppStartup_Tick(object sender, EventArgs e)
        {
            ScheduleEventLogSave();
        }

        #endregion Startup items

        #region Quick Access button Click

        /// <summary>
        /// The quick-access menu handlers each open the application settings dialog on one fixed
        /// tab, owned by this form.
        /// </summary>
        private void VideoAndPhotoSettingsMenu_Click(object sender, EventArgs e)
        {
            DialogHelper.ShowApplicationSettings(this, ApplicationSettingsTab.VideoAndPhoto, null, false);
        }

        private void EventLogSettingsMenu_Click(object sender, EventArgs e)
        {
            DialogHelper.ShowApplicationSettings(this, ApplicationSettingsTab.EventLogging, null, false);
        }

        private void SecuritySettingsMenu_Click(object sender, EventArgs e)
        {
            DialogHelper.ShowApplicationSettings(this, ApplicationSettingsTab.Security, null, false);
        }

        #endregion Quick Access button Click

        #region Event Log Stamp

        /// <summary>
        /// Adds a Stamp entry to this form's eventLog recording that the event log was saved and
        /// cleared. The entry names the schedule and has a link that opens persistPath.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogEvlStamp(ApplicationSettings.IEventLogSettings evlSettings, string persistPath)
        {
            var logFolder = GetLogFolder(evlSettings);
            var logEntry = CreateEventLog(logFolder, persistPath);
            eventLog.AddEntry(logEntry);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetLogFolder(ApplicationSettings.IEventLogSettings evlSettings)
        {
            // Daily saving shows the every-day text. Otherwise the configured weekday is shown as
            // the day combo box names it, for example a weekly schedule on Monday shows that
            // control's name for Monday.
            return evlSettings.PersistingInterval == ApplicationSettings.LogPersistingInterval.EveryDay
                ? Strings.SaveEventLogEveryDay
                : GetWeekdayName(evlSettings.WhichWeekdayToPersist);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetWeekdayName(System.DayOfWeek weekday)
        {
            return SMPCustomControls.DayComboBox.GetDayName(weekday);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LogEntry CreateEventLog(string logFolder, string persistPath)
        {
            var entryMessage = CreateEntryMessage(logFolder);
            // actionMessage is both the trailing text of the entry and the words the link covers.
            var actionMessage = string.Format(CultureInfo.InvariantCulture,
                Strings.ViewEventLogFolder);

            // The log shows plain text; the folder is opened by the LinkInfo from CreateLinkInfos,
            // which covers the link words and carries persistPath.
            var entryMessageWithHtml = $"{entryMessage} {actionMessage}";

            var linkInfos = CreateLinkInfos(actionMessage, entryMessageWithHtml, persistPath);
            var logEntry = LogEntryFactory.CreateLogEntry(entryMessageWithHtml, LogEntryType.Stamp, linkInfos);
            return logEntry;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CreateEntryMessage(string logFolder)
        {
            var entryFormat = Strings.SaveAndDeleteEventLogEveryAtWaPerformed;
            // The time is taken at the moment the stamp is written. H gives hours without a
            // leading zero, so 9 o'clock prints as 9:05:03. Day and month names come from the
            // current culture, because no culture is passed.
            var logPerformTime = DateTime.Now.ToString(@"H:mm:ss on dddd, MMM dd, yyyy");

            return string.Format(entryFormat, logFolder, logPerformTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<LinkInfo> CreateLinkInfos(string actionMessage, string entryMessageWithHtml, string persistPath)
        {
            var lArgs = new OpenDirectoryEventArgs(persistPath);
            // The entry holds a single link, which opens persistPath with OpenDirectoryCommand.
            var linkInfoForViewEvl = CreateLink(entryMessageWithHtml, actionMessage, new OpenDirectoryCommand(), lArgs);
            return new[] { linkInfoForViewEvl };
        }

        #endregion Event Log Stamp

        #endregion Non Event handler Methods

        #region App Lock

        /// <summary>
        /// Does nothing when app lock is disabled in settings. Otherwise it locks every open
        /// ILockable form.
        /// </summary>
        public void Authenticate_Click()
        {
            if (IsAppLockEnabled())
            {
                ShowLockPanel();
            }
        }

        #region Lock Panel

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsAppLockEnabled()
        {
            return SettingsProvider.GetInstance().GetSettings().GeneralSettings.IsAppLockEnabled;
        }

        /// <summary>
        /// Shows the lock panel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowLockPanel()
        {
            // The static LockApplication runs before any form builds its panel.
            LockPanel.LockApplication();

            // The cursor is kept in a field so that DestroyCustomCursor can destroy its handle on unlock.
            // Every locked form shares this one instance.
            arrowCursor = GetCustomCursor();

            // MainForm implements ILockable, so this loop also calls Lock on this form, which
            // creates lockPanel.
            foreach (ILockable form in System.Windows.Forms.Application.OpenForms.OfType<ILockable>())
            {
                form.Lock(arrowCursor);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Cursor GetCustomCursor()
        {
            // The native cursor handle loaded here is released only by DestroyCustomCursor with
            // DestroyCursor.
            return new Cursor(NativeMethods.LoadImage(IntPtr.Zero, "#32646", 2u,
                0, 0, 0x8000u));
        }

        /// <summary>
        /// Locks the specified cursor.
        /// </summary>
        /// <param name="cursor">The cursor.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Lock(Cursor cursor)
        {
            // A new panel sized to the current client area is created on every lock. Show, Focus
            // and BringToFront put it above the form's other controls and give it keyboard focus.
            CreateLockPanel();

            lockPanel.Show();

            lockPanel.Focus();

            lockPanel.BringToFront();

            this.Cursor = cursor;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateLockPanel()
        {
            // Unlocked is a static event, so this form's handler is attached to LockPanel as a
            // type and not to the instance. HideLockFormsAndCameraWindow must detach it.
            lockPanel = new LockPanel { Size = ClientSize };

            LockPanel.Unlocked += LockPanel_Unlock;

            Controls.Add(lockPanel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LockPanel_Unlock(object sender, EventArgs e)
        {
            // Unlocking leaves app lock enabled, so the next Authenticate_Click locks again.
            HideLockFormsAndCameraWindow();
            // After unlocking, focus goes back to the selected camera window, unless that window
            // has a detached entry.
            CameraWindow.CameraWindow activeWindow = FindSelectedWindow();

            if (activeWindow != null)
            {
                if (!ContainsDetachedEntry(activeWindow.Guid))
                {
                    activeWindow.Focus();
                }
            }
            DestroyCustomCursor();
            Cursor = Cursors.Default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideLockFormsAndCameraWindow()
        {
            // The handler is detached before the panel is disposed and the field cleared. After
            // this, lockPanel is null until the next Lock, and Authenticate must not run on it.
            LockPanel.Unlocked -= LockPanel_Unlock;
            Controls.Remove(lockPanel);
            lockPanel.Dispose();
            lockPanel = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DestroyCustomCursor()
        {
            // The null check makes repeated calls harmless once the cursor has been destroyed and
            // cleared.
            if (arrowCursor == null)
            {
                return;
            }
            NativeMethods.DestroyCursor(arrowCursor.Handle);
            arrowCursor = null;
        }

        #endregion Lock Panel

        /// <summary>
        /// Authenticates the user by displaying the <see cref="AuthenticationDialog"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Authenticate()
        {
            // A minimized form is restored before the dialog is shown, so the dialog and the lock
            // panel have a visible owner. It is not minimized again afterwards.
            bool isminimized = false;
            if (WindowState == FormWindowState.Minimized)
            {
                isminimized = true;
                WindowState = GetNormalWindowState();
            }

            // The stored app-lock password is handed to the dialog, which does the comparison.
            string password = SettingsProvider.GetInstance().GetSettings().GeneralSettings.AppLockPassword;

            using (AuthenticationManager.AuthenticationDialog ad = new AuthenticationManager.AuthenticationDialog(password))
            {
                // On any result other than OK the app stays locked. If the form had been
                // minimized, focus goes back to the lock panel.
                if (ad.ShowDialog(this) != DialogResult.OK)
                {
                    if (isminimized)
                    {
                        lockPanel.Focus();
                    }
                    return false;
                }
            }

            // Runs only after the dialog has been disposed and returned OK. It needs lockPanel to
            // exist, so Lock must have run before Authenticate is called.
            lockPanel.UnlockApp();

            return true;
        }

        #endregion App Lock

        protected override void Dispose(bool disposing)
        {
            // When skipExitChecks is set, the method returns at once: nothing here is disposed and
            // base.Dispose is not called.
            if (skipExitChecks) return;
            // componentsDisposed makes the cleanup run at most once, even if Dispose(true) is
            // called again. Each field is set to null after disposal.
            if (disposing && !componentsDisposed)
            {
                foreach (CameraControl cameraControl1 in cameraWindows)
                {
                    cameraControl1.Dispose();
                }

                // The camera controls are disposed before the shared CameraManager instance is
                // disposed.
                Application.CameraManager.GetInstance().Dispose();
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
                if (audioPlayer != null)
                {
                    ((IDisposable)audioPlayer).Dispose();
                    audioPlayer = null;
                }

                if (notificationSignal != null)
                {
                    notificationSignal.Dispose();
                    notificationSignal = null;
                }

                if (balloonIcon != null)
                {
                    balloonIcon.Dispose();
                    balloonIcon = null;
                }
                // The metadata store is reached through GetMetadataStore and SetMetadataStore, not
                // through a field.
                if (GetMetadataStore() != null)
                {
                    ((IDisposable)GetMetadataStore()).Dispose();
                    SetMetadataStore(null);
                }

                if (cameraSettingsPersister != null)
                {
                    ((IDisposable)cameraSettingsPersister).Dispose();
                    cameraSettingsPersister = null;
                }

                if (eventLogSaveTimer != null)
                {
                    // The handler is detached before disposal, so later Elapsed raises from this
                    // timer no longer reach OnSaveTimerElapsed.
                    eventLogSaveTimer.Elapsed -= OnSaveTimerElapsed;
                    eventLogSaveTimer.Dispose();
                    eventLogSaveTimer = null;
                }
                componentsDisposed = true;
            }
            base.Dispose(disposing);
        }
    }

    #endregion Main Form
}
