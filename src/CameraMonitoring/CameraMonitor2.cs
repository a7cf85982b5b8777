/*
 * Wraps each base raise of the audio alarm and broadcasting events with a localized camera event
 * log entry, and sometimes a queued notification, so every state change of an action is recorded.
 * StartAction and StopAction tag how the current broadcast was started or stopped. The start and
 * stop handlers read them to choose the log text and whether scheduled handling runs. Broadcast
 * stop and failure then reset StartAction to None. The StartBroadcasting and StopBroadcasting
 * overrides check or tag a request before passing it to the base class, and a watchdog timer runs
 * only while a broadcast is active.
 */
using AppEventLog;
using AppNotificationManager;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using DSUtilities.Net;
using FileUploader;
using FtpTransferCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using SecurityMonitorPro;
using SecurityMonitorPro.StringResource;
using ApplicationHost;
using Helpers;
using Monitoring2;
using Resources2;

namespace CameraMonitoring
{
    internal sealed partial class CameraMonitor2 : CameraMonitorBase
    {
        /// <summary>
        /// Watchdog timer, null until StartWatchdogTimer first runs; its Elapsed event goes to
        /// OnUnregisteredLimitTimerElapsed. It is started on broadcast start and stopped on
        /// broadcast stop or failure.
        /// </summary>
        private System.Timers.Timer folderCheckTimer;

        /// <summary>
        /// Cleared by StartBroadcasting just before the base start runs.
        /// </summary>
        private bool broadcastRestartPending;

        private CaptureStartReason captureStartReason;

        private bool hasCaptureStarted;

		/// <summary>
		/// Interval given to the watchdog timer; System.Timers.Timer reads it as milliseconds.
		/// </summary>
		private static readonly int CheckInterval;

		private static bool isConfirmationShown;

		private string broadcastUrl;

		private string lastNotificationText;

		private bool isFeatureEnabled;

		private bool captureFailureLogged;

		private IEnumerable<IUploadProfile> uploadProfiles;

		private readonly NetworkUtilities networkUtilities;

		private bool isFtpUploading;

		private IFtpClient ftpClient;

		private readonly AutoResetEvent connectionReadyEvent = new AutoResetEvent(false);

		private readonly List<LogLinkEntry> pendingLinkEntries = new List<LogLinkEntry>();

		private bool ftpUploadReset;

		private string ftpProfileId;

		private int retryCount;

		private EventHandler<EventArgs> startedHandler;

		private readonly object startedLock = new object();

		private EventHandler<EventArgs> stoppedHandler;

		private readonly object stoppedLock = new object();

		private EventHandler<BroadcastingEventArgs> scheduleActionStoppedHandler;

		private readonly object scheduleActionStoppedLock = new object();

		private EventHandler<EventArgs> pausedHandler;

		private readonly object pausedLock = new object();

		private EventHandler<EventArgs> resumedHandler;

		private readonly object resumedLock = new object();

		private EventHandler<BroadcastingEventArgs> scheduleActionCancelledHandler;

		private readonly object scheduleActionCancelledLock = new object();

		private EventHandler<EventArgs> resetHandler;

		private readonly object resetLock = new object();

		private EventHandler<BroadcastingEventArgs> scheduleActionExpiredHandler;

		private readonly object scheduleActionExpiredLock = new object();

		private EventHandler<EventArgs> restartedHandler;

		private readonly object restartedLock = new object();

		private bool isScheduleActive;

		private System.Timers.Timer scheduleTimer;

		private bool startRecordingAfterMonitoringStops;

		private bool autoStartSuppressed;

		private System.Timers.Timer diskCheckTimer;

		private volatile bool startMonitoringAfterRecordingStops;

		private ActionStartType pendingStartAction;

		/// <summary>
		/// True while a scheduled broadcast counts as running; broadcast failure and a
		/// capture-settings stop clear it before raising their schedule events.
		/// </summary>
		private bool scheduledBroadcastActive;

		private bool scheduledCaptureActive;

		private bool scheduledMonitoringActive;

		/// <summary>
		/// Set when a scheduled broadcast starts after a camera settings update and capture start.
		/// </summary>
		private bool broadcastPendingStart;

		private bool captureRestartPending;

		private bool scheduledMonitoringStarted;

		private ScheduleActionStopType lastScheduleStopType;

