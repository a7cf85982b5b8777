/*
 * Tests settings dialogs and media and backup forms built directly, without the main window. Each
 * settings dialog edits a Copy, read through reflection, and Accept is called as the OK button
 * would; the tests check what is refused and what is written back. Each test instance has its own
 * temp folder, created in the constructor and deleted with its contents in Dispose. FakeStore
 * keeps media metadata in memory and records every save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BackupRestore;
using Cameras.Settings;
using Cameras.Settings.Ex;
using MediaAnalyzerCore;
using MetadataStore;
using SecurityMonitorPro;
using Settings.DBPersisters;
using Xunit;

namespace CameraMonitor.Tests
{
    public class DialogsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dlg-" + Guid.NewGuid().ToString("N"));

        public DialogsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MotionDialogRefusesTriggerOutsideRangeAndReturnsNothing()
        {
            var settings = new CameraSettingsDecor { DisplayName = "Door" };
            using (var form = new MotionDetectionForm(null, settings, settings.MonitoringSettings, settings.RotationSettings))
            {
                // A trigger of zero is set on the copy, which the dialog must refuse.
                GetCopy<IMonitoringSettings>(form).MotionTrigger = 0;

                Assert.False(form.Accept());
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.NotEmpty(form.ErrorText);
                Assert.Null(form.GetMonitoringSettings());
                // The original settings keep the trigger a fresh settings object starts with.
                Assert.Equal(5, settings.MonitoringSettings.MotionTrigger);
            }
        }

        [Fact]
        public void MotionDialogReturnsEditedCopyOnOkAndWritesItBack()
        {
            var settings = new CameraSettingsDecor { DisplayName = "Door" };
            var original = settings.MonitoringSettings;
            using (var form = new MotionDetectionForm(null, settings, original, settings.RotationSettings))
            {
                GetCopy<IMonitoringSettings>(form).MotionTrigger = 40;

                Assert.True(form.Accept());
                var edited = form.GetMonitoringSettings();
                // The edited copy is a separate object, yet the original shows 40 too, so OK
                // writes the copy back into it.
                Assert.NotSame(original, edited);
                Assert.Equal(40, edited.MotionTrigger);
                Assert.Equal(40, original.MotionTrigger);
            }
        }

        [Fact]
        public void IntervalMonitoringNeedsPositiveInterval()
        {
            var settings = new MonitoringSettings { MonitoringType = MonitoringType.RegularInterval, Interval = 0 };
            // Check returns an error text for a zero interval and null for 30.
            Assert.NotNull(MotionDetectionForm.Check(settings));
            settings.Interval = 30;
            Assert.Null(MotionDetectionForm.Check(settings));
        }

        [Fact]
        public void EmailDialogChecksServerAndAddresses()
        {
            var settings = new EmailSettings { From = "cam@example.org", To = "a@example.org; b@example.org" };
            using (var form = new EmailSettingsForm(settings, MonitoringType.MotionDetection))
            {
                // These settings have no SMTP host, so the first Accept fails.
                Assert.False(form.Accept());
                var copy = GetCopy<IEmailSettings>(form);
                copy.SmtpServerSettings.Host = "127.0.0.1";
                // An address list that is not addresses is refused; the semicolon-separated pair
                // is accepted.
                copy.To = "not an address";
                Assert.False(form.Accept());
                copy.To = "a@example.org; b@example.org";
                Assert.True(form.Accept());
                // After OK, the host from the copy is in the original settings.
                Assert.Equal("127.0.0.1", settings.SmtpServerSettings.Host);
            }
        }

        [Fact]
        public void RecordingDialogSetsTypeAndRefusesBadPrefix()
        {
            var settings = new CameraSettingsDecor { DisplayName = "Yard" };
            using (var form = new RecordingSettingsForm(settings, RecordingType.Animation))
            {
                var copy = GetCopy<IRecordingSettings>(form);
                Assert.Equal(RecordingType.Animation, copy.RecordingType);
                // Once the camera name is no longer used, the prefix is checked, and one with a
                // slash is refused.
                copy.IsToUseCameraName = false;
                copy.FileNamePrefix = "a/b";
                Assert.False(form.Accept());
                copy.FileNamePrefix = "yard";
                Assert.True(form.Accept());
                Assert.Equal("yard", form.GetRecordingSettings().FileNamePrefix);
            }
        }

        [Fact]
        public void LaunchProgramAndDateTimeDialogsRefuseInvalidInput()
        {
            using (var form = new LaunchProgramSettingsForm(new LaunchProgramSettings { ProgramName = Path.Combine(folder, "missing.exe") }))
            {
                Assert.False(form.Accept());
                // After a refused Accept the dialog returns no settings.
                Assert.Null(form.GetLaunchProgramSettings());
            }

            // A lone "%" is not a valid custom date and time format string in .NET.
            using (var form = new DateTimeLabelSettingsForm(new DateTimeLabelSettings { DateTimeFormat = "%" }))
            {
                Assert.False(form.Accept());
            }
        }

        [Fact]
        public void MediaFileDialogMovesAndDeletesFilesAndTellsSubscribers()
        {
            var target = Directory.CreateDirectory(Path.Combine(folder, "moved")).FullName;
            File.WriteAllText(Path.Combine(folder, "a.avi"), "a");
            File.WriteAllText(Path.Combine(folder, "b.jpg"), "b");
            // The third entry has no file on disk. The form lists only the two files that exist.
            var store = new FakeStore(
                new MediaFile { FileId = 1, FileName = "a.avi", FileParentFolder = folder },
                new MediaFile { FileId = 2, FileName = "b.jpg", FileParentFolder = folder },
                new MediaFile { FileId = 3, FileName = "gone.jpg", FileParentFolder = folder });
            using (var form = new MediaFileMetadataForm(store, "b.jpg"))
            {
                MediaFileMovedEventArgs moved = null;
                MediaFilesDeletedEventArgs deleted = null;
                form.AddMediaFileMovedHandler((s, e) => moved = e);
                form.AddMediaFilesDeletedHandler((s, e) => deleted = e);
                Assert.Equal(new[] { "a.avi", "b.jpg" }, form.Files.Select(f => f.FileName));

                // Moving a.avi must raise the moved event with the new path, move the file and
                // save its metadata with the new folder.
                form.MoveFiles(form.Files.Where(f => f.FileId == 1), target);
                Assert.Equal(Path.Combine(target, "a.avi"), moved.GetModifiedSourceFilePath());
                Assert.True(File.Exists(Path.Combine(target, "a.avi")));
                Assert.Equal(target, store.Saved.Single().FileParentFolder);

                // Deleting b.jpg must raise the deleted event with its old path, remove the file
                // and drop it from the list.
                form.DeleteFiles(form.Files.Where(f => f.FileId == 2));
                Assert.Equal(new[] { Path.Combine(folder, "b.jpg") }, deleted.GetFilePaths());
                Assert.False(File.Exists(Path.Combine(folder, "b.jpg")));
                Assert.DoesNotContain(form.Files, f => f.FileId == 2);
            }
        }

        [Fact]
        public void MediaFileThatTheSystemCannotOpenIsShownToOpenByHand()
        {
            string path = Path.Combine(folder, "c.avi");
            File.WriteAllText(path, "c");
            string shown = null;
            // A WinForms timer checks every 100 ms for modal forms, collects their private string
            // fields and closes them. This lets the Open click return when it shows a message.
            var closer = new Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                foreach (Form box in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    shown = string.Join(" ", box.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Select(f => f.GetValue(box)).OfType<string>());
                    box.Close();
                }
            };
            using (closer)
            using (var form = new MediaFileMetadataForm(new FakeStore(new MediaFile { FileId = 1, FileName = "c.avi", FileParentFolder = folder }), "c.avi"))
            {
                form.Show();
                closer.Start();
                // Only the form's direct children and their buttons are searched for Open.
                form.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()).Single(b => b.Text == "Open").PerformClick();
            }

            Assert.Contains(path, shown);
        }

        [Fact]
        public void BackupDialogCopiesDatabaseOnlyToExistingFolder()
        {
            // The static database path is shared, so the old value is put back in finally.
            var previous = ApplicationDatabaseManager.DatabaseFilePath;
            ApplicationDatabaseManager.DatabaseFilePath = Path.Combine(folder, "data.db");
            try
            {
                File.WriteAllText(ApplicationDatabaseManager.DatabaseFilePath, "data");
                // A backup into a folder that does not exist is refused.
                using (var form = new BackupForm(Path.Combine(folder, "no such folder", "x.bak")))
                {
                    Assert.False(form.Accept());
                    form.BackupFileName = Path.Combine(folder, "x.bak");
                    Assert.True(form.Accept());
                    // The backup file holds the database file's contents.
                    Assert.Equal("data", File.ReadAllText(form.BackupFileName));
                }
            }
            finally
            {
                ApplicationDatabaseManager.DatabaseFilePath = previous;
            }
        }

        private static T GetCopy<T>(Form form)
        {
            // Unlike Field in the main-window tests, only non-public instance properties are
            // searched here.
            return (T)form.GetType().GetProperty("Copy", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form, null);
        }

        private sealed class FakeStore : IMetadataStore<MediaFile>
        {
            private readonly List<MediaFile> files;

            public FakeStore(params MediaFile[] files)
            {
                // The array is copied into a list, so RemoveMetadata changes only the store's own
                // list.
                this.files = files.ToList();
            }

            public List<MediaFile> Saved { get; } = new List<MediaFile>();

            public string TableName { get; set; }

            public bool AddMetadata(MediaFile item, bool replace)
            {
                // Every item passed in is recorded and reported as saved; replace is ignored.
                Saved.Add(item);
                return true;
            }

            public bool RemoveMetadata(MediaFile item) => files.Remove(item);

            /// <summary>
            /// The live list is returned, so removals show at once.
            /// </summary>
            public IEnumerable<MediaFile> GetAll() => files;
        }
    }
}
