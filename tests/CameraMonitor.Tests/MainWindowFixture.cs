using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>Runs Program.Main on its own UI thread; modal dialogs are closed and their titles kept.</summary>
    public sealed class MainWindowFixture : IDisposable
    {
        public static readonly Type MainType = typeof(PreviewLayoutManager.ControlLayoutPanel).Assembly.GetType("CameraMonitor.MainForm");
        private readonly Thread ui;
        private readonly List<string> dialogs = new List<string>();

        public MainWindowFixture()
            : this(null)
        {
        }

        /// <summary>Starts the program with these command-line arguments, answering its dialogs from the start.</summary>
        internal MainWindowFixture(Func<Form, bool> answer, params string[] args)
        {
            Answer = answer;
            var shown = new ManualResetEventSlim();
            ui = new Thread(() =>
            {
                var closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        lock (dialogs) dialogs.Add(form.GetType().Name + ": " + form.Text);
                        if (Answer == null || !Answer(form))
                        {
                            form.Close();
                        }
                    }

                    Form = Form ?? System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == MainType);
                    if (Form != null && Form.Visible && Started())
                    {
                        shown.Set();
                    }
                };
                closer.Start();
                MainType.Assembly.GetType("CameraMonitor.Program")
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.Wait(TimeSpan.FromSeconds(90)), "the main window did not show");
        }

        public Form Form { get; private set; }

        /// <summary>Answers a modal dialog itself instead of closing it (returns true when it did).</summary>
        public Func<Form, bool> Answer { get; set; }

        public bool Closed => !ui.IsAlive;

        public T Get<T>(string field) => Ui(() => (T)MainType.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(Form));

        public object Call(string method, params object[] args) => Ui(() =>
            MainType.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length) is MethodInfo m2 ? m2.Invoke(m2.IsStatic ? null : Form, args) : null);

        public T Ui<T>(Func<T> f) => (T)Form.Invoke(f);

        public void Ui(Action a) => Form.Invoke(a);

        /// <summary>Starts the action on the UI thread and waits until the closer has seen a dialog it opens.</summary>
        public string Dialog(Action a, int seconds = 15)
        {
            int before = Dialogs().Count;
            Form.BeginInvoke(a);
            return Wait(() => Dialogs().Count > before, seconds) ? Dialogs()[before] : null;
        }

        /// <summary>Adds a camera as the camera manager does for the add-camera dialog.</summary>
        public void AddCamera(string name) => Ui(() =>
        {
            // Other test classes point the database elsewhere; the program's own file is the main window's.
            Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = (string)MainType.GetField("databaseFilePath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
            var settings = (Cameras.Settings.Ex.CameraSettingsDecor)Cameras.Settings.Ex.CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            settings.DisplayName = name;
            settings.CaptureSettings = new Cameras.Settings.UsbCameraCaptureSettings { VideoDeviceName = name };
            Type manager = MainType.Assembly.GetType("Application.CameraManager");
            manager.GetMethod("AddNewCamera", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager.GetMethod("GetInstance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null), new object[] { settings });
        });

        /// <summary>The camera manager's cameras, read on the UI thread.</summary>
        public List<object> AllCameras() => Ui(() => ((System.Collections.IEnumerable)MainType.Assembly.GetType("Application.CameraManager")
            .GetProperty("Cameras", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Cast<object>().ToList());

        /// <summary>Adds cameras until the manager holds at least this many.</summary>
        public void EnsureCameras(int count)
        {
            for (int i = AllCameras().Count; i < count; i++)
            {
                AddCamera("Cam" + Guid.NewGuid().ToString("N").Substring(0, 6));
            }

            Assert.True(Wait(() => AllCameras().Count >= count));
        }

        public static void Click(Form owner, ToolStripItem item) => owner.BeginInvoke(new Action(item.PerformClick));

        public List<string> Dialogs()
        {
            lock (dialogs) return dialogs.ToList();
        }

        public static bool Wait(Func<bool> done, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Thread.Sleep(50);
            }

            return done();
        }

        /// <summary>The window is left to end with the test process: its UI thread is a background thread.</summary>
        public void Dispose()
        {
        }

        private bool Started() => (bool)MainType.GetField("startupFlag", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
    }

    [CollectionDefinition("MainWindowJobs", DisableParallelization = true)]
    public class MainWindowJobsCollection : ICollectionFixture<MainWindowFixture>
    {
    }
}