		/// <summary>
		/// Backing field for StopAction; StopBroadcasting sets it to Manual, and a capture-settings
		/// stop sets it to CaptureSettingsChanged.
		/// </summary>
		private ActionStopType stopAction;

		/// <summary>
		/// Backing field for StartAction; broadcast stop and failure reset it to None, so each new
		/// start must set it again.
		/// </summary>
		private ActionStartType startAction;

		private ActionStartType previousStartAction;

		private ActionStopType previousStopAction;

		private ActionStartType lastStartAction;

		private ActionStopType lastStopAction;

		private ActionStartType queuedStartAction;

		private ActionStopType queuedStopAction;

		private static Func<ITextLabelSettings, bool> removeTextLabelFilter;

		private static ThreadStart autoDeletionThreadStart;

		private static Func<ICamera, bool> cameraFilter;

		private static Func<IUploadProfile, string> firstProfileNameSelector;

		private static Func<IUploadProfile, string> fallbackProfileNameSelector;

		/// <summary>
		/// Raises the <see cref="AudioAlarmStartedEvent" /> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseAudioAlarmStartedEvent(EventArgs e)
        {
			// The base event is raised first, so subscribers see the start before the log entry
			// and the notification are produced.
			base.RaiseAudioAlarmStartedEvent(e);

			string eventLogEntry = string.Format(
				StringLookup.GetString(2220),
				Camera.Settings.DisplayName,
				Strings.MotionWasDetected,
				Strings.ActionAudioAlarmStarted);

			WriteEventLogEventArgs eventLogEntryArgs = new WriteEventLogEventArgs(CreateCameraLogEntry(eventLogEntry, LogEntryType.Info));

			RaiseWriteLogEntryEvent(eventLogEntryArgs);

			// Only the start of an audio alarm queues a user notification; the stop and completed
			// handlers write a log entry only.
			NotificationManager.QueueNotification(CreateAudioAlarmNotification());
		}

		/// <summary>
		/// Raises the <see cref="AudioAlarmStoppedEvent" /> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseAudioAlarmStoppedEvent(EventArgs e)
        {
			base.RaiseAudioAlarmStoppedEvent(e);

			string eventLogEntry = string.Format(
				StringLookup.GetString(2252),
				Camera.Settings.DisplayName,
				Strings.ActionAudioAlarmStoppedManually);

			WriteEventLogEventArgs eventLogEntryArgs = new WriteEventLogEventArgs(CreateCameraLogEntry(eventLogEntry, LogEntryType.Info));

			RaiseWriteLogEntryEvent(eventLogEntryArgs);
		}

		/// <summary>
		/// Raises the <see cref="AudioAlarmCompletedEvent" /> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseAudioAlarmCompletedEvent(EventArgs e)
        {
			// Runs before the base raise and before any Strings lookup in this handler.
			ApplyCurrentCulture();
			base.RaiseAudioAlarmCompletedEvent(e);

			string eventLogEntry = string.Format(
				StringLookup.GetString(2252),
				Camera.Settings.DisplayName,
				Strings.ActionAudioAlarmCompleted);

			WriteEventLogEventArgs eventLogEntryArgs = new WriteEventLogEventArgs(CreateCameraLogEntry(eventLogEntry, LogEntryType.Info));

			RaiseWriteLogEntryEvent(eventLogEntryArgs);
		}

