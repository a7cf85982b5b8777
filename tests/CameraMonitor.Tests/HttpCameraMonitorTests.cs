namespace CameraMonitor.Tests
{
    using static LocalServers;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using AppEventLog;
    using Cameras;
    using Cameras.Gdip;
    using Cameras.Settings;
    using Cameras.Settings.Ex;
    using FrameRecorder;
    using Monitoring2;
    using Xunit;

    /// <summary>
    /// What the camera-monitor tests share: a local HTTP server serving a picture as IP camera, the
    /// monitors they make over it as the camera manager does, and the log those monitors write.
    /// </summary>
    public abstract class HttpCameraMonitorTests : IDisposable
    {
        protected static readonly Assembly Program = typeof(CameraMonitorBase).Assembly;
        protected readonly string folder;
        protected readonly string served;
        /// <summary>
        /// A port is picked once for each test instance, so each instance's server has its own
        /// port.
        /// </summary>
        protected readonly int serverPort = FreePort();
        /// <summary>
        /// Monitors write to this list from their own threads, so every read and write of it takes
        /// lock(log).
        /// </summary>
        protected readonly List<LogEntry> log = new List<LogEntry>();
        protected CameraMonitorBase monitor;
        private readonly List<Process> servers = new List<Process>();

        protected HttpCameraMonitorTests(string folderPrefix)
        {
            folder = Path.Combine(Path.GetTempPath(), folderPrefix + Guid.NewGuid().ToString("N"));
            served = Path.Combine(folder, "served");
            Directory.CreateDirectory(served);
            ServeFrame(served, Color.Gray);
            StartServer("/usr/bin/python3", $"-m http.server {serverPort} --bind 127.0.0.1 --directory {served}", serverPort);
        }

        public void Dispose()
        {
            monitor?.Dispose();
            servers.ForEach(Stop);
            try
            {
                // An IOException, for example from a file that is still in use, leaves the folder
                // behind instead of failing the test.
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        protected Process StartServer(string program, string arguments, int port)
        {
            // Every server started this way is recorded, so Dispose stops it even when a test
            // fails.
            var server = Start(program, arguments, port);
            servers.Add(server);
            return server;
        }

        protected CameraSettingsDecor CreateSettings(string name)
        {
            var settings = (CameraSettingsDecor)CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            settings.DisplayName = name;
            settings.RecordingFolder = Path.Combine(folder, "media", name);
            settings.CaptureSettings = new IPCameraCaptureSettings { Url = $"http://127.0.0.1:{serverPort}/frame.png", IPAddress = "127.0.0.1", HttpPort = serverPort };
            // Only motion detection stays on. The audio alarm, recording and photos are turned
            // off, so monitoring makes no sound or media files.
            settings.MonitoringSettings.MonitoringType = MonitoringType.MotionDetection;
            settings.MonitoringSettings.EnableAudioAlarm = false;
            settings.MonitoringSettings.EnableVideoRecording = false;
            settings.MonitoringSettings.EnableTakePhoto = false;
            return settings;
        }

        /// <summary>A monitor over the factory's camera, as the camera manager makes it, logging into <see cref="log"/>.</summary>
        protected CameraMonitorBase Create(ICameraSettings settings)
        {
            // The factory is initialized with the recorder factory on every call, before any
            // camera is created from it.
            CameraFactory.InitializeFactory(RecorderFactory.Instance);
            var camera = (IGdipCamera)CameraFactory.Instance.CreateCamera(settings);
            // The monitor type is found by name in the program assembly with throwOnError set, so
            // a missing type fails here rather than later. It is built with the camera as its only
            // constructor argument.
            var created = (CameraMonitorBase)Activator.CreateInstance(Program.GetType("CameraMonitoring.CameraMonitor2", true), camera);
            created.AddWriteEventLogHandler((sender, e) => { lock (log) log.Add(e.LogEntry); });
            return created;
        }

        protected CameraMonitorBase StartCapturing(ICameraSettings settings)
        {
            var created = Create(settings);
            created.StartCapture();
            // WaitFor gives capture up to 20 seconds to start.
            Assert.True(WaitFor(() => created.CaptureStatus == CaptureState.Capturing), "capture did not start");
            return created;
        }

        /// <summary>Runs the action while another thread answers the purchase reminder it opens.</summary>
        protected static void WithPurchaseReminderAnswered(bool continueTrial, Action action)
        {
            using (var done = new ManualResetEvent(false))
            {
                var answerer = new Thread(() =>
                {
                    // Every 200 ms the thread looks at each modal form whose handle exists, not
                    // only the reminder. On that form's own thread it clicks the first button
                    // found inside the form's child controls to continue, or closes the form when
                    // the trial is not to be continued or no button is found.
                    while (!done.WaitOne(200))
                    {
                        foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(form => form.Modal && form.IsHandleCreated).ToList())
                        {
                            form.BeginInvoke(new Action(() =>
                            {
                                Button proceed = form.Controls.Cast<Control>().SelectMany(panel => panel.Controls.OfType<Button>()).FirstOrDefault();
                                if (continueTrial && proceed != null)
                                    proceed.PerformClick();
                                else
                                    form.Close();
                            }));
                        }
                    }
                });
                answerer.Start();
                try
                {
                    action();
                }
                finally
                {
                    // The signal stops the polling loop, and Join waits for the thread before the
                    // event is disposed at the end of the using block.
                    done.Set();
                    answerer.Join();
                }
            }
        }

        protected List<LogEntry> Logged()
        {
            // A copy is returned, so callers can enumerate it while monitors keep adding entries.
            lock (log)
                return log.ToList();
        }

        /// <summary>
        /// Polls every 50 ms and pumps the message queue with DoEvents in between, so UI-thread
        /// work the condition depends on can still run. Returns false after 20 seconds.
        /// </summary>
        protected static bool WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(20))
                    return false;
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }

            return true;
        }
    }
}
