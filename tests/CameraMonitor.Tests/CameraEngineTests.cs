/*
 * Tests the camera monitoring base class over an IP camera whose picture is a PNG served by
 * Python's HTTP server on a free local port. Each test builds settings with CreateSettings and
 * starts capture through StartCapturing. It then either changes the served picture with
 * ServePicture to cause motion or leaves it unchanged. TestMonitor turns the monitor's raised
 * events into AutoResetEvents and records their arguments, and the tests wait on these with a
 * 20-second limit. Every test gets its own temporary folder, server and monitor, all removed in
 * Dispose.
 */
namespace CameraMonitor.Tests
{
    using static LocalServers;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using Cameras;
    using Cameras.Gdip;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using FrameRecorder;
    using Monitoring2;
    using Xunit;

    /// <summary>
    /// The monitoring base class over the stand-in camera, fed by a local HTTP server serving a
    /// picture as an IP camera would.
    /// </summary>
    public sealed class CameraEngineTests : IDisposable
    {
        /// <summary>
        /// Upper bound for each wait on an asynchronous event; an event that is set returns the
        /// wait at once, so the limit only lengthens failing runs.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        /// <summary>
        /// A new GUID for each test instance keeps runs from sharing media or served files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "camera-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string servedFolder;
        private readonly int serverPort = FreePort();
        private readonly Process server;
        private TestMonitor monitor;

        public CameraEngineTests()
        {
            servedFolder = Path.Combine(folder, "served");
            Directory.CreateDirectory(servedFolder);
            // frame.png has to exist before the server starts, so the first frames the camera
            // reads are black.
            ServePicture(Color.Black);
            server = Start("/usr/bin/python3", $"-m http.server {serverPort} --bind 127.0.0.1 --directory {servedFolder}", serverPort);
        }