		/// <summary>
		/// Raises the <see cref="AudioAlarmFailedEvent" /> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseAudioAlarmFailedEvent(AudioAlarmFailedEventArgs e)
        {
            base.RaiseAudioAlarmFailedEvent(e);

            // The first check wins: a message matching both substrings logs only the
            // audio-services entry, and a message matching neither gets no log entry beyond the
            // base raise.
            if (IsAudioDeviceUnavailable(e))
            {
                LogAudioAlarmNotStarted();
            }
            else if (IsSpeakersDisabledError(e))
            {
                LogSpeakersDisabled();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsAudioDeviceUnavailable(AudioAlarmFailedEventArgs e)
        {
            // Uses string.Contains, an ordinal, case-sensitive substring test. e.Exception must be
            // non-null, or the Message access throws.
            return e.Exception.Message.Contains(StringLookup.GetString(2274));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogAudioAlarmNotStarted()
        {
            var message = string.Format(  StringLookup.GetString(2352)
                                            , Camera.Settings.DisplayName
                                            , Strings.ActionAudioAlarmDidNotStart
                                            , Strings.PleaseEnableYour
                                            , Strings.AudioServices);
            // The link text is Strings.AudioServices, which is also one of the format arguments of
            // the message. The link carries an AudioServicesLinkCommand, and the entry is logged
            // as an error.
            LinkInfo displayAudioServicesLinkInfo = CreateLinkInfo(message, Strings.AudioServices, new AudioServicesLinkCommand(), null);
            var eventLogEntry = CreateCameraLogEvent(message, LogEntryType.Error, new List<LinkInfo> { displayAudioServicesLinkInfo });
            this.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(eventLogEntry));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsSpeakersDisabledError(AudioAlarmFailedEventArgs e)
        {
            // Same ordinal substring test as IsAudioDeviceUnavailable, against a different
            // looked-up string; e.Exception must be non-null.
            return e.Exception.Message.Contains(StringLookup.GetString(2392));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogSpeakersDisabled()
        {
            var message = string.Format(  StringLookup.GetString(2458)
                                            , this.Camera.Settings.DisplayName
                                            , Strings.ActionAudioAlarmDidNotStart
                                            , Strings.AudioDriversNotInstalled
                                            , Strings.Or
                                            , Strings.SpeakersDisabled);
            // The link text is Strings.SpeakersDisabled, also a format argument of the message, so
            // the entry points at audio playback settings.
            LinkInfo displayAudioTroubleshoot = CreateLinkInfo(message, Strings.SpeakersDisabled, new AudioPlaybackLinkCommand(), null);
            var eventLogEntry = CreateCameraLogEvent(message, LogEntryType.Error, new List<LinkInfo> { displayAudioTroubleshoot });
            this.RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(eventLogEntry));
        }

        /// <summary>
        /// Records how the current broadcast was stopped; RaiseBroadcastingStartedEvent reads it
        /// when StartAction is None.
        /// </summary>
        public ActionStopType StopAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return stopAction;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                stopAction = value;
            }
        }

        /// <summary>
        /// Records how the current broadcast was started; it drives the branches in the broadcast
        /// start, stop and failure handlers.
        /// </summary>
        public ActionStartType StartAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return startAction;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                startAction = value;
            }
        }

        /// <summary>
        /// Raises the <see cref="Cameras.ICameraAction.BroadcastingFailedEvent" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseBroadcastingFailedEvent(BroadcastingFailedEventArgs e)
        {
            ApplyCurrentCulture();

            // The watchdog stops before anything else, so it cannot fire while the failure is
            // being handled.
            StopWatchdogTimer();

            // A failed scheduled broadcast clears its active flag before RaiseRestarted runs. A
            // non-scheduled failure, or a scheduled one already cleared, skips this step.
            if(StartAction == ActionStartType.Scheduled && scheduledBroadcastActive)
            {
                scheduledBroadcastActive = false;
                RaiseRestarted();
            }


            base.RaiseBroadcastingFailedEvent(e);

            // Every failure is logged as an error with the camera display name, whatever the start
            // type.
            var eventLogEntry = CreateCameraLogEntry(string.Format(StringLookup.GetString(2508), this.Camera.Settings.DisplayName), LogEntryType.Error);
            WriteEventLogEventArgs eventLogEntryArgs = new WriteEventLogEventArgs(eventLogEntry);
            RaiseWriteLogEntryEvent(eventLogEntryArgs);

            // StartAction is reset last, after the base raise and the log entry, so both still see
            // the original start type.
            StartAction = ActionStartType.None;
        }

