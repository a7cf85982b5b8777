// Stand-in for the camera device (DirectShow/IP camera capture, motion detector, video encoder,
// broadcaster). An IP camera's frames come from an HTTP GET of the URL in its capture settings;
// a USB camera draws its own frame (device name and time). Motion is the share of changed pixels
// between two frames against the monitoring sensitivity; while it lasts, the preview marks it as the
// monitoring settings choose (border, changed area outlined or filled). Recording writes the frames
// to a file in the recording folder, a photo is a JPEG, broadcasting serves the latest frames over HTTP.
namespace Cameras.Gdip
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading;
    using Cameras.FrameGrabber;
    using Cameras.Settings;
    using FrameRecorder;

    /// <summary>A camera device made of an HTTP frame source (or a drawn frame) and GDI+.</summary>
    internal sealed class StandInCamera : IGdipCamera
    {
        /// <summary>Frames are compared at this size.</summary>
        private static readonly Size MotionGrid = new Size(64, 48);

        /// <summary>A pixel counts as changed when a colour channel moves by more than this.</summary>
        private const int PixelThreshold = 32;

        private readonly object frameLock = new object();
        private readonly RecorderFactory recorderFactory;
        private ICameraSettings settings;
        private Thread captureThread;
        private volatile bool captureRunning;
        private Bitmap latestFrame;
        private Bitmap previousGrid;
        private List<Point> motionCells;
        private DateTime motionSuppressedUntil;
        private volatile bool monitoring;
        private FrameFileRecorder recorder;
        private FrameBroadcaster broadcaster;

        public StandInCamera(ICameraSettings settings, RecorderFactory recorderFactory)
        {
            this.settings = settings;
            this.recorderFactory = recorderFactory;
        }

        public event EventHandler<CaptureStartedEventArgs> CaptureStarted;
        public event EventHandler<CaptureStoppedEventArgs> CaptureStopped;
        public event EventHandler<CaptureFailedEventArgs> CaptureFailed;
        public event EventHandler<MonitoringStartedEventArgs> MonitoringStarted;
        public event EventHandler<MonitoringStoppedEventArgs> MonitoringStopped;
        public event EventHandler<MotionDetectedEventArgs> MotionDetected;
        public event EventHandler<RecordingStartedEventArgs> RecordingStarted;
        public event EventHandler<RecordingStoppedEventArgs> RecordingStopped;
        public event EventHandler<RecordingCompletedEventArgs> RecordingCompleted;
        public event EventHandler<RecordingFailedEventArgs> RecordingFailed;
        public event EventHandler<PhotoTakenEventArgs> PhotoTaken;
        public event EventHandler<BroadcastingStartedEventArgs> BroadcastingStarted;
        public event EventHandler<BroadcastingStoppedEventArgs> BroadcastingStopped;
        public event EventHandler<BroadcastingFailedEventArgs> BroadcastingFailed;
        public event EventHandler AudioAlarmStopped;
        public event EventHandler AudioAlarmCompleted;
        public event EventHandler<AudioAlarmFailedEventArgs> AudioAlarmFailed;

        public ICameraSettings Settings => settings;

        public int CameraId => settings.Id;

        public int CamId => settings.Id;

        public CaptureState CaptureStatus { get; private set; } = CaptureState.None;

        /// <summary>No audio device is captured.</summary>
        public CaptureState AudioCaptureStatus => CaptureState.None;

        public MonitoringState MonitoringStatus => monitoring ? MonitoringState.Started : MonitoringState.Stopped;

        public RecordingState RecordingStatus => recorder != null ? RecordingState.Started : RecordingState.None;

        public BroadcastingState BroadcastingStatus => broadcaster != null ? BroadcastingState.Started : BroadcastingState.Stopped;

        public AudioPlayerState AudioPlayerState => AudioPlayerState.None;

        public bool AudioPlaybackEnabled => false;

        public bool IsAudioAlarmRunning => false;

        public Image PreviewFrame
        {
            get
            {
                lock (frameLock)
                    return latestFrame == null ? null : Highlight(new Bitmap(latestFrame), motionCells, settings.MonitoringSettings);
            }
        }

        public void StartCapture()
        {
            StartCapture(CaptureStartReason.User);
        }

        public void StopCapture()
        {
            StopCapture(CaptureStopReason.User);
        }

        public void StartMonitoring()
        {
            if (monitoring)
                return;
            monitoring = true;
            MonitoringStarted?.Invoke(this, new MonitoringStartedEventArgs(MonitoringStartReason.Started));
        }

        public void StopMonitoring()
        {
            if (!monitoring)
                return;
            monitoring = false;
            MonitoringStopped?.Invoke(this, new MonitoringStoppedEventArgs(MonitoringStopReason.None));
        }

        /// <summary>Opens a recording file in the recording folder; frames are appended as they come.</summary>
        public void StartRecording()
        {
            if (recorder != null)
                return;
            var recordingSettings = settings.RecordingSettings;
            var prefix = recordingSettings.IsToUseCameraName ? settings.DisplayName + recordingSettings.FileNamePrefix : recordingSettings.FileNamePrefix;
            var path = Path.Combine(settings.RecordingFolder, prefix + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff", CultureInfo.InvariantCulture) + FrameFileRecorder.Extension);
            try
            {
                Directory.CreateDirectory(settings.RecordingFolder);
                var opened = recorderFactory.CreateRecorder(path);
                lock (frameLock)
                    recorder = opened;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                var reason = ex is UnauthorizedAccessException || ex is DirectoryNotFoundException ? RecordingFailureReason.NetworkLocationNotAccessible
                    : IsDiskFull(ex) ? RecordingFailureReason.NoSpaceOnDevice : RecordingFailureReason.FailedToOpenMediaFile;
                RecordingFailed?.Invoke(this, new RecordingFailedEventArgs(reason));
                return;
            }
            RecordingStarted?.Invoke(this, new RecordingStartedEventArgs(RecordingStartReason.Manual));
            lock (frameLock)
                if (latestFrame != null)
                    WriteFrame(latestFrame);
        }

        public void StopRecording()
        {
            StopRecording(RecordingStopReason.None);
        }

        /// <summary>Writes the latest frame as a JPEG of the photo settings' quality into the recording folder.</summary>
        public void TakePhoto()
        {
            var path = Path.Combine(settings.RecordingFolder, settings.PhotoSettings.FileNamePrefix + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff", CultureInfo.InvariantCulture) + ".jpg");
            lock (frameLock)
            {
                if (latestFrame == null)
                    return;
                Directory.CreateDirectory(settings.RecordingFolder);
                var persister = ImageManager.Factory.Instance.CreateImagePersister();
                persister.Quality = settings.PhotoSettings.JpegQuality;
                persister.Save(latestFrame, path, latestFrame.Size, false);
            }
            PhotoTaken?.Invoke(this, new PhotoTakenEventArgs(path, PhotoCaptureReason.Manual));
        }

        /// <summary>Serves the latest frames on the broadcasting address and port.</summary>
        public void StartBroadcasting(ReasonForStartingBroadcasting reason)
        {
            if (broadcaster != null)
                return;
            var broadcasting = settings.BroadcastingSettings;
            var host = string.IsNullOrEmpty(broadcasting.BroadcastingIpAddress) ? "localhost" : broadcasting.BroadcastingIpAddress;
            var url = string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/", host, broadcasting.Port);
            try
            {
                broadcaster = new FrameBroadcaster(url, () => PreviewFrame, () => settings.BroadcastingSettings);
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is System.Net.Sockets.SocketException || ex is ArgumentException || ex is InvalidOperationException)
            {
                BroadcastingFailed?.Invoke(this, new BroadcastingFailedEventArgs());
                return;
            }
            BroadcastingStarted?.Invoke(this, new BroadcastingStartedEventArgs(url, reason));
        }

        public void StopBroadcasting(ReasonForStoppingBroadcasting reason)
        {
            var old = Interlocked.Exchange(ref broadcaster, null);
            if (old == null)
                return;
            old.Dispose();
            BroadcastingStopped?.Invoke(this, new BroadcastingStoppedEventArgs(reason));
        }

        public void StopBroadcasting()
        {
            StopBroadcasting(ReasonForStoppingBroadcasting.Default);
        }

        public void StopAudioAlarmAction()
        {
        }

        public void StartAudioPlayback()
        {
        }

        public void StopAudioPlayback()
        {
        }

        /// <summary>Takes the settings; capture restarts when its critical settings changed.</summary>
        public void ApplySettings(ICameraSettings newSettings)
        {
            var restart = captureRunning && !settings.CaptureSettings.CriticalSettingsEquals(newSettings.CaptureSettings);
            if (restart)
                StopCapture(CaptureStopReason.SettingsChanged);
            settings = newSettings;
            if (restart)
                StartCapture(CaptureStartReason.SettingsChanged);
        }

        public void Dispose()
        {
            StopCapture(CaptureStopReason.None);
            StopBroadcasting(ReasonForStoppingBroadcasting.ApplicationClosing);
        }

        private void StartCapture(CaptureStartReason reason)
        {
            if (captureRunning)
                return;
            captureRunning = true;
            CaptureStatus = CaptureState.Starting;
            captureThread = new Thread(() => CaptureLoop(reason)) { IsBackground = true, Name = "Camera capture" };
            captureThread.Start();
        }

        private void StopCapture(CaptureStopReason reason)
        {
            if (!captureRunning)
                return;
            captureRunning = false;
            if (captureThread != Thread.CurrentThread)
                captureThread.Join();
            StopRecording(RecordingStopReason.None);
            StopMonitoring();
            CaptureStatus = CaptureState.Stopped;
            CaptureStopped?.Invoke(this, new CaptureStoppedEventArgs(reason));
        }

        private void StopRecording(RecordingStopReason reason)
        {
            FrameFileRecorder old;
            lock (frameLock)
            {
                old = recorder;
                recorder = null;
            }
            if (old == null)
                return;
            old.Dispose();
            RecordingStopped?.Invoke(this, new RecordingStoppedEventArgs(old.Path, reason));
        }

        /// <summary>Grabs frames until stopped; the first failure ends capture with CaptureFailed.</summary>
        private void CaptureLoop(CaptureStartReason reason)
        {
            bool started = false;
            while (captureRunning)
            {
                Bitmap frame;
                try
                {
                    frame = GrabFrame();
                }
                catch (Exception ex) when (ex is WebException || ex is IOException || ex is ArgumentException || ex is UriFormatException || ex is NotSupportedException)
                {
                    captureRunning = false;
                    CaptureStatus = CaptureState.Failed;
                    CaptureFailed?.Invoke(this, new CaptureFailedEventArgs(GetFailureReason(ex)));
                    return;
                }
                OnFrame(frame);
                if (!started)
                {
                    started = true;
                    CaptureStatus = CaptureState.Started;
                    CaptureStarted?.Invoke(this, new CaptureStartedEventArgs(reason));
                }
                Thread.Sleep(1000 / Math.Max(1, settings.RecordingSettings.FramesPerSecond));
            }
        }

        private Bitmap GrabFrame()
        {
            var ip = settings.CaptureSettings as IIPCameraCaptureSettings;
            if (ip == null)
                return DrawFrame(((IUsbCameraCaptureSettings)settings.CaptureSettings).VideoDeviceName);
            var request = WebRequest.Create(ip.Url);
            request.Timeout = 5000;
            if (!string.IsNullOrEmpty(ip.UserName))
                request.Credentials = new NetworkCredential(ip.UserName, ip.Password);
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var image = Image.FromStream(stream))
                return new Bitmap(image);
        }

        private static Bitmap DrawFrame(string deviceName)
        {
            var frame = new Bitmap(320, 240);
            using (var graphics = Graphics.FromImage(frame))
            using (var font = new Font(FontFamily.GenericSansSerif, 12f))
            {
                graphics.Clear(Color.DimGray);
                graphics.DrawString(deviceName + Environment.NewLine + DateTime.Now.ToString(CultureInfo.CurrentCulture), font, Brushes.White, 10f, 10f);
            }
            return frame;
        }

        private void OnFrame(Bitmap frame)
        {
            lock (frameLock)
            {
                latestFrame?.Dispose();
                latestFrame = frame;
                if (recorder != null)
                    WriteFrame(frame);
            }
            var grid = new Bitmap(frame, MotionGrid);
            var previous = previousGrid;
            previousGrid = grid;
            if (previous == null)
                return;
            var changed = ChangedCells(previous, grid);
            previous.Dispose();
            var monitoringSettings = settings.MonitoringSettings;
            bool motion = monitoring && changed.Count * 100.0 / (grid.Width * grid.Height) >= Math.Max(1, monitoringSettings.MotionTrigger);
            lock (frameLock)
                motionCells = motion ? changed : null;
            if (motion && DateTime.Now >= motionSuppressedUntil)
            {
                motionSuppressedUntil = DateTime.Now.AddSeconds(monitoringSettings.IntervalToSuppressMotionDetection);
                MotionDetected?.Invoke(this, new MotionDetectedEventArgs());
            }
        }

        private void WriteFrame(Bitmap frame)
        {
            try
            {
                recorder.Write(frame);
            }
            catch (IOException ex)
            {
                var failed = recorder;
                recorder = null;
                failed.Dispose();
                ThreadPool.QueueUserWorkItem(state => RecordingFailed?.Invoke(this, new RecordingFailedEventArgs(
                    IsDiskFull(ex) ? RecordingFailureReason.NoFreeDiskSpace : RecordingFailureReason.NetworkLocationNotAccessible)));
            }
        }

        /// <summary>The pixels whose colour changed between two frames of equal size.</summary>
        private static List<Point> ChangedCells(Bitmap a, Bitmap b)
        {
            var changed = new List<Point>();
            for (int y = 0; y < a.Height; y++)
            {
                for (int x = 0; x < a.Width; x++)
                {
                    Color p = a.GetPixel(x, y), q = b.GetPixel(x, y);
                    if (Math.Abs(p.R - q.R) > PixelThreshold || Math.Abs(p.G - q.G) > PixelThreshold || Math.Abs(p.B - q.B) > PixelThreshold)
                        changed.Add(new Point(x, y));
                }
            }
            return changed;
        }

        /// <summary>Marks the motion grid's changed cells on a preview frame in the highlight colour: a border, and the area outlined or filled.</summary>
        private static Bitmap Highlight(Bitmap frame, List<Point> cells, IMonitoringSettings monitoring)
        {
            if (cells == null)
                return frame;
            float width = (float)frame.Width / MotionGrid.Width, height = (float)frame.Height / MotionGrid.Height;
            using (var graphics = Graphics.FromImage(frame))
            using (var pen = new Pen(monitoring.MotionHighlightColor, 3))
            using (var brush = new SolidBrush(Color.FromArgb(96, monitoring.MotionHighlightColor)))
            {
                if (monitoring.EnableCameraBorderHighlighting)
                    graphics.DrawRectangle(pen, 1, 1, frame.Width - 3, frame.Height - 3);
                if (monitoring.EnableMotionAreaHighlighting && monitoring.HighlightPreviewType == HighlightPreviewType.Fill)
                    cells.ForEach(cell => graphics.FillRectangle(brush, cell.X * width, cell.Y * height, width, height));
                if (monitoring.EnableMotionAreaHighlighting && monitoring.HighlightPreviewType == HighlightPreviewType.Rectangle)
                {
                    int left = cells.Min(c => c.X), top = cells.Min(c => c.Y);
                    graphics.DrawRectangle(pen, left * width, top * height, (cells.Max(c => c.X) + 1 - left) * width, (cells.Max(c => c.Y) + 1 - top) * height);
                }
            }
            return frame;
        }

        private static CaptureFailureReason GetFailureReason(Exception ex)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
                return CaptureFailureReason.NetworkUnavailable;
            var response = (ex as WebException)?.Response as HttpWebResponse;
            if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                return CaptureFailureReason.UsernamePasswordWrong;
            return CaptureFailureReason.ConnectionFailed;
        }

        private static bool IsDiskFull(Exception ex)
        {
            // ERROR_DISK_FULL and ERROR_HANDLE_DISK_FULL on Windows, ENOSPC under Mono.
            int code = ex.HResult & 0xFFFF;
            return code == 112 || code == 39 || code == 28;
        }
    }
}