        public void Dispose()
        {
            // The monitor goes before the server, so capture stops before its source disappears;
            // the folder goes last, and an IOException from a file still in use is ignored.
            monitor?.Dispose();
            Stop(server);
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void MotionIsMarkedOnThePreviewInTheHighlightColourWhileItLasts()
        {
            var settings = CreateSettings($"http://127.0.0.1:{serverPort}/frame.png");
            // With area highlighting off, motion is expected as the highlight colour at the
            // frame's corner (1,1), while the centre (40,30) of the 80×60 picture keeps the served
            // white.
            settings.MonitoringSettings.EnableMotionAreaHighlighting = false;
            settings.MonitoringSettings.MotionHighlightColor = Color.Lime;
            settings.RecordingSettings.FramesPerSecond = 1;
            monitor = StartCapturing(settings);
            monitor.StartMonitoring();
            // Black to white changes every pixel, far beyond the motion trigger of 10 that
            // CreateSettings sets.
            ServePicture(Color.White);
            Assert.True(monitor.Motion.WaitOne(Wait), "motion not detected");
            using (var preview = (Bitmap)monitor.PreviewFrame)
            {
                Assert.Equal(Color.Lime.ToArgb(), preview.GetPixel(1, 1).ToArgb());
                Assert.Equal(Color.White.ToArgb(), preview.GetPixel(40, 30).ToArgb());
            }

            // The picture stays white from here on, so motion ends, and after 2.5 s the corner
            // pixel is expected back to the picture's white.
            Thread.Sleep(2500);
            using (var preview = (Bitmap)monitor.PreviewFrame)
                Assert.Equal(Color.White.ToArgb(), preview.GetPixel(1, 1).ToArgb());
        }

        [Fact]
        public void ManualRecordingStopIsNotCompletion()
        {
            monitor = StartCapturing(CreateSettings($"http://127.0.0.1:{serverPort}/frame.png"));
            monitor.StartRecording();
            Assert.Equal(RecordingState.Recording, monitor.RecordingStatus);
            Thread.Sleep(500);
            monitor.StopRecording();
            // A stop by hand raises only the stopped event; WaitOne(0) checks the completed event
            // without waiting.
            Assert.True(monitor.Stopped.WaitOne(Wait));
            Assert.False(monitor.Completed.WaitOne(0));
            Assert.Equal(RecordingState.Stopped, monitor.RecordingStatus);
            // The file named by the stopped event is checked as a JPEG by its first bytes.
            AssertJpegFile(monitor.RecordingFile);
        }

        [Fact]
        public void IntervalMonitoringTakesPhotosWithoutMotion()
        {
            var settings = CreateSettings($"http://127.0.0.1:{serverPort}/frame.png");
            settings.MonitoringSettings.MonitoringType = MonitoringType.RegularInterval;
            // RegularInterval with an interval of 1 takes photos on time; the picture never
            // changes, so no motion may come with them.
            settings.MonitoringSettings.Interval = 1;
            settings.MonitoringSettings.EnableVideoRecording = false;
            settings.MonitoringSettings.EnableTakePhoto = true;
            monitor = StartCapturing(settings);
            monitor.StartMonitoring();
            Assert.True(monitor.Photo.WaitOne(Wait), "no photo at the interval");
            Assert.Equal(PhotoCaptureReason.Interval, monitor.PhotoReason);
            Assert.False(monitor.Motion.WaitOne(0));

            monitor.StopMonitoring();
            Assert.Equal(MonitoringState.Stopped, monitor.MonitoringStatus);
        }

        [Fact]
        public void PhotoIntoUnusableFolderFails()
        {
            var settings = CreateSettings($"http://127.0.0.1:{serverPort}/frame.png");
            settings.MonitoringSettings.EnableVideoRecording = false;
            settings.MonitoringSettings.EnableTakePhoto = true;
            // The media folder's path runs through a file, so the folder cannot be made.
            var file = Path.Combine(folder, "file");
            File.WriteAllText(file, string.Empty);
            settings.RecordingFolder = Path.Combine(file, "media");
            monitor = StartCapturing(settings);
            monitor.StartMonitoring();
            // A changed picture is motion, which starts the photo action, and that action then
            // finds no media folder.
            ServePicture(Color.White);
            Assert.True(monitor.PhotoFailure.WaitOne(Wait), "photo failure not raised");
            Assert.Equal(TakePhotoFailureReason.MediaFolderUnavailable, monitor.PhotoFailureReason);
            // A failed photo must not also raise the photo-taken event.
            Assert.False(monitor.Photo.WaitOne(0));
        }

        [Fact]
        public void BroadcastingServesTheChosenResolutionAndTurnsAwayViewersPastTheMaximum()
        {
            var settings = CreateSettings($"http://127.0.0.1:{serverPort}/frame.png");
            settings.BroadcastingSettings.BroadcastingIpAddress = "127.0.0.1";
            // The broadcast listens on another free local port at 40×30, half the served 80×60,
            // and admits a single viewer.
            settings.BroadcastingSettings.Port = FreePort();
            settings.BroadcastingSettings.VideoResolution = new Size(40, 30);
            settings.BroadcastingSettings.MaxConcurrentViewers = 1;
            monitor = StartCapturing(settings);
            monitor.StartBroadcasting(ReasonForStartingBroadcasting.Manual);
            Assert.Equal(BroadcastingState.Broadcasting, monitor.BroadcastingStatus);

            string url = $"http://127.0.0.1:{settings.BroadcastingSettings.Port}/";
            // The first viewer's response stays open inside the using block, so the second request
            // comes while the only place is taken. It must get 503 Service Unavailable, read from
            // the WebException's response.
            using (var viewer = WebRequest.Create(url).GetResponse())
            using (var image = FirstFrame(viewer))
            {
                Assert.Equal(new Size(40, 30), image.Size);
                var refused = Assert.Throws<WebException>(() => WebRequest.Create(url).GetResponse());
                Assert.Equal(HttpStatusCode.ServiceUnavailable, ((HttpWebResponse)refused.Response).StatusCode);
            }

            monitor.StopBroadcasting(ReasonForStoppingBroadcasting.Manual);
            Assert.Equal(BroadcastingState.Stopped, monitor.BroadcastingStatus);
        }

        /// <summary>
        /// Base settings for every test: motion detection with a trigger of 10, no suppression
        /// interval so motion counts at once, no audio alarm, one-second recordings, media in the
        /// test folder.
        /// </summary>
        private ICameraSettings CreateSettings(string url)
        {
            var settings = CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            settings.DisplayName = "Door";
            settings.RecordingFolder = Path.Combine(folder, "media");
            settings.CaptureSettings = new IPCameraCaptureSettings { Url = url };
            settings.MonitoringSettings.MonitoringType = MonitoringType.MotionDetection;
            settings.MonitoringSettings.MotionTrigger = 10;
            settings.MonitoringSettings.IntervalToSuppressMotionDetection = 0;
            settings.MonitoringSettings.EnableAudioAlarm = false;
            settings.RecordingSettings.RecordingDuration = 1;
            return settings;
        }

        private static IGdipCamera CreateCamera(ICameraSettings settings)
        {
            // The camera factory is given the recorder factory before each creation; the camera it
            // makes is used through its IGdipCamera interface.
            CameraFactory.InitializeFactory(RecorderFactory.Instance);
            return (IGdipCamera)CameraFactory.Instance.CreateCamera(settings);
        }

        private static TestMonitor StartCapturing(ICameraSettings settings)
        {
            // Capture starts asynchronously, so the status is checked only after
            // RaiseCaptureStartedEvent has set Capturing.
            var testMonitor = new TestMonitor(CreateCamera(settings));
            testMonitor.StartCapture();
            Assert.True(testMonitor.Capturing.WaitOne(Wait), "capture did not start");
            Assert.Equal(CaptureState.Capturing, testMonitor.CaptureStatus);
            return testMonitor;
        }

        private void ServePicture(Color color)
        {
            // An 80×60 picture of one colour is saved as PNG outside the served folder and then
            // copied over frame.png, so the same URL serves the new colour.
            using (var bitmap = new Bitmap(80, 60))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                var temp = Path.Combine(folder, "frame.tmp");
                bitmap.Save(temp, ImageFormat.Png);
                File.Copy(temp, Path.Combine(servedFolder, "frame.png"), true);
            }
        }

