/*
 * Exercises background and file jobs without the main window: schedules stored in SQLite, a
 * schedule run, command-line parsing, the import wizard's file page, media names with quotes,
 * folder validation and automatic file deletion. xUnit creates a new instance for each test, so
 * each test gets its own empty temporary folder and its own app.db inside it. The database path
 * and the schedule service are process-wide, so tests that use them swap in the temporary database
 * and put the old path back in a finally block. Deletion tests build files with set ages and
 * sizes, then check counts and which files survive.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using BackgroundServices;
using CommandLineParser;
using DatabaseManagerSQLite;
using DSUtilities.IO;
using Scheduler;
using ScheduleEx;
using ScheduleServices;
using SecurityMonitorPro.StringResource;
using Xunit;

namespace CameraMonitor.Tests
{
    public class SchedulesAndFilesTests : IDisposable
    {
        /// <summary>
        /// Each deletion test file is 16 MiB, large enough that deleting a few of them changes the
        /// free disk space measurably.
        /// </summary>
        private const long FileSize = 16 * 1024 * 1024;

        /// <summary>
        /// A new GUID per test instance keeps the tests' folders apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "schedules-" + Guid.NewGuid().ToString("N"));

        public SchedulesAndFilesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep app.db open; clearing the pools first lets the
            // recursive delete remove the file.
            SQLiteConnection.ClearAllPools();
            File.SetAttributes(folder, FileAttributes.Directory);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A new persister on the same file each time, so a reload reads what was stored rather
        /// than anything held in memory.
        /// </summary>
        private SchedulePersister OpenPersister() => new SchedulePersister(new DMLManagerProxy(Path.Combine(folder, "app.db")));

        [Fact]
        public void SavedScheduleIsReloadedWithItsTriggers()
        {
            var start = new DateTime(2030, 5, 1, 8, 30, 0);
            var schedule = new Schedule
            {
                Name = "Night", TaskName = "NightTask", ScheduleType = CameraScheduleType.Triggers,
                CameraActions = CameraActions.Monitor | CameraActions.Broadcast, CameraIds = { 3, 7 },
                Triggers =
                {
                    new ScheduleTrigger { StartDateTime = start, Duration = TimeSpan.FromMinutes(90) },
                    new ScheduleTrigger { StartDateTime = start.AddDays(1), Duration = TimeSpan.FromHours(2), EnableExpireDate = true, ExpireDateTime = start.AddDays(30) }
                }
            };
            OpenPersister().Save(schedule);

            // Single also proves that saving once created exactly one stored schedule.
            var loaded = (Schedule)OpenPersister().GetAllSchedules().Single();

            Assert.Equal(schedule.Id, loaded.Id);
            Assert.Equal(("Night", "NightTask", CameraScheduleType.Triggers), (loaded.Name, loaded.TaskName, loaded.ScheduleType));
            Assert.Equal(CameraActions.Monitor | CameraActions.Broadcast, loaded.CameraActions);
            // The camera ids must come back in the order they were saved.
            Assert.Equal(new[] { 3, 7 }, loaded.CameraIds);
            Assert.Equal(2, loaded.Triggers.Count);
            // Trigger order, duration and the expiry flag survive the round trip; the first
            // trigger had no expiry, the second one had it enabled with a date.
            Assert.Equal((start, TimeSpan.FromMinutes(90), false), (loaded.Triggers[0].StartDateTime, loaded.Triggers[0].Duration, loaded.Triggers[0].EnableExpireDate));
            Assert.Equal((start.AddDays(1), TimeSpan.FromHours(2), true, start.AddDays(30)),
                (loaded.Triggers[1].StartDateTime, loaded.Triggers[1].Duration, loaded.Triggers[1].EnableExpireDate, loaded.Triggers[1].ExpireDateTime));
        }

        [Fact]
        public void SavingAgainReplacesAndDeleteRemoves()
        {
            SchedulePersister persister = OpenPersister();
            var first = new Schedule { Name = "A", Triggers = { new ScheduleTrigger { Duration = TimeSpan.FromMinutes(5) } } };
            var second = new Schedule { Name = "B" };
            persister.Save(first);
            persister.Save(second);
            first.Name = "A2";
            // IsRunning is saved here, and the reload must report InProgress, as the check below
            // shows.
            first.LastRunStatus = CameraScheduleLastRunStatus.IsRunning;
            persister.Save(first);

            // Saving an existing schedule again replaces it in place: the names read back as A2
            // then B, not as three entries.
            Assert.Equal(new[] { "A2", "B" }, persister.GetAllSchedules().Select(s => s.Name));
            Assert.Equal(CameraScheduleLastRunStatus.InProgress, persister.GetAllSchedules().First().LastRunStatus);
            Assert.NotEqual(first.Id, second.Id);

            // Deleting the first schedule must leave only B.
            persister.Delete(first);
            Assert.Equal("B", persister.GetAllSchedules().Single().Name);
        }

        [Fact]
        public void AnEnabledScheduleRunsAtItsTime()
        {
            // The database path is process-wide, so it is saved here and restored in the finally
            // block.
            string previous = Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath;
            Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = Path.Combine(folder, "app.db");
            // Disposing the singleton makes the next GetInstance work against the temporary
            // database instead of the previous one.
            ScheduleService.GetInstance().Dispose();
            try
            {
                var log = new List<string>();
                ScheduleService.GetInstance().AddCameraScheduleElapsed((sender, e) => log.Add(e.LogEntry.Description));
                ScheduleService.GetInstance().AddSchedule(new Schedule { Name = "Noon", CameraIds = { 9999 }, CameraActions = CameraActions.Broadcast, Triggers = { new ScheduleTrigger { StartDateTime = DateTime.Now, Duration = TimeSpan.FromMinutes(1) } } });
                ScheduleEntry entry = ScheduleService.GetInstance().GetSchedules().Single();
                // The entry's runner is private, so it is reached by reflection and enabled
                // directly instead of waiting for the service to enable it.
                object runner = typeof(ScheduleEntry).GetProperty("Runner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(entry);
                runner.GetType().GetMethod("SetEnabled", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(runner, new object[] { true });

                // Running the actions directly makes the test independent of the trigger's timer.
                entry.RunScheduledActions();
                // The run starts; as no camera of the schedule exists, it ends there.
                Assert.Equal(new[] { "Noon: NoValidAction" }, log);
            }
            finally
            {
                // Disposed again so no later test gets a service tied to this folder's database.
                ScheduleService.GetInstance().Dispose();
                Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = previous;
            }
        }

        [Theory]
        [InlineData(new string[0], ApplicationLaunchMode.Normal)]
        [InlineData(new[] { "/hidden" }, ApplicationLaunchMode.HiddenMode)]
        [InlineData(new[] { "/FullPreview" }, ApplicationLaunchMode.FullPreviewMode)]
        [InlineData(new[] { "/background" }, ApplicationLaunchMode.BackgroundMode)]
        public void ParserReadsEachLaunchMode(string[] args, ApplicationLaunchMode mode)
        {
            // With no arguments, the parser yields Start and the Normal mode; each switch only
            // changes the launch mode.
            ParserResult result = Parser.Parse(args);

            Assert.Equal(Command.Start, result.Command);
            Assert.Equal(mode, result.ApplicationLaunchMode);
        }

        [Fact]
        public void ParserReadsTaskBackupAndLanguageValues()
        {
            // Switch values are the next argument, so the task name keeps its space. /background
            // and /language still apply alongside /task.
            ParserResult task = Parser.Parse(new[] { "/task", "Night Task", "/background", "/language", "de" });
            Assert.Equal((Command.RunMediaAnalyzerScheduledTask, "Night Task", ApplicationLaunchMode.BackgroundMode, "de"),
                (task.Command, task.ScheduledTaskName, task.ApplicationLaunchMode, task.Language));

            ParserResult backup = Parser.Parse(new[] { "/backup", @"C:\b\settings.bak" });
            Assert.Equal((Command.Backup, @"C:\b\settings.bak"), (backup.Command, backup.BackupFileName));
        }

        [Fact]
        public void ParserLeavesOtherArgumentsAndMissingValues()
        {
            // Arguments that are not known switches are ignored, leaving Start in the Normal mode.
            ParserResult import = Parser.Parse(new[] { "41", "/some/folder" });
            Assert.Equal((Command.Start, ApplicationLaunchMode.Normal), (import.Command, import.ApplicationLaunchMode));

            // A /task with nothing after it still selects the command but leaves the task name
            // null.
            ParserResult cut = Parser.Parse(new[] { "/task" });
            Assert.Equal(Command.RunMediaAnalyzerScheduledTask, cut.Command);
            Assert.Null(cut.ScheduledTaskName);
        }

        [Fact]
        public void ImportFileSelectionHandsTheFileToTheNextPageAndHidesTheOthers()
        {
            string file = Path.Combine(folder, "cams.db");
            File.WriteAllText(file, "x");
            var selection = new ImportWizard.FileSelectionPage();
            var skipped = new ImportWizard.SkippedPage();
            var next = new ImportWizard.SelectedFilePage();
            // The progress page's type is loaded by name from the wizard's assembly and built with
            // a null argument to its one constructor.
            var progress = (DSUtilities.Templates.Wizard.Page)typeof(ImportWizard.SelectedFilePage).Assembly
                .GetType("ImportProgress.ImportProgressPage").GetConstructors()[0].Invoke(new object[] { null });
            using (var wizard = new DSUtilities.Templates.Wizard.Wizard(selection, skipped, next, progress))
            {
                var pathBox = (System.Windows.Forms.TextBox)typeof(ImportWizard.FileSelectionPage)
                    .GetField("pathBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(selection);
                // A path to a missing file keeps the wizard on the selection page.
                pathBox.Text = Path.Combine(folder, "missing.db");
                wizard.MoveNext();
                Assert.Same(selection, wizard.CurrentPage);

                pathBox.Text = file;
                // An existing file moves straight to the selected-file page, passing over the
                // skipped page.
                wizard.MoveNext();
                Assert.Same(next, wizard.CurrentPage);
                // The page data carries both the full path and the bare file name of the chosen
                // file.
                var data = (ImportWizard.SelectedFilePageData)next.GetPageData();
                Assert.Equal((file, "cams.db"), (data.ImportFilePath, data.ImportFileName));
                // After the move, the skipped page and the progress page are both hidden.
                Assert.True(skipped.IsHidden && progress.IsHidden);
            }
        }

        [Fact]
        public void MediaStoreKeepsQuotedNamesPlainSoTheMediaDialogListsTheirFiles()
        {
            // The store opens the application database, so its path is pointed at the temporary
            // folder and restored in the finally block.
            string previous = Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath;
            Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = Path.Combine(folder, "app.db");
            try
            {
                // The folder and file name both contain an apostrophe, the case that needs quoting
                // in SQLite.
                string camera = Directory.CreateDirectory(Path.Combine(folder, "Kid's room")).FullName;
                File.WriteAllText(Path.Combine(camera, "Kid's room1.mjpeg"), "x");
                var store = MetadataStore.MetadataStoreFactory<MediaAnalyzerCore.MediaFile>.GetInstance().GetMetadataStore(Settings.DBPersisters.ApplicationDatabaseManager.GetDMLManager());

                // Quoted as the main window records a capture (Constants.SQLiteDQuote).
                store.AddMetadata(new MediaAnalyzerCore.MediaFile { FileId = 7, FileName = "Kid''s room1.mjpeg", FileParentFolder = camera.Replace("'", "''") }, true);

                using (var form = new MediaAnalyzerCore.MediaFileMetadataForm(store))
                {
                    // The form must list the real path with single apostrophes. For example, the
                    // stored name "Kid''s room1.mjpeg" has to come back as "Kid's room1.mjpeg" so
                    // the file can be found.
                    Assert.Equal(Path.Combine(camera, "Kid's room1.mjpeg"), form.Files.Select(f => Path.Combine(f.FileParentFolder, f.FileName)).Single());
                }
            }
            finally
            {
                Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = previous;
            }
        }

        [Fact]
        public void DirectoryValidatorJudgesMissingReadOnlyAndGoodFolders()
        {
            IDirectoryValidator validator = IOFactory.Instance.CreateDirectoryValidator();
            string readOnly = Path.Combine(folder, "ro");
            Directory.CreateDirectory(readOnly);
            // The read-only attribute on the subfolder is what leads the validator to report
            // access denied below.
            File.SetAttributes(readOnly, FileAttributes.Directory | FileAttributes.ReadOnly);

            Assert.Equal(DirectoryValidationResultType.Valid, validator.Validate(folder, true, true).DirectoryValidationResultType);
            Assert.Equal(DirectoryValidationResultType.DirectoryDoesntExist, validator.Validate(Path.Combine(folder, "missing"), true, true).DirectoryValidationResultType);
            DirectoryValidationResultType denied = validator.Validate(readOnly, true, true).DirectoryValidationResultType;
            Assert.Equal(DirectoryValidationResultType.AccessDenied, denied);
            // Only the third argument differs from the call above, and it turns AccessDenied into
            // Valid for the read-only folder.
            Assert.Equal(DirectoryValidationResultType.Valid, validator.Validate(readOnly, true, false).DirectoryValidationResultType);
            // A blank path and a null path give two different results, so null is treated as a
            // missing setting rather than as an empty path.
            Assert.Equal(DirectoryValidationResultType.PathIsEmpty, validator.Validate(" ", true, true).DirectoryValidationResultType);
            Assert.Equal(DirectoryValidationResultType.MissingEventLogLocationFolderPath, validator.Validate(null, true, true).DirectoryValidationResultType);
            // Validating must leave no files behind in the folder it checked.
            Assert.Empty(Directory.GetFiles(folder));
        }

        [Fact]
        public void DiskUsageDeletionRemovesOldestFilesUntilTheSpaceIsFree()
        {
            string[] files = CreateMediaFiles(5, TimeSpan.FromHours(1), FileSize);
            // Free space is measured after the files exist, so the threshold below is relative to
            // it.
            ulong free = IOFactory.Instance.CreateDirectoryValidator().GetFreeDiskSpace(folder);
            // The threshold asks for 2.5 files' worth more than is free. Deleting the two oldest
            // frees 2 files, which is not enough; the third makes it 3 ≥ 2.5, so deletion stops
            // there.
            AutoFileDeletionCompletedEventArgs completed = RunDeletion(new AutoFileDeletionSettings
            {
                TargetFolderPath = folder, DeletionCriteria = AutoFileDeletionCriteria.MinSpaceThreshold,
                MinFreeDiskSpace = (long)free + FileSize * 5 / 2, MaxFileAgeInDays = 1
            });

            // Only the disk-size rule applies under this criterion: three deletions by size, none
            // by age, even though an age limit is set.
            Assert.Equal((0, 3), (completed.CreatedTimeFileDeletionCount, completed.DiskSizeFileDeletionCount));
            Assert.Equal(new[] { false, false, false, true, true }, files.Select(File.Exists));
        }

        [Fact]
        public void AgeDeletionRemovesOnlyFilesPastTheAge()
        {
            string[] files = CreateMediaFiles(4, TimeSpan.FromDays(1), 10);
            // Ages are 4, 3, 2 and 1 days, each less a minute. With a 2-day limit, only the first
            // two are past it, and a minimum free space of 0 deletes nothing by size.
            AutoFileDeletionCompletedEventArgs completed = RunDeletion(new AutoFileDeletionSettings
            {
                TargetFolderPath = folder, DeletionCriteria = AutoFileDeletionCriteria.All, MaxFileAgeInDays = 2, MinFreeDiskSpace = 0
            });

            Assert.Equal((2, 0), (completed.CreatedTimeFileDeletionCount, completed.DiskSizeFileDeletionCount));
            Assert.Equal(new[] { false, false, true, true }, files.Select(File.Exists));
        }

        [Fact]
        public void NoCriteriaDeletesNothing()
        {
            string[] files = CreateMediaFiles(2, TimeSpan.FromDays(30), 10);
            // With no criteria, the completion event is never raised, so the result is null and
            // every file stays despite the huge space threshold.
            Assert.Null(RunDeletion(new AutoFileDeletionSettings { TargetFolderPath = folder, DeletionCriteria = AutoFileDeletionCriteria.None, MinFreeDiskSpace = long.MaxValue }));
            Assert.All(files, file => Assert.True(File.Exists(file)));
        }

        /// <summary>Media files, oldest first and one step apart, the newest a step (less a minute) old.</summary>
        private string[] CreateMediaFiles(int count, TimeSpan step, long size)
        {
            // Even-numbered files go into the photos subfolder and odd ones straight into media,
            // so deletion has to search subfolders too.
            Directory.CreateDirectory(Path.Combine(folder, "media", "photos"));
            var files = new List<string>();
            for (int i = 0; i < count; i++)
            {
                string file = Path.Combine(folder, "media", i % 2 == 0 ? "photos" : string.Empty, "file" + i + ".avi");
                using (var stream = File.Create(file))
                {
                    // The file is filled with size zero bytes; the cast means size has to fit in
                    // an int.
                    stream.Write(new byte[size], 0, (int)size);
                }

                // Age is step times (count − i), less one minute. For count 4 and a one-day step,
                // file 0 is 4 days less a minute old and file 3 is 1 day less a minute old.
                File.SetLastWriteTimeUtc(file, DateTime.UtcNow - TimeSpan.FromTicks(step.Ticks * (count - i)) + TimeSpan.FromMinutes(1));
                files.Add(file);
            }

            return files.ToArray();
        }

        private static AutoFileDeletionCompletedEventArgs RunDeletion(AutoFileDeletionSettings settings)
        {
            // Deletion is pointed at the media subfolder where the files are created.
            settings.TargetFolderPath = Path.Combine(settings.TargetFolderPath, "media");
            AutoFileDeletionCompletedEventArgs completed = null;
            EventHandler<AutoFileDeletionCompletedEventArgs> handler = (sender, e) => completed = e;
            AutoFileDeletionServicesProxy service = AutoFileDeletionServicesProxy.Instance;
            // The service is a shared instance, so the handler is removed in finally even if the
            // run throws.
            service.AutoFileDeletionCompleted += handler;
            try
            {
                service.ApplyAutoFileDeletionSettings(settings);
                service.ForceDeleteFiles(true);
            }
            finally
            {
                service.AutoFileDeletionCompleted -= handler;
            }

            // completed is read right after ForceDeleteFiles returns, so the result is only seen
            // if the event is raised before that call ends; otherwise this returns null.
            return completed;
        }
    }
}