        /// <summary>
        /// Raises the <see cref="Cameras.ICameraAction.BroadcastingStoppedEvent" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseBroadcastingStoppedEvent(BroadcastingStoppedEventArgs e)
        {
            ApplyCurrentCulture();

            // Runs for every stop reason, including the reasons that reach no case below.
            StopWatchdogTimer();


            // Reasons without a case here write no log entry; they only stop the watchdog, raise
            // the base event and reset StartAction.
            switch (e.Reason)
            {
                case ReasonForStoppingBroadcasting.Default:
                case ReasonForStoppingBroadcasting.Manual:
                case ReasonForStoppingBroadcasting.Command:
                case ReasonForStoppingBroadcasting.Error:
                    // On a manual, commanded or error stop, only scheduled broadcasts go through HandleActionStop.
                    // None, ApplicationLaunch and Manual only log, and any other start type writes
                    // nothing here.
                    switch (StartAction)
                    {
                        case ActionStartType.None:
                        case ActionStartType.ApplicationLaunch:
                        case ActionStartType.Manual:
                            this.LogBroadcastingStopped();
                            break;
                        case ActionStartType.Scheduled:
                            this.HandleActionStop();
                            break;
                    }
                    break;
                // A broadcast stopped by a settings update is queued as BroadcastOnly through
                // AddActionToStartNextTime, and the stop is logged as info.
                case ReasonForStoppingBroadcasting.CameraSettingsUpdated:
                    this.AddActionToStartNextTime(CameraAction.BroadcastOnly);
                    var eventLogEntryArgs = new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Strings.BroadcastingSettinsChangedAndBroadcastingStoppedMessage, Camera.Settings.DisplayName), LogEntryType.Info));
                    RaiseWriteLogEntryEvent(eventLogEntryArgs);
                    break;
                case ReasonForStoppingBroadcasting.CaptureSettingsChanged:
                    // RaiseBroadcastingStartedEvent reads this value. When the next start has
                    // StartAction None, it then logs the BroadcastingStartedWithNewChangesMessage
                    // text instead of the generic started text.
                    this.StopAction = ActionStopType.CaptureSettingsChanged;
                    // The scheduled run is expired only when the CameraSettingsUpdated bit of
                    // DisabledConfirmationDialogs is clear. If that bit is set,
                    // scheduledBroadcastActive stays true and no schedule-expired event is raised.
                    if (this.StartAction == ActionStartType.Scheduled && ((int)SettingsProvider.GetInstance().GetSettings().GeneralSettings.DisabledConfirmationDialogs & (int)ConfirmationDialogs.CameraSettingsUpdated) != (int)ConfirmationDialogs.CameraSettingsUpdated)
                    {
                        this.scheduledBroadcastActive = false;
                        this.RaiseScheduleActionExpired(ScheduleActionStopType.CameraSettingsUpdated);
                    }
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Strings.CameraSettingsChangedAndBroadcastingStoppedMessage, this.Camera.Settings.DisplayName), LogEntryType.Info)));
                    break;
                case ReasonForStoppingBroadcasting.CameraVideoResolutionChanged:
                    var message = string.Format(StringLookup.GetString(2564), Camera.Settings.DisplayName, Strings.CameraVideoResolutionWasChanged, Strings.VideoBroadcastingWasStoppedMessage);
                    RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(message, LogEntryType.Info)));
                    break;
                case ReasonForStoppingBroadcasting.CaptureDeviceDisconnected:
                    // USB capture settings get the network-connection-failed text, and any other
                    // capture settings type gets the preview-failed text. Both are logged as info.
                    if (this.Settings.CaptureSettings is IUsbCameraCaptureSettings)
                    {
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Strings.NetworkConnectionFailedAndBroadcastingStoppedMessage, this.Camera.Settings.DisplayName), LogEntryType.Info)));
                    }
                    else
                    {
                        RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(CreateCameraLogEntry(string.Format(Strings.CameraPreviewFailedAndVideoBroadcastingStoppedMessage, this.Camera.Settings.DisplayName), LogEntryType.Info)));
                    }
                    break;
            }

            // The base stop event is raised after the log entry and any schedule event, and before
            // StartAction is reset.
            base.RaiseBroadcastingStoppedEvent(e);

            this.StartAction = ActionStartType.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseBroadcastingStartedEvent(BroadcastingStartedEventArgs e)
        {
            ApplyCurrentCulture();


            // The watchdog starts only when IsFeatureEnabled returns false; StartWatchdogTimer
            // does not restart a timer that is already running.
            if (!IsFeatureEnabled())
                StartWatchdogTimer();

            // Default text for any reason without a case below; ApplyCameraSettings,
            // CaptureStarted, None and CameraSettingsUpdatedAndCaptureStarted replace it.
            var logEntryText = string.Format(StringLookup.GetString(2592), Strings.VideoBroadcastingWasStarted, Strings.BroadcastingURL, e.BroadcastingUrl, Strings.OpenBroadcastingUrlInMediaPlayerMessage);

            switch (e.Reason)
            {
                case ReasonForStartingBroadcasting.ApplyCameraSettings:
                case ReasonForStartingBroadcasting.CaptureStarted:
                    logEntryText = string.Format(StringLookup.GetString(2592), Strings.BroadcastingWasStartedWithNewlyAppliedChanges, Strings.BroadcastingURL, e.BroadcastingUrl, Strings.OpenBroadcastingUrlInMediaPlayerMessage);
                    break;
                case ReasonForStartingBroadcasting.CameraSettingsUpdatedAndCaptureStarted:
                    // The text depends on how the broadcast was started. For example, a Manual
                    // start uses the started-manually text with the URL inside the
                    // open-in-media-player sentence, while ApplicationLaunch prefixes the
                    // previously-running-action text.
                    switch (this.StartAction)
                    {
                        case ActionStartType.None:
                            // After a CaptureSettingsChanged stop, a restart with no start type
                            // logs the new-changes text; any other stop type logs the generic
                            // started text with the URL appended.
                            var stopType = this.StopAction;
                            if (stopType == ActionStopType.CaptureSettingsChanged)
                            {
                                logEntryText = string.Format(StringLookup.GetString(2628), Strings.BroadcastingStartedWithNewChangesMessage, Strings.BroadcastingURL, e.BroadcastingUrl);
                            }
                            else
                            {
                                logEntryText = string.Format(StringLookup.GetString(2674), Strings.VideoBroadcastingWasStarted, Strings.BroadcastingURL) + e.BroadcastingUrl + StringLookup.GetString(2702) + Strings.OpenBroadcastingUrlInMediaPlayerMessage;
                            }
                            break;
                        case ActionStartType.Manual:
                            logEntryText = string.Format(StringLookup.GetString(2656), Strings.VideoBroadcastingWasStartedManually, string.Format(Strings.CameraManager_Open_Broadcasting_URL_in_Media_player, e.BroadcastingUrl));
                            break;
                        case ActionStartType.Scheduled:
                            // The pending-start flag is set and RaiseReset is raised before the
                            // scheduled-start text is built.
                            this.broadcastPendingStart = true;
                            this.RaiseReset();
                            logEntryText = string.Format(StringLookup.GetString(2674), Strings.ScheduledBroadcastingWasStarted, Strings.BroadcastingURL) + e.BroadcastingUrl + StringLookup.GetString(2694) + Strings.OpenBroadcastingUrlInMediaPlayerMessage;
                            break;
                        case ActionStartType.ApplicationLaunch:
                            logEntryText = string.Format(StringLookup.GetString(2708), Strings.PreviouslyRunningAction, Strings.VideoBroadcastingWasStarted, Strings.BroadcastingURL) + e.BroadcastingUrl + StringLookup.GetString(2694) + Strings.OpenBroadcastingUrlInMediaPlayerMessage;
                            break;
                        case ActionStartType.ApplicationRegistered:
                            logEntryText = string.Format(StringLookup.GetString(2628), Strings.BroadcastingStartedWithNewChangesMessage, Strings.BroadcastingURL, e.BroadcastingUrl);
                            break;
                    }
                    break;
                case ReasonForStartingBroadcasting.None:
                    logEntryText = string.Format(StringLookup.GetString(2674), Strings.VideoBroadcastingWasStarted, Strings.BroadcastingURL) + e.BroadcastingUrl + StringLookup.GetString(2694) + Strings.OpenBroadcastingUrlInMediaPlayerMessage;
                    break;
            }

            // Every variant is wrapped in the same outer format with the camera display name in
            // front.
            var message = string.Format(StringLookup.GetString(2252), Camera.Settings.DisplayName, logEntryText);
            // The broadcasting URL becomes a link: an OpenCameraSettingsAction plus an
            // OpenUrlAction for that URL.
            var eventLogEntry = CreateCameraLogEvent(message, LogEntryType.Info, new List<LinkInfo> { CreateLinkInfo(message, e.BroadcastingUrl, new OpenCameraSettingsAction(), new OpenUrlAction(e.BroadcastingUrl)) });
            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(eventLogEntry));

            // Every start type except Scheduled queues BroadcastOnly as the action to start next
            // time; scheduled broadcasts are left out.
            if (StartAction != ActionStartType.Scheduled) AddActionToStartNextTime(CameraAction.BroadcastOnly);

            // Unlike the audio alarm handlers, the base event is raised last, after the log entry
            // and the next-time bookkeeping.
            base.RaiseBroadcastingStartedEvent(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseBroadcastingIPAddressChangedEvent(BroadcastingIPAddressChangedEventArgs e)
        {
            ApplyCurrentCulture();


            // The base event is raised before the log entry that shows the new URL.
            base.RaiseBroadcastingIPAddressChangedEvent(e);

            var message = string.Format(StringLookup.GetString(2738), Camera.Settings.DisplayName, Strings.BroadcastingIPAddressChanged, e.BroadcastingUrl);
            // Same link pattern as the start entry: open camera settings plus open the new URL.
            var logEntry = CreateCameraLogEvent(message, LogEntryType.Info, new LinkInfo[] { CreateLinkInfo(message, e.BroadcastingUrl, new OpenCameraSettingsAction(), new OpenUrlAction(e.BroadcastingUrl)) });

            RaiseWriteLogEntryEvent(new WriteEventLogEventArgs(logEntry));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RaiseBroadcastingPortSwitchedEvent(BroadcastingPortSwitchedEventArgs e)
        {
            ApplyCurrentCulture();

            base.RaiseBroadcastingPortSwitchedEvent(e);

            // The invariant culture keeps the port number's formatting independent of the current
            // culture.
            var message = string.Format(CultureInfo.InvariantCulture,
                                          StringLookup.GetString(2766),
                                          this.Settings.DisplayName,
                                          Strings.BroadcastingPortConflictWasResolvedAutomatically,
                                          e.NewBroadcastingPort);

            var eventLogEntryArgs = new WriteEventLogEventArgs(this.CreateLogEntry(message));
            this.RaiseWriteLogEntryEvent(eventLogEntryArgs);
            // The notification carries the broadcasting IP address from settings and the port
            // chosen by the switch.
            NotificationManager.QueueNotification(CreatePortConflictNotification(this.Settings.BroadcastingSettings.BroadcastingIpAddress, e.NewBroadcastingPort));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void StartBroadcasting(ReasonForStartingBroadcasting e)
        {
            // Settings must be a CameraSettingsDecor, or the cast throws. A disabled camera shows
            // the purchase reminder and returns before StartAction is touched.
            if(((CameraSettingsDecor)this.Settings).Disabled)
            {
                DialogHelper.ShowPurchaseReminder(PurchaseReminderType.StartingActionsOnCameraDisabledDueToLicenseLimit);
                return;
            }

            // Returns without starting when IsActionLimitedInTrial returns false; StartAction
            // keeps its previous value.
            if (!IsActionLimitedInTrial()) return;
            
            // Set before the network check, so a start refused for lack of a network still leaves
            // StartAction as Manual.
            this.StartAction = ActionStartType.Manual;

            // NetworkInterface.GetIsNetworkAvailable is true when any network interface is up.
            // When it is false, a failure dialog is shown and the base start never runs.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                DialogHelper.ShowBroadcastStartFailure();
                return;
            }
                
            this.broadcastRestartPending = false;

            base.StartBroadcasting(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void StopBroadcasting(ReasonForStoppingBroadcasting e)
        {
            // Tags every stop request coming through this method as Manual, whatever reason is
            // passed, before the base stop runs.
            this.StopAction = ActionStopType.Manual;
            base.StopBroadcasting(e);            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartWatchdogTimer()
        {
            // The timer is created lazily, once, on the first broadcast start that needs it, and
            // keeps its handler and interval afterwards.
            if (this.folderCheckTimer == null)
            {
                this.folderCheckTimer = new System.Timers.Timer();
                this.folderCheckTimer.Elapsed += this.OnUnregisteredLimitTimerElapsed;
                this.folderCheckTimer.Interval = CheckInterval;
            }
            // Repeated broadcast-start events leave a running timer alone instead of starting it
            // again.
            if (this.folderCheckTimer.Enabled == false)
                this.folderCheckTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopWatchdogTimer()
        {
            // The null check covers stops and failures that arrive before any broadcast start has
            // created the timer.
            if (this.folderCheckTimer != null)
                if (this.folderCheckTimer.Enabled)
                    this.folderCheckTimer.Stop();
        }
    }
}