        private static void AssertJpegFile(string path)
        {
            Assert.True(File.Exists(path), path);
            var bytes = File.ReadAllBytes(path);
            // 0xFF 0xD8 is the JPEG start-of-image marker; a file of two bytes or fewer fails.
            Assert.True(bytes.Length > 2 && bytes[0] == 0xFF && bytes[1] == 0xD8, "not a JPEG: " + path);
        }

        /// <summary>Records what the monitor raises.</summary>
        private sealed class TestMonitor : CameraMonitorBase
        {
            /// <summary>
            /// Each Set lets one WaitOne through and resets, so a test that waits again needs
            /// another Set; WaitOne(0) only checks.
            /// </summary>
            public readonly AutoResetEvent Capturing = new AutoResetEvent(false);
            public readonly AutoResetEvent Motion = new AutoResetEvent(false);
            public readonly AutoResetEvent Completed = new AutoResetEvent(false);
            public readonly AutoResetEvent Stopped = new AutoResetEvent(false);
            public readonly AutoResetEvent Photo = new AutoResetEvent(false);
            public readonly AutoResetEvent PhotoFailure = new AutoResetEvent(false);

            public TestMonitor(IGdipCamera camera)
                : base(camera)
            {
                // Motion comes from the public MotionDetected event; the other events are caught
                // by overriding their Raise methods.
                MotionDetected += (sender, e) => Motion.Set();
            }

            public string RecordingFile { get; private set; }

            public PhotoCaptureReason PhotoReason { get; private set; }

            public TakePhotoFailureReason PhotoFailureReason { get; private set; }

            protected override void RaiseCaptureStartedEvent(CaptureStartedEventArgs e)
            {
                // The base method runs first, so the monitor's own handling and its subscribers
                // finish before the test is released.
                base.RaiseCaptureStartedEvent(e);
                Capturing.Set();
            }

            protected override void RaiseRecordingCompletedEvent(RecordingCompletedEventArgs e)
            {
                base.RaiseRecordingCompletedEvent(e);
                // Completion and stop both record the recording's file, so RecordingFile holds the
                // file of whichever came last.
                RecordingFile = e.RecordingFileFullName;
                Completed.Set();
            }

            protected override void RaiseRecordingStoppedEvent(RecordingStoppedEventArgs e)
            {
                base.RaiseRecordingStoppedEvent(e);
                RecordingFile = e.RecordingFileFullName;
                Stopped.Set();
            }

            protected override void RaisePhotoTakenEvent(PhotoTakenEventArgs e)
            {
                base.RaisePhotoTakenEvent(e);
                PhotoReason = e.PhotoCaptureReason;
                Photo.Set();
            }

            protected override void RaiseTakePhotoFailedEvent(TakePhotoFailedEventArgs e)
            {
                // Records the failure reason before releasing the waiting test.
                PhotoFailureReason = e.TakePhotoFailureReason;
                PhotoFailure.Set();
            }
        }
    }
}
