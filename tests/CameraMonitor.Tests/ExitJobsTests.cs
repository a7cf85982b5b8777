using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>Closes the main window for real and starts it again; tests/run-tests.sh runs it in a process of its own.</summary>
    public class ExitJobsTests
    {
        [Fact]
        public void ExitSavesTheLayoutAndRunningActionsAndTheNextStartRestoresThem()
        {
            var app = new MainWindowFixture();
            app.EnsureCameras(1);
            object camera = app.AllCameras().First();
            Func<object, string> monitoring = c => c.GetType().GetProperty("MonitoringStatus").GetValue(c).ToString();
            string idle = monitoring(camera);
            app.Answer = f => f.Text == SecurityMonitorPro.StringResource.Strings.PurchaseReminderDialogTitle && MainWindowJobsTests.ClickContinue(f);
            app.Call("ToggleMonitoring", camera);
            Assert.True(MainWindowFixture.Wait(() => monitoring(camera) != idle));
            app.Ui(() => app.Get<ToolStripMenuItem>("Layout4MenuItem").PerformClick());

            // Monitoring makes the window ask first and the log asks to be saved; Yes to both.
            app.Answer = f => f.GetType().Name == "ConfirmationMessageBox" ? (f.DialogResult = DialogResult.Yes) == DialogResult.Yes : f.Text == SecurityMonitorPro.StringResource.Strings.PurchaseReminderDialogTitle && MainWindowJobsTests.ClickContinue(f);
            app.Form.BeginInvoke(new Action(app.Form.Close));
            Assert.True(MainWindowFixture.Wait(() => app.Closed, 60), string.Join(" | ", app.Dialogs()));
            Assert.Contains(app.Dialogs(), d => d.StartsWith("ConfirmationMessageBox"));
            Assert.Contains(app.Dialogs(), d => d.EndsWith(SecurityMonitorPro.StringResource.Strings.SaveEventLogMsgTitle));
            Assert.NotEmpty(System.IO.Directory.GetFiles(ApplicationHost.SettingsProvider.GetInstance().GetSettings().GeneralSettings.EventLogLocationFolder, "*.txt"));
            Assert.Equal(idle, monitoring(camera));

            var stored = Settings.DBPersisters.DbPersisterFactory.Instance.CreateCameraSettingsPersisterUsingSQLite().GetAllCameraSettings()
                .Cast<global::Cameras.Settings.Ex.CameraSettingsDecor>().Single();
            Assert.True(stored.ActionToStartNextTime.HasFlag(global::Cameras.Settings.Ex.CameraAction.StartMonitoring), stored.ActionToStartNextTime.ToString());
            Assert.Equal(PreviewLayoutManager.PreviewLayout.TwoByTwo, ApplicationHost.SettingsProvider.GetInstance().GetApplicationSettings().ApplicationState.PreviewLayout);

            // The next start runs in a domain of its own, as a new process would: the program keeps one main window per process.
            var next = (NextStart)AppDomain.CreateDomain("next start", null, AppDomain.CurrentDomain.SetupInformation)
                .CreateInstanceAndUnwrap(typeof(NextStart).Assembly.FullName, typeof(NextStart).FullName);
            Assert.Equal("TwoByTwo 1 monitoring", next.Run());
        }
    }

    /// <summary>Starts the program in the domain it is created in and tells what it restored: the layout, the cameras in the grid and whether one monitors.</summary>
    public sealed class NextStart : MarshalByRefObject
    {
        public string Run()
        {
            var app = new MainWindowFixture();
            app.Answer = f => f.Text == SecurityMonitorPro.StringResource.Strings.PurchaseReminderDialogTitle && MainWindowJobsTests.ClickContinue(f);
            bool monitoring = MainWindowFixture.Wait(() => app.AllCameras().Any(c => c.GetType().GetProperty("MonitoringStatus").GetValue(c).ToString() != "Stopped"));
            var panel = app.Get<PreviewLayoutManager.ControlLayoutPanel>("layoutPanel");
            return app.Ui(() => panel.PreviewLayout + " " + panel.CameraCount) + (monitoring ? " monitoring" : " stopped: " + string.Join(" | ", app.Dialogs()));
        }
    }
}
