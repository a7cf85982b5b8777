/*
 * Sits between one IGdipCamera and the rest of the program. The Camera setter attaches handlers to
 * the camera's events; each handler updates this monitor's own capture, monitoring, recording or
 * broadcasting status and re-raises the event through an overridable Raise...Event method.
 * Commands go to the camera and set only a Starting status first, because the final status comes
 * back through those handlers. When monitoring starts, a timer calls RunActions at the settings'
 * interval, unless the monitoring type is motion detection; in that case the camera's motion
 * events call it instead. RunActions starts the enabled actions: a timed recording, a burst of
 * photos, an audio alarm, an e-mail and a program launch. Timer callbacks run on thread-pool
 * threads, so the recording and photo state they share with the event handlers is guarded by
 * actionLock.
 */
namespace Monitoring2
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using AppEventLog;
    using AudioPlayerContract;
    using Cameras;
    using Cameras.AudioGrabber;
    using Cameras.Gdip;
    using Cameras.Settings;
    using MonitoringEvents;
    using SecurityMonitorPro;

    /// <summary>
    /// Watches one camera: relays the camera's events through overridable Raise...Event methods,
    /// keeps the state of capture, monitoring, recording and broadcasting, and on motion or at the
    /// monitoring interval runs the actions the camera's settings ask for (recording, photos, audio
    /// alarm, e-mail, launching a program).
    /// </summary>
    public abstract class CameraMonitorBase : ICamera
    {
        /// <summary>Time between the photos of a take-photo action.</summary>
        private static readonly TimeSpan PhotoInterval = TimeSpan.FromSeconds(1);

        /// <summary>How long a take-photo action takes photos.</summary>
        private static readonly TimeSpan PhotoDuration = TimeSpan.FromSeconds(3);

        /// <summary>
        /// Guards recordingTimer, isEventRecording, eventRecordingEnded and photoTimer. Timer
        /// callbacks and the camera's event handlers may change these at the same time.
        /// </summary>
        private readonly object actionLock = new object();
        private IGdipCamera camera;
        /// <summary>
        /// True while OnCameraRecordingFailed is attached to the camera, so SubscribeToRecorder
        /// attaches it at most once.
        /// </summary>
        private bool recorderSubscribed;
        /// <summary>
        /// The four status fields are set to Starting by commands and to their final values only by
        /// the camera event handlers below.
        /// </summary>
        private CaptureState captureStatus = CaptureState.None;
        private MonitoringState monitoringStatus = MonitoringState.Stopped;
        private RecordingState recordingStatus = RecordingState.None;
        private BroadcastingState broadcastingStatus = BroadcastingState.Stopped;
        /// <summary>
        /// A periodic timer calling RunActions(false). It exists only between a non-motion
        /// monitoring start and the monitoring stop or Dispose.
        /// </summary>
        private Timer intervalTimer;
        /// <summary>
        /// A one-shot timer that ends an event recording; RecordEvent pushes its due time back to
        /// lengthen the recording.
        /// </summary>
        private Timer recordingTimer;
        private Timer photoTimer;
        /// <summary>
        /// True while the current recording was started by RecordEvent. A manual recording leaves
        /// it false, so neither motion nor a monitoring stop touches that recording.
        /// </summary>
        private bool isEventRecording;
        /// <summary>
        /// Set by OnEventRecordingElapsed, so the next RecordingStopped from the camera is reported
        /// as RecordingCompleted instead.
        /// </summary>
        private bool eventRecordingEnded;
        /// <summary>
        /// Hands the reason from TakePhoto(reason) to OnCameraPhotoTaken, which puts it back into
        /// the event data.
        /// </summary>
        private PhotoCaptureReason nextPhotoReason = PhotoCaptureReason.Manual;
        /// <summary>
        /// Incremented with Interlocked from photo-timer callbacks and read when the action ends.
        /// </summary>
        private int photosTaken;
        /// <summary>
        /// Wall-clock time after which the next photo-timer tick ends the action instead of taking
        /// a photo.
        /// </summary>
        private DateTime photoActionEnd;
        /// <summary>
        /// Not null exactly while an alarm is sounding; IsAudioAlarmRunning and AudioPlayerState
        /// read it.
        /// </summary>
        private IAudioPlayer alarmPlayer;
        /// <summary>
        /// Set by StopAudioAlarmAction, so a completion from the stopped player neither replays it
        /// nor raises AudioAlarmCompleted.
        /// </summary>
        private bool alarmStopRequested;
        /// <summary>
        /// Created on the first e-mail action and kept until Dispose.
        /// </summary>
        private EmailAlertSender emailSender;

        /// <summary>Creates the monitor of a camera.</summary>
        protected CameraMonitorBase(IGdipCamera camera)
        {
            // Assigned through the property, so the setter attaches the event handlers.
            Camera = camera;
        }

        /// <summary>The camera's events, relayed.</summary>
        public event EventHandler<CaptureStartedEventArgs> CaptureStarted;
        /// <inheritdoc/>
        public event EventHandler<CaptureStoppedEventArgs> CaptureStopped;
        /// <inheritdoc/>
        public event EventHandler<CaptureFailedEventArgs> CaptureFailed;
        /// <inheritdoc/>
        public event EventHandler<MonitoringStartedEventArgs> MonitoringStarted;
        /// <inheritdoc/>
        public event EventHandler<MonitoringStoppedEventArgs> MonitoringStopped;
        /// <inheritdoc/>
        public event EventHandler<MotionDetectedEventArgs> MotionDetected;
        /// <inheritdoc/>
        public event EventHandler<RecordingStartedEventArgs> RecordingStarted;
        /// <inheritdoc/>
        public event EventHandler<RecordingStoppedEventArgs> RecordingStopped;
        /// <inheritdoc/>
        public event EventHandler<RecordingCompletedEventArgs> RecordingCompleted;
        /// <inheritdoc/>
        public event EventHandler<RecordingFailedEventArgs> RecordingFailed;
        /// <inheritdoc/>
        public event EventHandler<PhotoTakenEventArgs> PhotoTaken;
        /// <inheritdoc/>
        public event EventHandler<BroadcastingStartedEventArgs> BroadcastingStarted;
        /// <inheritdoc/>
        public event EventHandler<BroadcastingStoppedEventArgs> BroadcastingStopped;
        /// <inheritdoc/>
        public event EventHandler<BroadcastingFailedEventArgs> BroadcastingFailed;
        /// <inheritdoc/>
        public event EventHandler AudioAlarmStopped;
        /// <inheritdoc/>
        public event EventHandler AudioAlarmCompleted;
        /// <inheritdoc/>
        public event EventHandler<AudioAlarmFailedEventArgs> AudioAlarmFailed;

        /// <summary>
        /// Private, so handlers are added and removed only through AddWriteEventLogHandler and
        /// RemoveWriteEventLog.
        /// </summary>
        private event EventHandler<WriteEventLogEventArgs> WriteEventLog;

        /// <summary>Gets or sets the watched camera; setting it moves the event subscriptions.</summary>
        public IGdipCamera Camera
        {
            get
            {
                return camera;
            }
            protected set
            {
                // Assigning the camera already held returns early, so its handlers are never
                // attached twice.
                if (ReferenceEquals(camera, value))
                    return;
                // The old camera's handlers, including RecordingFailed, are detached before the
                // new camera's are attached.
                if (camera != null)
                    Subscribe(camera, false);
                camera = value;
                if (camera != null)
                    Subscribe(camera, true);
            }
        }

        /// <summary>Gets the camera's settings (the camera's own object).</summary>
        public ICameraSettings Settings => Camera.Settings;

        /// <inheritdoc/>
        public int CameraId => Settings.Id;

        /// <inheritdoc/>
        public int CamId => Settings.Id;

        /// <inheritdoc/>
        public CaptureState CaptureStatus => captureStatus;

        /// <inheritdoc/>
        public CaptureState AudioCaptureStatus => Camera.AudioCaptureStatus;

        /// <inheritdoc/>
        public MonitoringState MonitoringStatus => monitoringStatus;

        /// <inheritdoc/>
        public RecordingState RecordingStatus => recordingStatus;

        /// <inheritdoc/>
        public BroadcastingState BroadcastingStatus => broadcastingStatus;

        /// <summary>Gets why capture last failed.</summary>
        public Cameras.FrameGrabber.CaptureFailureReason CaptureFailureReason { get; private set; }

        /// <summary>Gets the state of the camera's audio, which plays while its audio alarm sounds.</summary>
        public Cameras.AudioPlayerState AudioPlayerState => IsAudioAlarmRunning ? Cameras.AudioPlayerState.PlayingAudio : Camera.AudioPlayerState;

        /// <inheritdoc/>
        public bool AudioPlaybackEnabled => Camera.AudioPlaybackEnabled;

        /// <inheritdoc/>
        public bool IsAudioAlarmRunning => alarmPlayer != null;

        /// <inheritdoc/>
        public Image PreviewFrame => Camera?.PreviewFrame;

        /// <summary>Adds a handler of the log entries this camera writes.</summary>
        public void AddWriteEventLogHandler(EventHandler<WriteEventLogEventArgs> handler)
        {
            WriteEventLog += handler;
        }

        /// <summary>Removes a handler added by <see cref="AddWriteEventLogHandler"/>.</summary>
        public void RemoveWriteEventLog(EventHandler<WriteEventLogEventArgs> handler)
        {
            WriteEventLog -= handler;
        }

        /// <inheritdoc/>
        public virtual void StartCapture()
        {
            // Only Starting is set here; OnCameraCaptureStarted or OnCameraCaptureFailed sets the
            // outcome when the camera reports it.
            captureStatus = CaptureState.Starting;
            Camera.StartCapture();
        }

        /// <inheritdoc/>
        public virtual void StopCapture()
        {
            Camera.StopCapture();
        }

        /// <summary>Starts monitoring; the camera reports motion from then on.</summary>
        public virtual void StartMonitoring()
        {
            // monitoringStatus changes only when the camera raises MonitoringStarted or
            // MonitoringStopped, not here.
            if (monitoringStatus == MonitoringState.Stopped)
                Camera.StartMonitoring();
        }

        /// <summary>Stops monitoring and the actions it started.</summary>
        public virtual void StopMonitoring()
        {
            if (monitoringStatus != MonitoringState.Stopped)
                Camera.StopMonitoring();
        }

        /// <summary>Starts recording until stopped.</summary>
        public virtual void StartRecording()
        {
            // Any recording in progress, manual or started by an event, makes this call do
            // nothing.
            if (recordingStatus != RecordingState.None)
                return;
            recordingStatus = RecordingState.Starting;
            // The failure handler is attached before the camera starts, so a failure reported
            // during the start is relayed.
            SubscribeToRecorder();
            Camera.StartRecording();
        }

        /// <inheritdoc/>
        public virtual void StopRecording()
        {
            // Also cancels an event recording's timer, so that recording is not stopped a second
            // time later.
            StopRecordingNow();
        }

        /// <summary>Takes one photo now.</summary>
        public virtual void TakePhoto()
        {
            TakePhoto(PhotoCaptureReason.Manual);
        }

        /// <inheritdoc/>
        public virtual void StartBroadcasting(ReasonForStartingBroadcasting reason)
        {
            // Unlike StopBroadcasting, this call does not check the current status.
            broadcastingStatus = BroadcastingState.Starting;
            Camera.StartBroadcasting(reason);
        }

        /// <inheritdoc/>
        public virtual void StopBroadcasting(ReasonForStoppingBroadcasting reason)
        {
            if (broadcastingStatus != BroadcastingState.Stopped)
                Camera.StopBroadcasting(reason);
        }

        /// <inheritdoc/>
        public void StopBroadcasting()
        {
            StopBroadcasting(ReasonForStoppingBroadcasting.Default);
        }

        /// <inheritdoc/>
        public virtual void ApplySettings(ICameraSettings settings)
        {
            Camera.ApplySettings(settings);
            // A running interval timer takes the new interval.
            if (intervalTimer != null)
                StartIntervalTimer();
        }

        /// <inheritdoc/>
        public void StopAudioAlarmAction()
        {
            // The local copy is used because EndAudioAlarm may clear alarmPlayer on another
            // thread.
            var player = alarmPlayer;
            if (player == null)
                return;
            // The flag is set before Stop, so a completion raised by the stopping player is
            // ignored.
            alarmStopRequested = true;
            player.Stop();
            EndAudioAlarm();
            RaiseAudioAlarmStoppedEvent(EventArgs.Empty);
        }

        /// <inheritdoc/>
        public void StartAudioPlayback()
        {
            Camera.StartAudioPlayback();
        }

        /// <inheritdoc/>
        public void StopAudioPlayback()
        {
            Camera.StopAudioPlayback();
        }

        /// <summary>Stops every action and lets go of the camera.</summary>
        public virtual void Dispose()
        {
            // The timers go first, so no tick starts a new action while the rest is torn down.
            DisposeTimer(ref intervalTimer);
            DisposeTimer(ref recordingTimer);
            DisposeTimer(ref photoTimer);
            StopAudioAlarmAction();
            emailSender?.Dispose();
            var old = Camera;
            // Setting null detaches every handler from the old camera before it is disposed.
            Camera = null;
            old?.Dispose();
        }

        /// <summary>Hands a log entry to the handlers added by AddWriteEventLogHandler.</summary>
        protected void RaiseWriteLogEntryEvent(WriteEventLogEventArgs e)
        {
            WriteEventLog?.Invoke(this, e);
        }

        /// <summary>Creates a warning entry of the event log.</summary>
        protected LogEntry CreateLogEntry(string message)
        {
            return new LogEntry { Description = message, EntryType = LogEntryType.Warning };
        }

        /// <summary>Creates an information entry of the event log.</summary>
        protected LogEntry CreateInfoLogEntry(string message)
        {
            return new LogEntry { Description = message, EntryType = LogEntryType.Information };
        }

        /// <summary>Stops relaying the failures of the current recording.</summary>
        protected void UnsubscribeFromRecorder()
        {
            // Detaches only when attached and a camera is present; the flag is cleared either way.
            if (recorderSubscribed && Camera != null)
                Camera.RecordingFailed -= OnCameraRecordingFailed;
            recorderSubscribed = false;
        }

        #region Raise...Event methods

        /// <summary>Raises CaptureStarted.</summary>
        protected virtual void RaiseCaptureStartedEvent(CaptureStartedEventArgs e) => CaptureStarted?.Invoke(this, e);

        /// <summary>Raises CaptureStopped.</summary>
        protected virtual void RaiseCaptureStoppedEvent(CaptureStoppedEventArgs e) => CaptureStopped?.Invoke(this, e);

        /// <summary>Raises CaptureFailed.</summary>
        protected virtual void RaiseCaptureFailedEvent(CaptureFailedEventArgs e) => CaptureFailed?.Invoke(this, e);

        /// <summary>Raises MonitoringStarted.</summary>
        protected virtual void RaiseMonitoringStartedEvent(MonitoringStartedEventArgs e) => MonitoringStarted?.Invoke(this, e);

        /// <summary>Raises MonitoringStopped.</summary>
        protected virtual void RaiseMonitoringStoppedEvent(MonitoringStoppedEventArgs e) => MonitoringStopped?.Invoke(this, e);

        /// <summary>Raises RecordingStarted.</summary>
        protected virtual void RaiseRecordingStartedEvent(RecordingStartedEventArgs e) => RecordingStarted?.Invoke(this, e);

        /// <summary>Raises RecordingStopped.</summary>
        protected virtual void RaiseRecordingStoppedEvent(RecordingStoppedEventArgs e) => RecordingStopped?.Invoke(this, e);

        /// <summary>Raises RecordingCompleted.</summary>
        protected virtual void RaiseRecordingCompletedEvent(RecordingCompletedEventArgs e) => RecordingCompleted?.Invoke(this, e);

        /// <summary>Raises RecordingFailed.</summary>
        protected virtual void RaiseRecordingFailedEvent(object sender, RecordingFailedEventArgs e) => RecordingFailed?.Invoke(sender, e);

        /// <summary>Raises PhotoTaken.</summary>
        protected virtual void RaisePhotoTakenEvent(PhotoTakenEventArgs e) => PhotoTaken?.Invoke(this, e);

        /// <summary>Raises BroadcastingStarted.</summary>
        protected virtual void RaiseBroadcastingStartedEvent(BroadcastingStartedEventArgs e) => BroadcastingStarted?.Invoke(this, e);

        /// <summary>Raises BroadcastingStopped.</summary>
        protected virtual void RaiseBroadcastingStoppedEvent(BroadcastingStoppedEventArgs e) => BroadcastingStopped?.Invoke(this, e);

        /// <summary>Raises BroadcastingFailed.</summary>
        protected virtual void RaiseBroadcastingFailedEvent(BroadcastingFailedEventArgs e) => BroadcastingFailed?.Invoke(this, e);

        /// <summary>Raises AudioAlarmStopped.</summary>
        protected virtual void RaiseAudioAlarmStoppedEvent(EventArgs e) => AudioAlarmStopped?.Invoke(this, e);

        /// <summary>Raises AudioAlarmCompleted.</summary>
        protected virtual void RaiseAudioAlarmCompletedEvent(EventArgs e) => AudioAlarmCompleted?.Invoke(this, e);

        /// <summary>Raises AudioAlarmFailed.</summary>
        protected virtual void RaiseAudioAlarmFailedEvent(AudioAlarmFailedEventArgs e) => AudioAlarmFailed?.Invoke(this, e);

        // The notices below have no subscribers outside the monitor; derived classes log them.

        /// <summary>Tells that the audio alarm started.</summary>
        protected virtual void RaiseAudioAlarmStartedEvent(EventArgs e) { }

        /// <summary>Tells that the broadcasting address changed.</summary>
        protected virtual void RaiseBroadcastingIPAddressChangedEvent(BroadcastingIPAddressChangedEventArgs e) { }

        /// <summary>Tells that broadcasting moved to another port.</summary>
        protected virtual void RaiseBroadcastingPortSwitchedEvent(BroadcastingPortSwitchedEventArgs e) { }

        /// <summary>Tells that live audio playback failed.</summary>
        protected virtual void RaiseAudioPlaybackFailedEvent(PlaybackFailedEventArgs e) { }

        /// <summary>Tells that audio capture failed.</summary>
        protected virtual void RaiseAudioCapturingFailedEvent(AudioCapturingFailedEventArgs e) { }

        /// <summary>Tells that a program is about to be launched.</summary>
        protected virtual void RaiseStartingLaunchProgramEvent(StartingLaunchProgramEventArgs e) { }

        /// <summary>Tells that a program could not be launched.</summary>
        protected virtual void RaiseLaunchProgramFailedEvent(LaunchProgramFailedEventArgs e) { }

        /// <summary>Tells that a folder is short of disk space.</summary>
        protected virtual void RaiseEncounteredLowDiscSpaceEvent(EncounteredLowDiscSpaceEventArgs e) { }

        /// <summary>Tells that an e-mail is about to be sent.</summary>
        protected virtual void RaiseStartingEmailNotificationEvent(StartingEmailNotificationEventArgs e) { }

        /// <summary>Tells that an e-mail was sent.</summary>
        protected virtual void RaiseEmailNotificationSentEvent(EmailNotificationSentEventArgs e) { }

        /// <summary>Tells that an e-mail could not be sent.</summary>
        protected virtual void RaiseEmailNotificationFailedEvent(EmailNotificationFailedEventArgs e) { }

        /// <summary>Tells that an e-mail action was stopped.</summary>
        protected virtual void RaiseEmailNotificationStoppedEvent(EmailNotificationStoppedEventArgs e) { }

        /// <summary>Tells that a take-photo action started.</summary>
        protected virtual void RaiseTakePhotoActionStartedEvent(TakePhotoActionStartedEventArgs e) { }

        /// <summary>Tells that a take-photo action was stopped early.</summary>
        protected virtual void RaiseTakePhotoActionStoppedEvent(TakePhotoActionStoppedEventArgs e) { }

        /// <summary>Tells that a take-photo action ran its full length.</summary>
        protected virtual void RaiseTakePhotoActionCompletedEvent(TakePhotoActionCompletedEventArgs e) { }

        /// <summary>Tells that a photo could not be taken.</summary>
        protected virtual void RaiseTakePhotoFailedEvent(TakePhotoFailedEventArgs e) { }

        #endregion

        #region Relay of the camera's events

        /// <summary>
        /// add attaches twelve handlers; the remove branch also detaches OnCameraRecordingFailed,
        /// which SubscribeToRecorder attaches separately.
        /// </summary>
        private void Subscribe(ICamera device, bool add)
        {
            if (add)
            {
                device.CaptureStarted += OnCameraCaptureStarted;
                device.CaptureStopped += OnCameraCaptureStopped;
                device.CaptureFailed += OnCameraCaptureFailed;
                device.MonitoringStarted += OnCameraMonitoringStarted;
                device.MonitoringStopped += OnCameraMonitoringStopped;
                device.MotionDetected += OnCameraMotionDetected;
                device.RecordingStarted += OnCameraRecordingStarted;
                device.RecordingStopped += OnCameraRecordingStopped;
                device.PhotoTaken += OnCameraPhotoTaken;
                device.BroadcastingStarted += OnCameraBroadcastingStarted;
                device.BroadcastingStopped += OnCameraBroadcastingStopped;
                device.BroadcastingFailed += OnCameraBroadcastingFailed;
                return;
            }
            device.CaptureStarted -= OnCameraCaptureStarted;
            device.CaptureStopped -= OnCameraCaptureStopped;
            device.CaptureFailed -= OnCameraCaptureFailed;
            device.MonitoringStarted -= OnCameraMonitoringStarted;
            device.MonitoringStopped -= OnCameraMonitoringStopped;
            device.MotionDetected -= OnCameraMotionDetected;
            device.RecordingStarted -= OnCameraRecordingStarted;
            device.RecordingStopped -= OnCameraRecordingStopped;
            device.RecordingFailed -= OnCameraRecordingFailed;
            device.PhotoTaken -= OnCameraPhotoTaken;
            device.BroadcastingStarted -= OnCameraBroadcastingStarted;
            device.BroadcastingStopped -= OnCameraBroadcastingStopped;
            device.BroadcastingFailed -= OnCameraBroadcastingFailed;
            // Cleared so that after a camera change, SubscribeToRecorder attaches the handler to
            // the new camera.
            recorderSubscribed = false;
        }

        private void SubscribeToRecorder()
        {
            if (recorderSubscribed)
                return;
            Camera.RecordingFailed += OnCameraRecordingFailed;
            recorderSubscribed = true;
        }

        private void OnCameraCaptureStarted(object sender, CaptureStartedEventArgs e)
        {
            captureStatus = CaptureState.Started;
            // A successful start clears the reason left by an earlier failure.
            CaptureFailureReason = default(Cameras.FrameGrabber.CaptureFailureReason);
            RaiseCaptureStartedEvent(e);
        }

        private void OnCameraCaptureStopped(object sender, CaptureStoppedEventArgs e)
        {
            captureStatus = CaptureState.Stopped;
            RaiseCaptureStoppedEvent(e);
        }

        private void OnCameraCaptureFailed(object sender, CaptureFailedEventArgs e)
        {
            captureStatus = CaptureState.Failed;
            CaptureFailureReason = e.FailureReason;
            RaiseCaptureFailedEvent(e);
        }

        private void OnCameraMonitoringStarted(object sender, MonitoringStartedEventArgs e)
        {
            monitoringStatus = MonitoringState.Started;
            // Every monitoring type other than MotionDetection runs the actions on the interval
            // timer; MotionDetection runs them from OnCameraMotionDetected.
            if (Settings.MonitoringSettings.MonitoringType != MonitoringType.MotionDetection)
                StartIntervalTimer();
            RaiseMonitoringStartedEvent(e);
        }

        private void OnCameraMonitoringStopped(object sender, MonitoringStoppedEventArgs e)
        {
            // Disposing the timer first keeps new interval ticks from starting actions during the
            // teardown.
            DisposeTimer(ref intervalTimer);
            // The actions monitoring started end with it.
            if (isEventRecording)
                StopRecordingNow();
            StopPhotoAction(false);
            StopAudioAlarmAction();
            emailSender?.Stop();
            // Stopped is set only after the teardown; OnAlarmPlaybackCompleted reads this field to
            // decide whether to loop.
            monitoringStatus = MonitoringState.Stopped;
            RaiseMonitoringStoppedEvent(e);
        }

        private void OnCameraMotionDetected(object sender, MotionDetectedEventArgs e)
        {
            // Raised directly, with no virtual Raise method for derived classes to override.
            MotionDetected?.Invoke(this, e);
            // Motion during the interval-based monitoring types, or while monitoring is stopped,
            // is relayed but starts no actions.
            if (monitoringStatus != MonitoringState.Stopped && Settings.MonitoringSettings.MonitoringType == MonitoringType.MotionDetection)
                RunActions(true);
        }

        private void OnCameraRecordingStarted(object sender, RecordingStartedEventArgs e)
        {
            recordingStatus = RecordingState.Started;
            RaiseRecordingStartedEvent(e);
        }

        private void OnCameraRecordingStopped(object sender, RecordingStoppedEventArgs e)
        {
            // A recording ended for any reason returns the status to None, so a later
            // StartRecording or RecordEvent may start again.
            recordingStatus = RecordingState.None;
            bool completed;
            lock (actionLock)
            {
                // The flag is read and cleared under the lock together with the event state, so
                // one stop is reported once.
                completed = eventRecordingEnded;
                eventRecordingEnded = false;
                isEventRecording = false;
                DisposeTimer(ref recordingTimer);
            }
            // An event recording whose timer ran out gives RecordingCompleted; a stop by
            // StopRecording or by the end of monitoring gives RecordingStopped.
            if (completed)
                RaiseRecordingCompletedEvent(new RecordingCompletedEventArgs(e.RecordingFileFullName));
            else
                RaiseRecordingStoppedEvent(e);
        }

        private void OnCameraRecordingFailed(object sender, RecordingFailedEventArgs e)
        {
            recordingStatus = RecordingState.None;
            lock (actionLock)
            {
                // A failed recording drops its event timer, so a later elapse does not call
                // StopRecording.
                DisposeTimer(ref recordingTimer);
                isEventRecording = false;
            }
            // The monitor, not the camera, is passed as sender.
            RaiseRecordingFailedEvent(this, e);
        }

        private void OnCameraPhotoTaken(object sender, PhotoTakenEventArgs e)
        {
            // The camera takes every photo as a manual one; the reason of the photo asked for is
            // put back here.
            var reason = nextPhotoReason;
            // Reset so that a photo the camera reports without a TakePhoto call here is reported
            // as Manual.
            nextPhotoReason = PhotoCaptureReason.Manual;
            RaisePhotoTakenEvent(new PhotoTakenEventArgs(e.FileFullName, reason));
        }

        private void OnCameraBroadcastingStarted(object sender, BroadcastingStartedEventArgs e)
        {
            broadcastingStatus = BroadcastingState.Started;
            RaiseBroadcastingStartedEvent(e);
        }

        private void OnCameraBroadcastingStopped(object sender, BroadcastingStoppedEventArgs e)
        {
            broadcastingStatus = BroadcastingState.Stopped;
            RaiseBroadcastingStoppedEvent(e);
        }

        private void OnCameraBroadcastingFailed(object sender, BroadcastingFailedEventArgs e)
        {
            broadcastingStatus = BroadcastingState.Failed;
            RaiseBroadcastingFailedEvent(e);
        }

        #endregion

        #region Actions

        private void StartIntervalTimer()
        {
            // Interval is in seconds and at least 1: a value of 0 or a negative value gives 1 s,
            // and 15 gives 15 s. The first tick comes after one full period, not at once.
            var period = TimeSpan.FromSeconds(Math.Max(1, Settings.MonitoringSettings.Interval));
            DisposeTimer(ref intervalTimer);
            intervalTimer = new Timer(state => RunActions(false), null, period, period);
        }

        /// <summary>Runs the actions the monitoring settings enable, for motion or the interval.</summary>
        private void RunActions(bool onMotion)
        {
            var monitoring = Settings.MonitoringSettings;
            // The low-space notice only informs; the actions below still run.
            if (ValidationInformation.EnableLowDiscSpaceNotificationToBeTriggered
                && GetFreeSpace(Settings.RecordingFolder) < ValidationInformation.LowDiscSpaceNotificationUpperLimit)
                RaiseEncounteredLowDiscSpaceEvent(new EncounteredLowDiscSpaceEventArgs(Settings.RecordingFolder));
            if (monitoring.EnableVideoRecording)
                RecordEvent();
            if (monitoring.EnableTakePhoto)
                StartPhotoAction(onMotion);
            if (monitoring.EnableAudioAlarm)
                StartAudioAlarm();
            if (monitoring.EnableEmailNotification)
                SendEmail(onMotion ? EmailType.Alert : EmailType.Periodic);
            if (monitoring.EnableLaunchProgram)
                LaunchProgram();
        }

        /// <summary>Records for the recording duration; a new event while recording lengthens it.</summary>
        private void RecordEvent()
        {
            // Duration in seconds, at least 1, as with the interval.
            var duration = TimeSpan.FromSeconds(Math.Max(1, Settings.RecordingSettings.RecordingDuration));
            lock (actionLock)
            {
                // A recording running that was not started by an event, such as a manual one, is
                // left alone and this event records nothing.
                if (recordingStatus != RecordingState.None && !isEventRecording)
                    return;
                isEventRecording = true;
                // A timer that already exists means an event recording is running, so its end is
                // moved instead of starting again. For example, with a 30 s duration and motion 20
                // s into the recording, it now ends about 50 s after it began.
                if (recordingTimer != null)
                {
                    recordingTimer.Change(duration, Timeout.InfiniteTimeSpan);
                    return;
                }
                // A one-shot timer: the infinite period means it fires once.
                recordingTimer = new Timer(OnEventRecordingElapsed, null, duration, Timeout.InfiniteTimeSpan);
            }
            // The camera is called outside the lock, so its events may run handlers that take the
            // lock without waiting.
            recordingStatus = RecordingState.Starting;
            SubscribeToRecorder();
            Camera.StartRecording();
        }

        private void StopRecordingNow()
        {
            lock (actionLock)
            {
                // The timer is dropped before the camera stops, so OnEventRecordingElapsed cannot
                // stop the recording again or mark it completed.
                DisposeTimer(ref recordingTimer);
                isEventRecording = false;
            }
            // Nothing is sent to the camera when no recording is running.
            if (recordingStatus != RecordingState.None)
                Camera.StopRecording();
        }

        private void OnEventRecordingElapsed(object state)
        {
            lock (actionLock)
            {
                DisposeTimer(ref recordingTimer);
                // Returns when StopRecordingNow or a failure already ended the event recording.
                if (!isEventRecording)
                    return;
                // Marks the stop as timed, so OnCameraRecordingStopped raises RecordingCompleted.
                eventRecordingEnded = true;
            }
            Camera.StopRecording();
        }

        private void StartPhotoAction(bool onMotion)
        {
            lock (actionLock)
            {
                // A trigger during a running photo action is ignored; it neither restarts the
                // action nor lengthens it.
                if (photoTimer != null)
                    return;
                photosTaken = 0;
                photoActionEnd = DateTime.Now + PhotoDuration;
                // The state argument carries onMotion to each tick, and the zero due time takes
                // the first photo at once. With a 1 s interval and a 3 s duration, ticks near 0, 1
                // and 2 s take photos, and the first tick at or past 3 s ends the action.
                photoTimer = new Timer(OnPhotoTimer, onMotion, TimeSpan.Zero, PhotoInterval);
            }
            RaiseTakePhotoActionStartedEvent(new TakePhotoActionStartedEventArgs(PhotoInterval, PhotoDuration,
                onMotion ? ReasonOfStartingTakePhotoAction.MotionDetected : ReasonOfStartingTakePhotoAction.TakingPhotoAndRecordingInterval));
        }

        private void OnPhotoTimer(object state)
        {
            if (DateTime.Now >= photoActionEnd)
            {
                StopPhotoAction(true);
                return;
            }
            // Counts only the photos whose folder checks passed and that were handed to the
            // camera.
            if (TakePhoto((bool)state ? PhotoCaptureReason.MotionTriggered : PhotoCaptureReason.Interval))
                Interlocked.Increment(ref photosTaken);
        }

        private void StopPhotoAction(bool completed)
        {
            lock (actionLock)
            {
                // The lock and the null check let only one caller, either the timer's completion
                // or the stop at the end of monitoring, raise the ending event.
                if (photoTimer == null)
                    return;
                DisposeTimer(ref photoTimer);
            }
            if (completed)
                RaiseTakePhotoActionCompletedEvent(new TakePhotoActionCompletedEventArgs(photosTaken));
            else
                RaiseTakePhotoActionStoppedEvent(new TakePhotoActionStoppedEventArgs(photosTaken));
        }

        /// <summary>Takes a photo into the media folder after checking the folder.</summary>
        private bool TakePhoto(PhotoCaptureReason reason)
        {
            var folder = Settings.RecordingFolder;
            TakePhotoFailureReason? failure = null;
            try
            {
                // Creates a missing folder and does nothing if the folder exists; its exceptions
                // map to the failure reasons below.
                Directory.CreateDirectory(folder);
                // Photos use the lower free-space limit, while the notice in RunActions uses the
                // upper one.
                if (GetFreeSpace(folder) < ValidationInformation.LowDiscSpaceNotificationLowerLimit)
                    failure = TakePhotoFailureReason.NoDiskSpaceForMediaFolder;
            }
            catch (UnauthorizedAccessException)
            {
                failure = TakePhotoFailureReason.MediaFolderPermissionDenied;
            }
            catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is NotSupportedException)
            {
                // Paths beginning with two backslashes or two slashes are reported as an
                // unreachable network folder; all other paths are reported as an unavailable
                // folder.
                failure = IsNetworkPath(folder) ? TakePhotoFailureReason.RouteMediaFolderUnavailable : TakePhotoFailureReason.MediaFolderUnavailable;
            }
            if (failure != null)
            {
                RaiseTakePhotoFailedEvent(new TakePhotoFailedEventArgs(failure.Value));
                return false;
            }
            // Set before the camera call, so OnCameraPhotoTaken finds the reason when the camera
            // reports the photo.
            nextPhotoReason = reason;
            Camera.TakePhoto();
            return true;
        }

        private void StartAudioAlarm()
        {
            // Only one alarm sounds at a time; a trigger while it plays is ignored.
            if (alarmPlayer != null)
                return;
            var player = DSPlayerBasedAudioPlayer.Factory.Instance.CreateAudioPlayer();
            try
            {
                player.Open(Settings.AudioAlarmSettings.AudioFilePath);
            }
            catch (Exception ex)
            {
                // A player that fails to open is disposed and never stored, so the alarm counts as
                // not running.
                player.Dispose();
                RaiseAudioAlarmFailedEvent(new AudioAlarmFailedEventArgs(ex));
                return;
            }
            alarmStopRequested = false;
            alarmPlayer = player;
            // The handler is attached before Play, so the first completion is not missed.
            player.PlaybackCompleted += OnAlarmPlaybackCompleted;
            player.Play();
            RaiseAudioAlarmStartedEvent(EventArgs.Empty);
        }

        private void OnAlarmPlaybackCompleted(object sender, EventArgs e)
        {
            if (alarmStopRequested)
                return;
            // Looping continues only while monitoring is not stopped; the same player is replayed.
            if (Settings.AudioAlarmSettings.Loop && monitoringStatus != MonitoringState.Stopped)
            {
                ((IAudioPlayer)sender).Play();
                return;
            }
            EndAudioAlarm();
            RaiseAudioAlarmCompletedEvent(EventArgs.Empty);
        }

        private void EndAudioAlarm()
        {
            // Interlocked.Exchange lets only one caller, either a stop or the completion, close
            // and dispose the player.
            var player = Interlocked.Exchange(ref alarmPlayer, null);
            if (player == null)
                return;
            player.PlaybackCompleted -= OnAlarmPlaybackCompleted;
            player.Close();
            player.Dispose();
        }

        /// <summary>Sends the e-mail of the e-mail settings, with a picture of the frame that raised it.</summary>
        private void SendEmail(EmailType emailType)
        {
            // The sender's events are forwarded once, when it is created.
            if (emailSender == null)
            {
                emailSender = new EmailAlertSender();
                emailSender.EmailSent += (sender, e) => RaiseEmailNotificationSentEvent(e);
                emailSender.EmailFailed += (sender, e) => RaiseEmailNotificationFailedEvent(e);
                emailSender.EmailStopped += (sender, e) => RaiseEmailNotificationStoppedEvent(e);
            }
            // A trigger while an e-mail is still sending is dropped.
            if (emailSender.IsSending)
                return;
            RaiseStartingEmailNotificationEvent(new StartingEmailNotificationEventArgs(emailType));
            var body = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}: {1}", Settings.DisplayName, DateTime.Now);
            string picture = null;
            // A frame is taken only when AttachMedia is set. It is saved as a JPEG in the temp
            // folder, one file per camera; camera 3 gives camera3.jpg, and that file is
            // overwritten each time. The using block disposes the frame. picture stays null when
            // there is no frame, so no file is passed.
            using (var frame = Settings.EmailSettings.AttachMedia ? Camera.PreviewFrame : null)
                frame?.Save(picture = Path.Combine(Path.GetTempPath(), "camera" + CameraId + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
            emailSender.Send(Settings.EmailSettings, emailType, body, picture);
        }

        private void LaunchProgram()
        {
            var launch = Settings.LaunchProgramSettings;
            RaiseStartingLaunchProgramEvent(new StartingLaunchProgramEventArgs(launch.ProgramName, launch.Parameters));
            try
            {
                // UseShellExecute is false, so ProgramName is started as an executable rather than
                // opened through the shell. Null parameters become empty. The returned Process is
                // disposed at once, and the monitor does not wait for the program.
                Process.Start(new ProcessStartInfo(launch.ProgramName, launch.Parameters ?? string.Empty) { UseShellExecute = false })?.Dispose();
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is InvalidOperationException || ex is FileNotFoundException)
            {
                RaiseLaunchProgramFailedEvent(new LaunchProgramFailedEventArgs(launch.ProgramName));
            }
        }

        #endregion

        /// <summary>Free space on the file system that holds the folder.</summary>
        private static ulong GetFreeSpace(string folder) => DSUtilities.IO.IOFactory.Instance.CreateDirectoryValidator().GetFreeDiskSpace(folder);

        private static bool IsNetworkPath(string path)
        {
            // A null path counts as local.
            return path != null && (path.StartsWith(@"\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal));
        }

        /// <summary>
        /// The timer is taken by ref so that the field itself becomes null; a null timer is
        /// skipped.
        /// </summary>
        private static void DisposeTimer(ref Timer timer)
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
