/*
 * Runs the settings, schedule, copy and Media Analyzer jobs through the program's own internal
 * types, loaded by name from the program assembly and called by reflection. Each test instance
 * gets a temporary folder and points the application database at an app.db inside it. It disposes
 * the schedule service so the service starts again on that database, and Dispose undoes both and
 * deletes the folder. The helpers Call and Find reach non-public methods and fields, and WaitFor
 * polls for work that finishes on other threads. Settings changed through the shared provider stay
 * changed for later tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using AppEventLog;
using ApplicationHost;
using Cameras.Settings;
using Cameras.Settings.Ex;
using CommandLineParser;
using Scheduler;
using ScheduleEx;
using ScheduleServices;
using SecurityMonitorPro;
using Settings.DBPersisters;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>
    /// The settings, schedule, copy and Media Analyzer jobs, through the program's own code as the
    /// program joins it.
    /// </summary>
    public sealed class SettingsJobsTests : IDisposable
    {
        /// <summary>
        /// The program assembly, found through a public generic type it contains, so its internal
        /// types can be loaded by full name.
        /// </summary>
        private static readonly Assembly Program = typeof(SettingsDialog<>).Assembly;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "settings-jobs-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Read when the instance is created, before the constructor switches the path, so Dispose
        /// can restore the earlier value.
        /// </summary>
        private readonly string previousDatabase = ApplicationDatabaseManager.DatabaseFilePath;

        public SettingsJobsTests()
        {
            Directory.CreateDirectory(folder);
            ApplicationDatabaseManager.DatabaseFilePath = Path.Combine(folder, "app.db");
            // Disposing the service makes the next GetInstance work on the temporary database.
            ScheduleService.GetInstance().Dispose();
        }

        public void Dispose()
        {
            ScheduleService.GetInstance().Dispose();
            ApplicationDatabaseManager.DatabaseFilePath = previousDatabase;
            // Pooled connections could keep app.db open and stop the folder from being deleted.
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EveryActionTheCopyDialogListsCopiesItsPart()
        {
            var source = (CameraSettingsDecor)CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            source.LaunchProgramSettings.ProgramName = "/bin/true";
            // SMTP settings are created when missing, so the email part has something to copy.
            source.EmailSettings.SmtpServerSettings = source.EmailSettings.SmtpServerSettings ?? new SmtpServerSettings();
            source.MonitoringSettings.EnableAudioAlarm = source.MonitoringSettings.EnableTakePhoto = source.MonitoringSettings.EnableLaunchProgram = true;
            source.MonitoringSettings.EnableVideoRecording = source.MonitoringSettings.EnableEmailNotification = true;
            source.RecordingSettings.FileNamePrefix = "rec-src";
            source.PhotoSettings.FileNamePrefix = "photo-src";
            Type formType = Program.GetType("CameraActionDialogs.CameraActionForm", true);
            // The constructor is not public, so it is invoked with NonPublic binding flags and the
            // source settings as its only argument.
            using (var form = (Form)Activator.CreateInstance(formType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { source }, null))
            {
                Call(form, "LoadActions", source);
                var labels = Find<ListView>(form, "availableActionsListView").Items.Cast<ListViewItem>().Select(item => item.Text).ToList();
                // The dialog has to list exactly seven actions.
                Assert.Equal(7, labels.Count);
                var target = (ICameraSettings)formType.GetField("TargetSettings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // The entry labelled with the CameraActionActions text is left out; every other
                // listed action is copied by its label.
                foreach (string label in labels.Where(label => label != SecurityMonitorPro.StringResource.Strings.CameraActionActions))
                {
                    Call(form, "CopySetting", source, label);
                }

                Assert.Equal("rec-src", target.RecordingSettings.FileNamePrefix);
                Assert.Equal("photo-src", target.PhotoSettings.FileNamePrefix);
                Assert.Equal("/bin/true", target.LaunchProgramSettings.ProgramName);
                // The recording settings are copied, not shared: changing the target later must
                // not touch the source.
                Assert.NotSame(source.RecordingSettings, target.RecordingSettings);
                Assert.True(target.MonitoringSettings.EnableAudioAlarm && target.MonitoringSettings.EnableTakePhoto && target.MonitoringSettings.EnableLaunchProgram);
                Assert.True(target.MonitoringSettings.EnableVideoRecording && target.MonitoringSettings.EnableEmailNotification);
            }
        }

        [Fact]
        public void BulkCloneKeepsNameAndCaptureAndPrefixesTheFiles()
        {
            var source = CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            source.DisplayName = "Porch";
            source.RecordingSettings.FileNamePrefix = "old";
            // Passing true lets Activator use a non-public parameterless constructor.
            object cloner = Activator.CreateInstance(Program.GetType("CameraSettingsCloning.CameraSettingsCloner", true), true);

            var clones = (List<ICameraSettings>)cloner.GetType().GetMethod("CloneCameraSettings").Invoke(cloner, new object[] { new[] { source } });

            ICameraSettings clone = Assert.Single(clones);
            Assert.NotSame(source, clone);
            // The clone keeps the display name, and both file prefixes take it too: "old" becomes
            // "Porch".
            Assert.Equal(("Porch", "Porch", "Porch"), (clone.DisplayName, clone.RecordingSettings.FileNamePrefix, clone.PhotoSettings.FileNamePrefix));
            // Capture settings are shared by reference rather than copied.
            Assert.Same(source.CaptureSettings, clone.CaptureSettings);
        }

        [Fact]
        public void ScheduleSavedInTheDialogRunsAtItsTimeAndLogsItsStatus()
        {
            var log = new List<LogEntry>();
            // The handler may run on the service's own thread, so the list is locked both when it
            // is written and when it is read.
            ScheduleService.GetInstance().AddCameraScheduleElapsed((s, e) => { lock (log) log.Add(e.LogEntry); });
            // The trigger starts two seconds from now, so the run has to come from the service's
            // own timing.
            var start = DateTime.Now.AddSeconds(2);
            var schedule = new Schedule { Name = "Soon", CameraIds = { 9999 }, CameraActions = CameraActions.Broadcast, Triggers = { new ScheduleTrigger { StartDateTime = start, Duration = TimeSpan.FromMinutes(1) } } };
            using (var form = new CameraScheduleForm(schedule))
            {
                // The camera list of the dialog only holds existing cameras, so the save runs as OK does.
                Call(form, "OnAccepted");
            }

            // LastRunTime is accepted from one second before the start time, to allow a run that
            // starts slightly early.
            Assert.True(WaitFor(() => ScheduleService.GetInstance().GetSchedules().Any(e => e.GetSchedule().LastRunTime >= start.AddSeconds(-1))), "the schedule did not run");
            CameraSchedule run = ScheduleService.GetInstance().GetSchedules().Single().GetSchedule();
            // No task name was given, so after the save it equals the schedule's name.
            Assert.Equal("Soon", ((Schedule)run).TaskName);
            // No camera of the schedule exists, so the run fails and says so in the log.
            Assert.True(WaitFor(() => run.LastRunStatus == CameraScheduleLastRunStatus.Failed));
            // The status is set before the run's log entry is written, so the entry is waited for.
            Assert.True(WaitFor(() =>
            {
                lock (log)
                    return log.Any(entry => entry.Description.StartsWith("Soon: ", StringComparison.Ordinal) && entry.EntryType == LogEntryType.Error);
            }), "the failed run was not logged");
        }

        [Fact]
        public void ScheduleNamedOnTheCommandLineRunsOnStartAndItsLastRunIsStored()
        {
            // The trigger is a day ahead, so only the command-line start can run this schedule
            // during the test.
            var schedule = new Schedule { Name = "Night", TaskName = "NightTask", CameraActions = CameraActions.Broadcast, Triggers = { new ScheduleTrigger { StartDateTime = DateTime.Now.AddDays(1), Duration = TimeSpan.FromMinutes(1) } } };
            ScheduleService.GetInstance().AddSchedule(schedule);
            Type mainType = Program.GetType("CameraMonitor.MainForm", true);
            // The main form is made without running its constructor, so no window opens; only the
            // command-line result field is set.
            object main = FormatterServices.GetUninitializedObject(mainType);
            // The lowercase "nighttask" has to find the schedule saved as "NightTask", so the
            // match ignores case.
            mainType.GetField("commandLineResult", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, Parser.Parse(new[] { "/task", "nighttask" }));

            mainType.GetMethod("RunMediaAnalyzerScheduledTask", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);

            // The run happened within the last minute and failed, as the schedule has no cameras.
            Assert.True(schedule.LastRunTime > DateTime.Now.AddMinutes(-1));
            Assert.Equal(CameraScheduleLastRunStatus.Failed, schedule.LastRunStatus);
            // A fresh persister reads the database, proving the run's status and time were stored,
            // not only held in memory.
            CameraSchedule stored = new SchedulePersister(ApplicationDatabaseManager.GetDMLManager()).GetAllSchedules().Single();
            Assert.Equal((schedule.LastRunStatus, schedule.LastRunTime), (stored.LastRunStatus, stored.LastRunTime));
        }

        [Fact]
        public void MediaAnalyzerFailsWithoutEndingTheProgram()
        {
            Type helper = Program.GetType("Helpers.DialogHelper", true);
            // Opening the analyzer with -1 starts it on its own thread; that thread is taken from
            // a private static field to wait for its end.
            helper.GetMethod("OpenMediaAnalyzer").Invoke(null, new object[] { -1 });
            var thread = (Thread)helper.GetField("mediaAnalyzerThread", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

            // The thread must end within 20 s, and no analyzer window may remain, without the test
            // process ending.
            Assert.True(thread.Join(TimeSpan.FromSeconds(20)));
            Assert.Null(helper.GetMethod("GetMediaAnalyzerWindow").Invoke(null, null));
        }

        [Fact]
        public void SettingsDialogRefusesAnUnusableFolderAndSavesOnOk()
        {
            // A clone is edited, so the shared settings change only when Accept succeeds.
            var copy = (ApplicationSettings.IApplicationSettings)SettingsProvider.GetInstance().GetSettings().Clone();
            copy.GeneralSettings.MediaFileSettings.RecordingFolderPath = "";
            copy.GeneralSettings.EventLogLocationFolder = copy.GeneralSettings.TemporaryWorkingFolder = folder;
            var ctor = typeof(ApplicationSettingsForm).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single();
            using (var form = (ApplicationSettingsForm)ctor.Invoke(new object[] { SecurityMonitorPro.SettingsForm.ApplicationSettingsTab.General, null, false, copy }))
            {
                // An empty recording folder makes Accept return false and set an error text.
                Assert.False(form.Accept());
                Assert.Contains("cannot be used", form.ErrorText);

                // The media folder does not exist yet; the last check shows that a successful
                // Accept creates it.
                copy.GeneralSettings.MediaFileSettings.RecordingFolderPath = Path.Combine(folder, "media");
                copy.GeneralSettings.CycleCamerasInterval = 7;
                Assert.True(form.Accept());
            }

            // Accept writes through to the shared provider, which is where the new interval is
            // read back.
            Assert.Equal(7, SettingsProvider.GetInstance().GetSettings().GeneralSettings.CycleCamerasInterval);
            Assert.True(Directory.Exists(Path.Combine(folder, "media")));
        }

        [Fact]
        public void AnImportThatFailsInTheBackgroundSaysWhyAndCanBeFinished()
        {
            // Built by reflection with a null argument to its one constructor; its page data then
            // gets the import folder.
            var page = (DSUtilities.Templates.Wizard.Page)Program.GetType("ImportProgress.ImportProgressPage", true).GetConstructors()[0].Invoke(new object[] { null });
            ((ImportWizard.ImportPageData)page.GetPageData()).FileLocation = SettingsProvider.GetInstance().GetSettings().ApplicationState.ImportExportFolderLocation;
            // The database cannot be opened, so storing the import folder fails in the background work.
            ApplicationDatabaseManager.DatabaseFilePath = folder;
            using (var wizard = new DSUtilities.Templates.Wizard.Wizard(page))
            {
                wizard.Show();
                // The wizard's button row is its only FlowLayoutPanel; Single throws if there is
                // more than one.
                var buttons = wizard.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>();
                bool finishable = WaitFor(() =>
                {
                    // The wizard runs on this test thread, so its messages are pumped here to let
                    // the background result reach the buttons and label.
                    System.Windows.Forms.Application.DoEvents();
                    return buttons.Any(button => button.Text == "Finish" && button.Enabled);
                });
                ApplicationDatabaseManager.DatabaseFilePath = Path.Combine(folder, "app.db");
                Assert.True(finishable, "the failed import cannot be finished");
                // The status label must say something after the failure.
                Assert.NotEmpty(Find<Label>(page, "statusLabel").Text);
            }
        }

        [Fact]
        public void TheSettingsListsOfferEachHandledDeletionModeAndMonitoringTypeOnce()
        {
            var media = SettingsProvider.GetInstance().GetSettings().GeneralSettings.MediaFileSettings;
            // Each deletion mode appears exactly once, in this order, among the converter's
            // standard values.
            Assert.Equal(
                new object[] { ApplicationSettings.MediaFileDeletionMode.None, ApplicationSettings.MediaFileDeletionMode.CreateTime, ApplicationSettings.MediaFileDeletionMode.DiskUsage, ApplicationSettings.MediaFileDeletionMode.All },
                TypeDescriptor.GetProperties(media)["DeletionMode"].Converter.GetStandardValues().Cast<object>());
            // Only these two monitoring types are offered, each exactly once.
            Assert.Equal(
                new object[] { MonitoringType.MotionDetection, MonitoringType.RegularInterval },
                TypeDescriptor.GetProperties(new MonitoringSettings())["MonitoringType"].Converter.GetStandardValues().Cast<object>());
        }

        /// <summary>
        /// Only non-public instance methods are searched, which is how the dialogs' handlers are
        /// reached.
        /// </summary>
        private static object Call(object target, string method, params object[] arguments) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);

        /// <summary>
        /// Only non-public instance fields are searched; the value is cast to T.
        /// </summary>
        private static T Find<T>(object target, string field) => (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>
        /// Polls every 50 ms and gives up after 20 s by returning false instead of throwing, so the
        /// caller can give its own failure message. A condition that is already true returns at
        /// once without sleeping.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(20))
                {
                    return false;
                }

                Thread.Sleep(50);
            }

            return true;
        }
    }
}
