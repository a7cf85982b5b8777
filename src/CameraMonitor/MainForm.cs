/*
 * Turns notification manager requests into either an alarm dialog or a tray balloon tip for the
 * main window, and closes or acknowledges that dialog as audio alarms and network states change.
 * OnShowNotificationRequested stores the notification and signals an AutoResetEvent. A background
 * thread started by StartNotificationListener waits on that event and passes alerts to
 * ShowAlarmForm on the UI thread; it shows other notifications as balloon tips. alarmForm, the
 * notification being handled and the closingFromHide flag are shared across the UI thread, that
 * loop thread and the audio alarm callbacks, with syncLock guarding the dialog. A dialog closed by
 * the user is marked DialogResult.OK, and the Close* methods read that mark so they leave an
 * acknowledged dialog alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Forms;
using AlarmDialogs;
using AppEventLog;
using AppNotificationManager;
using AppNotificationManager.Notifications;
using ApplicationSettings;
using AsyncAudioPlayerContract;
using AuthenticationManager;
using Cameras;
using Cameras.Settings;
using CommandLineParser;
using DSUtilities;
using DSUtilities.IO;
using DSUtilities.Updater;
using EventLogViewer;
using MediaAnalyzerCore;
using MetadataStore;
using PreviewLayoutManager;
using Scheduler;
using SecurityMonitorPro;
using SMPCustomControls;
using ThumbnailStripControl;
using Themes;
using Alarms;

namespace CameraMonitor
{
    internal sealed partial class MainForm : Form, IAuthenticator, ILockable
    {
        /// <summary>
        /// Auto-reset: each Set releases one WaitOne in NotificationLoop, and several Sets made
        /// before the loop waits again release it only once.
        /// </summary>
        private AutoResetEvent notificationSignal;
        private Thread notificationThread;
        /// <summary>
        /// Written by OnShowNotificationRequested and read by the loop, the dialog handlers and the
        /// Close* methods to decide which alarm is on screen.
        /// </summary>
        private Notification currentNotification;
        /// <summary>
        /// Null whenever no alarm dialog exists; created in ShowAlarmForm and cleared in
        /// OnAlarmFormClosed, both under syncLock.
        /// </summary>
        private AlarmForm alarmForm;
        private readonly object syncLock;
        /// <summary>
        /// True only while a close started by OnHideNotificationRequested is in progress, so
        /// OnAlarmFormClosed does not report that close back to NotificationManager.
        /// </summary>
        private bool closingFromHide;
        private NotifyIcon balloonIcon;
        /// <summary>
        /// Set by the loop when it pushes another window to the foreground; OnBalloonTipClosed then
        /// reactivates this form once and clears it.
        /// </summary>
        private bool activateOnBalloonClose;
        private ICamera activeCamera;
        private bool networkAvailable;
        private readonly List<CameraWindow.CameraWindow> cameraWindows;
        private int firstVisibleOffset;
        private bool layoutSelectedByUser;
        private List<CameraWindow.DetachCameraForm> detachedForms;
        private readonly IWindowsAppearanceMonitor appearanceMonitor;
        private readonly List<DetachedWindowEntry> detachedWindows;
        private AutoUpdater autoUpdater;
        private static IApplicationSettingsPersister applicationSettingsPersister;
        private static IAsyncWrapper audioPlayer;
        private readonly DSRenderer renderer;
        private Thread backgroundThread;
        private ParserResult commandLineResult;
        private bool startupFlag;
        private IMediaFileSettings mediaFileSettings;
        private AlarmDialog alarmDialog;
        private readonly NotifyIcon trayIcon;
        private int minimizeCount;
        private System.Windows.Forms.Timer restoreTimer;
        private bool restoreExpired;
        private bool exitRequested;
        private readonly bool productServicesInitialized;
        private Point lastLocation;
        private Size lastSize;
        private bool isExiting;
        private TimeSpan lastMinimizeTime;
        private CultureInfo currentCulture;
        private ApplicationLanguage currentLanguage;
        private string databaseFilePath;
        private bool skipExitChecks;
        private LockPanel lockPanel;
        private Cursor arrowCursor;
        private readonly IEventLog eventLog;
        private bool eventLogEnabled;
        private System.Timers.Timer eventLogSaveTimer;
        private readonly IFileValidator fileValidator;
        private IContainer components;
        private bool componentsDisposed;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileMenuItem;
        private ToolStripMenuItem viewMenuItem;
        private ToolStripMenuItem cameraMenuItem;
        private ToolStripMenuItem monitoringMenuItem;
        private ToolStripMenuItem toolsMenuItem;
        private ToolStripMenuItem settingsMenuItem;
        private ToolStrip toolStrip;
        private ToolStripButton addCameraButton;
        private ToolStripButton refreshCameraViewButton;
        private ToolStripButton fullScreenButton;
        private ToolStripButton aboutButton;
        private ToolStripButton informationButton;
        private ToolStripButton supportButton;
        private ToolStripButton schedulerButton;
        private ToolStripButton subscriptionStatusButton;
        private ToolStripButton recordingsAndPhotosButton;
        private ToolStripButton muteButton;
        private ToolStripButton helpContentsButton;
        private ToolStripButton reportButton;
        private ToolStripMenuItem exportEventLogMenuItem;
        private ToolStripMenuItem clearLogMenuItem;
        private ToolStripMenuItem lockMenuItem;
        private ToolStripMenuItem backupMenuItem;
        private ToolStripMenuItem fullscreenMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripSeparator fileSeparator;
        private ToolStripSeparator viewSeparator;
        private ToolStripSeparator cameraSeparator;
        private ToolStripSeparator toolsSeparator;
        private ToolStripSeparator helpSeparator;
        private ToolStripSeparator exitSeparator;
        internal ToolStripMenuItem layoutMenuItem;
        internal ToolStripMenuItem Layout1MenuItem;
        internal ToolStripMenuItem Layout2MenuItem;
        internal ToolStripMenuItem Layout3MenuItem;
        internal ToolStripSeparator separatorAfterRefresh;
        internal ToolStripMenuItem Layout4MenuItem;
        internal ToolStripMenuItem Layout62MenuItem;
        internal ToolStripMenuItem Layout16MenuItem;
        internal ToolStripMenuItem Layout12MenuItem;
        internal ToolStripMenuItem Layout100MenuItem;
        internal ToolStripMenuItem Layout84MenuItem;
        internal ToolStripMenuItem cycleCamerasMenuItem;
        internal ToolStripSeparator separatorBeforeGeneral;
        internal ToolStripMenuItem subscriptionStatusMenuItem;
        internal ToolStripMenuItem supportMenuItem;
        internal DSToolStripMenuItem toggleFullScreenMenuItem;
        internal ToolStripMenuItem addCameraMenuItem;
        internal ToolStripMenuItem refreshCameraViewMenuItem;
        internal ToolStripMenuItem removeCameraMenuItem;
        internal ToolStripSeparator separatorLock;
        internal ToolStripMenuItem cameraPropertiesMenuItem;
        internal DSToolStripMenuItem toggleRecordingMenuItem;
        internal DSToolStripMenuItem toggleMonitoringMenuItem;
        internal ToolStripSeparator separatorNetwork;
        internal ToolStripMenuItem takePhotoMenuItem;
        internal DSToolStripMenuItem toggleBroadcastingMenuItem;
        internal ToolStripMenuItem toolsAddCameraMenuItem;
        internal ToolStripSeparator separatorSupport;
        internal ToolStripMenuItem schedulerMenuItem;
        internal ToolStripMenuItem toolsSettingsMenuItem;
        internal ToolStripMenuItem helpContentsMenuItem;
        internal ToolStripSeparator separatorUpdates;
        internal ToolStripMenuItem feedbackMenuItem;
        internal ToolStripSeparator separatorFeedback;
        internal ToolStripMenuItem supportForumMenuItem;
        internal ToolStripMenuItem contactSupportMenuItem;
        internal ToolStripMenuItem newsletterMenuItem;
        internal ToolStripMenuItem checkForUpdatesMenuItem;
        internal ToolStripSeparator separatorHelpExtra;
        internal ToolStripMenuItem aboutMenuItem;
        private ToolStripSeparator separatorDemo;
        private ToolStripMenuItem Layout140MenuItem;
        private ToolStripMenuItem Layout200MenuItem;
        private ToolStripMenuItem Layout24MenuItem;
        private ToolStripMenuItem Layout32MenuItem;
        private ToolStripSplitButton layoutSplitButton;
        internal ToolStripMenuItem Layout1AltMenuItem;
        internal ToolStripMenuItem Layout2AltMenuItem;
        internal ToolStripMenuItem Layout3AltMenuItem;
        internal ToolStripMenuItem Layout4AltMenuItem;
        internal ToolStripMenuItem Layout84AltMenuItem;
        internal ToolStripMenuItem Layout100AltMenuItem;
        internal ToolStripMenuItem Layout12AltMenuItem;
        internal ToolStripMenuItem Layout16AltMenuItem;
        internal ToolStripMenuItem Layout62AltMenuItem;
        private ToolStripSplitButton toolbarSplitButton;
        private ToolStripMenuItem generalSettingsMenuItem;
        private ToolStripMenuItem advancedSettingsMenuItem;
        private ToolStripMenuItem Layout200AltMenuItem;
        private ToolStripMenuItem Layout24AltMenuItem;
        private ToolStripMenuItem Layout32AltMenuItem;
        private ToolStripMenuItem Layout140AltMenuItem;
        private CameraThumbnailStrip thumbnailStrip;
        private ControlLayoutPanel layoutPanel;
        private ToolStripMenuItem cameraSettingsMenuItem;
        private ToolStripSeparator separatorMinimize;
        private DSSplitter previewSplitter;
        private DSSplitter splitter;
        private ImageList iconList;
        private EventLogPanel bottomBar;
        private ToolStripMenuItem contextOpenItem;
        private ToolStripMenuItem contextCloseItem;
        private ToolStripMenuItem contextDetachItem;
        private ToolStripMenuItem recordingsAndPhotosMenuItem;
        internal ToolStripSeparator contextSeparator;
        private ContextMenuStrip trayContextMenu;
        private ToolStripMenuItem trayOpenMenuItem;
        private ToolStripMenuItem trayShowMenuItem;
        private ToolStripMenuItem trayExitMenuItem;
        private ToolStripSeparator contextSeparator2;
        private ToolStripMenuItem editCameraMenuItem;
        private ToolStripMenuItem Layout9AltMenuItem;
        private ToolStripMenuItem Layout9MenuItem;
        private ToolStripMenuItem Layout61MenuItem;
        private ToolStripMenuItem Layout61AltMenuItem;
        private ToolStripMenuItem contextZoomItem;
        private ToolStripMenuItem videoAndPhotoSettingsMenuItem;
        private ToolStripMenuItem eventLogSettingsMenuItem;
        private ToolStripMenuItem securitySettingsMenuItem;
        private readonly List<string> activeProfileGuids;
        private readonly Dictionary<string, System.Timers.Timer> debounceTimers;
        private Rectangle savedBounds;
        private FormWindowState savedWindowState;
        private int baseWidth;
        private int baseHeight;
        private bool isFullScreen;
        private bool hotkeyConfigured;
        private Form previousActiveForm;
        private readonly List<Form> formsToClose;
        private readonly List<Form> formsToHide;
        private ICamera audioCamera;
        private ICameraSettingsPersister cameraSettingsPersister;
        private static long fileIdCounter;
        private readonly IScheduleManager scheduleManager;
        private bool schedulerStarted;
        private FormWindowState windowState;
        private IMetadataStore<MediaFile> metadataStore;

        /// <summary>
        /// Runs on every close of the alarm dialog, before OnAlarmFormClosed, and records the
        /// user's acknowledgement of the alarm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmFormClosing(object sender, FormClosingEventArgs e)
        {
            // Other reasons, such as application exit or a Windows shutdown, leave DialogResult
            // unchanged and stop no audio.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            
            // The OK result is the acknowledgement mark that CloseAudioAlarmIfAllCamerasOk and
            // CloseNetworkFailureAlarm check before closing the dialog themselves.
            alarmForm.DialogResult = DialogResult.OK;

            if (currentNotification is AudioAlarmStartedNotification)
            {
                // The camera stop calls run off the UI thread while the form is closing;
                // IsBackground keeps this short-lived thread from holding the process open.
                Thread thread = new Thread(StopAllAudioAlarms) { IsBackground = true };
                thread.Start();
            }
            else if (currentNotification is NetworkFailureAudioAlarmNotification)
            {
                StopAlarmPlayback();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmFormClosed(object sender, EventArgs e)
        {
            // Hack: be notified that the alarm form has been closed by the user
            if (!closingFromHide)
                NotificationManager.OnNotificationClosed();

            // Reset for every close, reported or not, so the next dialog's close is reported
            // normally.
            closingFromHide = false;

            // The same lock guards alarmForm in the Close* methods; the null check covers a dialog
            // that has already been torn down.
            lock (syncLock)
            {
                if (alarmForm == null)
                    return;

                // The Closed handler is removed before Dispose and the field is nulled, so later
                // Close* calls return early instead of touching a disposed form.
                alarmForm.Closed -= new EventHandler(OnAlarmFormClosed);
                alarmForm.Dispose();
                alarmForm = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBalloonTipClosed(object sender, EventArgs e)
        {
            // A balloon that closes on its own or is dismissed is reported as a closed
            // notification, as an alarm dialog is.
            NotificationManager.OnNotificationClosed();
            
            if (activateOnBalloonClose)
            {
                Activate();
                activateOnBalloonClose = false;
            }

            // The tray icon is hidden after each balloon and shown again by ShowBalloonIcon for
            // the next one.
            balloonIcon.Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBalloonTipClicked(object sender, EventArgs e)
        {
            // A click also ends the notification, so it is reported and the icon hidden just as
            // when the balloon closes.
            NotificationManager.OnNotificationClosed();
            balloonIcon.Visible = false;

            // With no links, a click only dismisses the balloon.
            if (currentNotification.Message.Links == null)
                return;

            // Only the first link is acted on, and its command runs only when CanExecute accepts
            // the same argument.
            LinkInfo link = currentNotification.Message.Links.First();

            if (link.Command.CanExecute(link.CommandArgs))
                link.Command.Execute(link.CommandArgs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHideNotificationRequested(object sender, EventArgs e)
        {
            // Taking syncLock keeps ShowAlarmForm and OnAlarmFormClosed from replacing or clearing
            // the dialog between the null check and the close.
            lock (syncLock)
            {
                if (alarmForm == null)
                    return;

                // The flag is set before the close starts, so OnAlarmFormClosed sees it even if
                // the close finishes inside CloseNotification; syncLock is re-entrant, so that
                // handler can take it again on the same thread.
                closingFromHide = true;
                alarmForm.CloseNotification();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowNotificationRequested(object sender, ShowNotificationRequestedEventArgs e)
        {
            // The notification is stored before the signal so the woken loop reads the new value;
            // if two arrive before the loop wakes, only the later one is handled.
            currentNotification = e.Notification;
            notificationSignal.Set();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAudioAlarmFailed(object sender, AudioAlarmFailedEventArgs e)
        {
            // A failed, stopped or completed audio alarm all lead to the same check, which closes
            // the dialog once no camera is still sounding.
            CloseAudioAlarmIfAllCamerasOk();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAudioAlarmStopped(object sender, EventArgs e)
        {
            CloseAudioAlarmIfAllCamerasOk();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAudioAlarmCompleted(object sender, EventArgs e)
        {
            CloseAudioAlarmIfAllCamerasOk();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartNotificationListener()
        {
            // The handlers are attached before Enabled is set, so requests made once notifications
            // are enabled reach this form.
            NotificationManager.ShowNotificationRequested += OnShowNotificationRequested;
            NotificationManager.HideCurrentNotificationRequested += OnHideNotificationRequested;
            NotificationManager.Enabled = true;

            // The signal starts unset, so the loop blocks until the first request; IsBackground
            // lets the process exit while the loop is waiting.
            notificationSignal = new AutoResetEvent(false);
            notificationThread = new Thread(NotificationLoop) { IsBackground = true };
            notificationThread.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotificationLoop()
        {
            // Loops for the life of the process; each pass handles the one notification that was
            // current when the thread woke.
            while (true)
            {
                notificationSignal.WaitOne();
                // Read once: another thread may store the next notification while this one is shown.
                Notification notification = currentNotification;

                // Alerts go to the alarm dialog on the UI thread; only the Alert and Notification
                // categories are handled, and others are passed over.
                if (notification.Category == NotificationCategory.Alert)
                {
                    ShowAlarmForm();
                }

                else if (notification.Category == NotificationCategory.Notification)
                {
                    // The balloon icon is created lazily, through Invoke so it is built on the UI
                    // thread, and only once the form has a handle and is not disposed.
                    if (balloonIcon == null && IsHandleCreated && !IsDisposed)
                        Invoke(new MethodInvoker(InitializeBalloonIcon));

                    // Invoke blocks this thread until ShowBalloonIcon has finished on the UI
                    // thread, so the icon is ready before its tip text is set.
                    if (IsHandleCreated)
                        Invoke(new MethodInvoker(ShowBalloonIcon));

                    if (balloonIcon != null)
                    {
                        // A Notification-category message is expected to be a LogEntry; its entry
                        // type picks the balloon icon and its description becomes the text.
                        balloonIcon.BalloonTipIcon = ToToolTipIcon(((LogEntry)notification.Message).EntryType);
                        balloonIcon.BalloonTipText = ((LogEntry)notification.Message).Description;
                    }

                    // In a multi-view preview another window, found by class name, is brought to
                    // the foreground, and this form is reactivated when the balloon closes.
                    if (IsPreviewMultiView())
                    {
                        IntPtr windowHandle = NativeMethods.FindWindow("GnnSJxxAY83fCnmNq3l.K75sjjxuwrBDdmls0pY", null);
                        NativeMethods.SetForegroundWindow(windowHandle);
                        activateOnBalloonClose = true;
                    }

                    // The balloon timeout is given in milliseconds, so a DisplayInterval of 5
                    // seconds becomes 5000.
                    if (balloonIcon != null)
                        balloonIcon.ShowBalloonTip((int)notification.DisplayInterval.TotalMilliseconds);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsPreviewMultiView()
        {
            // True for the Layout and Switching modes and false for every other mode.
            return layoutPanel.PlmMode == PlmMode.Layout || layoutPanel.PlmMode == PlmMode.Switching;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ToolTipIcon ToToolTipIcon(LogEntryType
                                                entryType)
        {
            // Maps the three log levels to the matching balloon icons; any other value throws.
            switch (entryType)
            {
                case LogEntryType.Information:
                    return ToolTipIcon.Info;

                case LogEntryType.Warning:
                    return ToolTipIcon.Warning;

                case LogEntryType.Error:
                    return ToolTipIcon.Error;

                default:
                    throw new ArgumentOutOfRangeException("entryType");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowAlarmForm()
        {
            // The loop thread calls this method, so it re-enters itself on the UI thread and waits
            // until that call has returned.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ShowAlarmForm));
                return;
            }

            lock (syncLock)
            {
                // Each alert gets a new dialog. Closed handles cleanup, and FormClosing records
                // the acknowledgement in OnAlarmFormClosing.
                alarmForm = new AlarmForm();
                alarmForm.Closed += OnAlarmFormClosed;
                alarmForm.FormClosing += OnAlarmFormClosing;

                // The theme is read from current settings for each alert, so a theme change
                // applies to the next dialog.
                ControlsTheme theme = ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.Theme;
                alarmForm.ShowNotification(currentNotification.Message, theme);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseAudioAlarmIfAllCamerasOk()
        {
            // Audio alarm events may be raised off the UI thread, so the check runs again on the
            // UI thread, where the dialog lives.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(CloseAudioAlarmIfAllCamerasOk));
                return;
            }

            lock (syncLock)
            {
                // Closes nothing unless a dialog exists, it shows exactly an
                // AudioAlarmStartedNotification (a subclass type does not match), and the user has
                // not already acknowledged it.
                if (alarmForm == null)
                    return;

                if (currentNotification.GetType() != typeof(AudioAlarmStartedNotification))
                    return;

                if (alarmForm.DialogResult == DialogResult.OK)
                    return;

                // Every camera must pass IsAudioNotPlaying; with no cameras All returns true, so
                // the dialog closes.
                bool allCamerasOk = Application.CameraManager.Cameras.All(IsAudioNotPlaying);
                
                if (allCamerasOk)
                    alarmForm.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseNetworkFailureAlarm()
        {
            // Same guards as the audio case, but for exactly NetworkFailureAudioAlarmNotification,
            // and without marshalling to the UI thread.
            lock (syncLock)
            {
                if (alarmForm == null)
                    return;

                if (currentNotification.GetType() != typeof(NetworkFailureAudioAlarmNotification))
                    return;

                // An already acknowledged dialog is left for the user's own close path to finish.
                if (alarmForm.DialogResult == DialogResult.OK)
                    return;
                else
                    alarmForm.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseNetworkUnavailableAlarm()
        {
            lock (syncLock)
            {
                // Unlike the other two Close* methods, this one does not check DialogResult, so a
                // matching dialog is closed even after acknowledgement.
                if (alarmForm == null)
                    return;

                if (currentNotification.GetType() != typeof(NetworkNotAvailableNotification))
                    return;

                alarmForm.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopAllAudioAlarms()
        {
            // Runs on the background thread started in OnAlarmFormClosing, after the closed dialog
            // may already have been cleared.
            if (currentNotification.GetType() != typeof(AudioAlarmStartedNotification))
                return;

            // Only cameras matching IsAudioPlayingOrPaused are stopped, and each of them must also
            // implement ICameraMethods for the cast to succeed.
            foreach (ICamera camera in Application.CameraManager.Cameras.Where(IsAudioPlayingOrPaused))
                ((ICameraMethods)camera).StopAudioAlarmAction();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ICamera GetActiveCamera()
        {
            // Returns the stored camera as it stands, without taking syncLock.
            return activeCamera;
        }
    }
}
