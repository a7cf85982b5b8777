/*
 * Drives the running main window through its menus and its private members to check the media-file
 * dialog, the automatic file-deletion service and the command-line launch modes. Each test
 * receives the MainWindowFixture shared by the MainWindowJobs collection. app.Ui runs work on the
 * UI thread, app.Call and app.Get reach private methods and fields by name, and app.Answer is a
 * callback that is handed each form that opens. The window and the settings object are shared
 * across the collection, so every test that changes them puts the old values back in a finally
 * block.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ApplicationHost;
using CommandLineParser;
using MediaAnalyzerCore;
using MetadataStore;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>The media-file dialog and the command-line launch modes, through the main window.</summary>
    [Collection("MainWindowJobs")]
    public class FilesMainWindowJobsTests
    {
        private readonly MainWindowFixture app;

        public FilesMainWindowJobsTests(MainWindowFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void MediaFileDialogFromTheToolsMenuMovesAndDeletesAPhotoAndTheStoreFollows()
        {
            app.EnsureCameras(1);
            var store = (IMetadataStore<MediaFile>)app.Call("GetMetadataStore");
            // DefaultIfEmpty makes Max return 0 on an empty store instead of throwing. Any file
            // whose id is above this value must be new: with ids 3 and 7 stored, before is 7 and
            // the photo is the first file with an id above 7.
            long before = store.GetAll().Select(f => f.FileId).DefaultIfEmpty().Max();
            // The photo command needs a capturing camera, so the test waits for the active camera
            // to report Capturing before clicking.
            Assert.True(MainWindowFixture.Wait(() => app.Ui(() => ((Cameras.ICamera)app.Call("GetActiveCamera")).CaptureStatus == Cameras.CaptureState.Capturing)));
            app.Ui(() => app.Get<ToolStripMenuItem>("takePhotoMenuItem").PerformClick());
            Assert.True(MainWindowFixture.Wait(() => store.GetAll().Any(f => f.FileId > before)), "the photo was not recorded");
            MediaFile photo = store.GetAll().First(f => f.FileId > before);

            // The "N" format gives 32 hex digits with no hyphens, so each run gets its own folder
            // name.
            string target = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N"))).FullName;
            string listed = null, movedTo = null;
            Exception failure = null;
            bool finished = false;
            // The handler works only on the first MediaFileMetadataForm it sees; the listed check
            // stops it from running twice. It moves and deletes the photo through the dialog's own
            // methods and stores any exception, so the test thread can assert on it after the
            // dialog is done.
            app.Answer = form =>
            {
                if (!(form is MediaFileMetadataForm dialog) || listed != null) return false;
                try
                {
                    listed = string.Join(",", dialog.Files.Select(f => f.FileName));
                    dialog.MoveFiles(dialog.Files.Where(f => f.FileId == photo.FileId), target);
                    // The store is read between the move and the delete, to show that the move
                    // alone changed the recorded parent folder.
                    movedTo = store.GetAll().Single(f => f.FileId == photo.FileId).FileParentFolder;
                    dialog.DeleteFiles(dialog.Files.Where(f => f.FileId == photo.FileId));
                }
                catch (Exception e)
                {
                    failure = e;
                }

                finished = true;
                return false;
            };
            try
            {
                Assert.Contains("MediaFileMetadataForm", app.Dialog(() => app.Get<ToolStripMenuItem>("recordingsAndPhotosMenuItem").PerformClick()));
                Assert.True(MainWindowFixture.Wait(() => finished));
            }
            finally
            {
                // Clearing Answer keeps this handler away from dialogs opened by later tests.
                app.Answer = null;
            }

            Assert.Null(failure);
            Assert.Contains(photo.FileName, listed);
            Assert.Equal(target, movedTo);
            // After the delete, the target folder must be empty, the original path must be gone
            // and the store must have dropped the id. The empty folder is then removed.
            Assert.Empty(Directory.GetFiles(target));
            Assert.False(File.Exists(Path.Combine(photo.FileParentFolder, photo.FileName)));
            Assert.DoesNotContain(store.GetAll(), f => f.FileId == photo.FileId);
            Directory.Delete(target);
        }

        [Fact]
        public void DeletionSettingsChangedWhileTheDeletionServiceIsStoppedReachItsNextPass()
        {
            var service = BackgroundServices.AutoFileDeletionServicesProxy.Instance;
            var settings = SettingsProvider.GetInstance().GetSettings();
            var media = settings.GeneralSettings.MediaFileSettings;
            string folderBefore = media.RecordingFolderPath;
            var modeBefore = media.DeletionMode;
            // The file is dated ten days back and the threshold is two days, so in FileAge mode it
            // is old enough to be deleted on the service's next pass.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "aged-" + Guid.NewGuid().ToString("N"))).FullName;
            string old = Path.Combine(folder, "old.mjpeg");
            File.WriteAllText(old, "x");
            File.SetLastWriteTimeUtc(old, DateTime.UtcNow.AddDays(-10));
            // The service is stopped before the settings change. The test shows that settings
            // persisted while it is stopped are picked up when it starts again.
            app.Ui(service.StopService);
            try
            {
                media.RecordingFolderPath = folder;
                media.DeletionMode = ApplicationSettings.MediaFileDeletionMode.FileAge;
                media.MaxFileAgeInDaysThreshold = 2;
                app.Ui(() => SettingsProvider.GetInstance().PersistApplicationSettings(settings));
                app.Ui(service.StartService);
                Assert.True(MainWindowFixture.Wait(() => !File.Exists(old)), "the new deletion settings were dropped");
            }
            finally
            {
                // The folder and mode are restored and persisted, and the service is restarted, so
                // the other tests keep their deletion setup.
                media.RecordingFolderPath = folderBefore;
                media.DeletionMode = modeBefore;
                app.Ui(() => SettingsProvider.GetInstance().PersistApplicationSettings(settings));
                app.Ui(service.StartService);
            }
        }

        [Fact]
        public void BackupNamedOnTheCommandLineOpensTheBackupDialogWithThatFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "cmdline-" + Guid.NewGuid().ToString("N") + ".bak");
            // Only the backup dialog that carries exactly this file name is accepted. Any other
            // form is left alone because the handler returns false.
            app.Answer = form => form is BackupRestore.BackupForm backup && backup.BackupFileName == file && backup.Accept();
            try
            {
                app.Call("RunCommand", Parser.Parse(new[] { "/backup", file }));
            }
            finally
            {
                app.Answer = null;
                // RunCommand may leave its result in the commandLineResult field, so the field is
                // cleared for later tests.
                SetCommandLine(null);
            }

            Assert.True(File.Exists(file));
            // The backup is expected to have the same size as the window's database file, read
            // from the private databaseFilePath field.
            Assert.Equal(new FileInfo(app.Get<string>("databaseFilePath")).Length, new FileInfo(file).Length);
            File.Delete(file);
        }

        [Fact]
        public void BackgroundLaunchStartsTheWindowTransparent()
        {
            try
            {
                app.Call("RunCommand", Parser.Parse(new[] { "/background" }));
                // An opacity of 0 means the window exists but is not seen. The finally block sets
                // it back to fully opaque.
                Assert.Equal(0d, app.Ui(() => app.Form.Opacity));
            }
            finally
            {
                app.Ui(() => app.Form.Opacity = 1);
                SetCommandLine(null);
            }
        }

        [Fact]
        public void HiddenLaunchHidesTheWindowOnlyWhenLaunchedAtStartUp()
        {
            var general = SettingsProvider.GetInstance().GetSettings().GeneralSettings;
            bool previous = general.LaunchOnWindowsStart;
            try
            {
                // With LaunchOnWindowsStart off, /hidden must leave the window visible, and
                // HandleCommandLine clears commandLineResult to null.
                general.LaunchOnWindowsStart = false;
                SetCommandLine(Parser.Parse(new[] { "/hidden" }));
                app.Call("HandleCommandLine");
                Assert.True(app.Ui(() => app.Form.Visible));
                Assert.Null(app.Get<ParserResult>("commandLineResult"));

                // With LaunchOnWindowsStart on, the same argument hides the window.
                general.LaunchOnWindowsStart = true;
                SetCommandLine(Parser.Parse(new[] { "/hidden" }));
                app.Call("HandleCommandLine");
                Assert.False(app.Ui(() => app.Form.Visible));
            }
            finally
            {
                general.LaunchOnWindowsStart = previous;
                // If the window is still hidden, the tray icon's double-click handler is called to
                // show it again; the final assert checks that this worked.
                if (!app.Ui(() => app.Form.Visible)) app.Call("OnTrayIconDoubleClick", null, null);
            }

            Assert.True(app.Ui(() => app.Form.Visible));
        }

        [Fact]
        public void FullPreviewLaunchAtStartUpOpensTheFullScreenPreview()
        {
            app.EnsureCameras(1);
            // The database path is set from the window's private field before HandleCommandLine
            // runs the full-preview launch.
            Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = app.Get<string>("databaseFilePath");
            var general = SettingsProvider.GetInstance().GetSettings().GeneralSettings;
            bool previous = general.LaunchOnWindowsStart;
            try
            {
                general.LaunchOnWindowsStart = true;
                SetCommandLine(Parser.Parse(new[] { "/fullpreview" }));
                app.Call("HandleCommandLine");
                // Full screen means the private flag is set, the grid is in vertical mode and the
                // menu strip is hidden. Closing full screen in the finally block brings the menu
                // back.
                Assert.True(app.Get<bool>("isFullScreen"));
                Assert.Equal(PreviewLayoutManager.PlmMode.VerticalMode, app.Ui(() => app.Get<PreviewLayoutManager.ControlLayoutPanel>("layoutPanel").PlmMode));
                Assert.False(app.Ui(() => app.Get<ToolStrip>("menuStrip").Visible));
            }
            finally
            {
                general.LaunchOnWindowsStart = previous;
                if (app.Get<bool>("isFullScreen")) app.Call("OnCloseFullScreenClicked", null, null);
            }

            Assert.True(app.Ui(() => app.Get<ToolStrip>("menuStrip").Visible));
        }

        [Fact]
        public void ImportProgressPageImportsItsCamerasLogsEachAndStopsWhenCancelled()
        {
            app.EnsureCameras(1);
            // All four names share a random six-hex-digit prefix, with b, c and d added to the
            // second, third and fourth, so the cleanup can find every imported camera by that
            // prefix alone.
            string first = "Imp" + Guid.NewGuid().ToString("N").Substring(0, 6), second = first + "b", third = first + "c", fourth = first + "d";
            var wizard = StartImport(false, first, second);
            Assert.True(MainWindowFixture.Wait(() => Completed(wizard)), "the import did not complete");
            Assert.Contains(first, CameraNames());
            Assert.Contains(second, CameraNames());
            var log = AppEventLog.Factory.Instance.GetEventLog();
            // The log entry is formatted with the camera name and the import file name "cams.db"
            // that StartImport puts into the page data.
            Assert.Contains(log.Entries, e => e.Description == string.Format(SecurityMonitorPro.StringResource.Strings.ImportWizard_EventLogEntry_CameraAdded, second, "cams.db"));

            // This import is cancelled right after its wizard is shown. After two seconds it must
            // not have completed, and its last camera must not have been added.
            var cancelled = StartImport(true, third, fourth);
            System.Threading.Thread.Sleep(2000);
            Assert.False(Completed(cancelled));
            Assert.DoesNotContain(fourth, CameraNames());

            app.Ui(() =>
            {
                wizard.Close();
                cancelled.Close();
                // The camera manager is reached through its private static GetInstance. Each
                // imported camera is removed by its settings Id, with true as the second argument
                // to RemoveCamera.
                Type manager = MainWindowFixture.MainType.Assembly.GetType("Application.CameraManager");
                object instance = manager.GetMethod("GetInstance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                foreach (Cameras.ICamera camera in app.AllCameras().Cast<Cameras.ICamera>().Where(c => c.Settings.DisplayName.StartsWith(first)))
                {
                    manager.GetMethod("RemoveCamera", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(instance, new object[] { ((Cameras.Settings.Ex.CameraSettingsDecor)camera.Settings).Id, true });
                }
            });
        }

        /// <summary>Shows the program's import progress page in a wizard with these cameras to import.</summary>
        private DSUtilities.Templates.Wizard.Wizard StartImport(bool cancel, params string[] names) => app.Ui(() =>
        {
            // The page type is loaded from the program's assembly by name and built with its first
            // constructor, given null as its one argument.
            var page = (DSUtilities.Templates.Wizard.Page)MainWindowFixture.MainType.Assembly.GetType("ImportProgress.ImportProgressPage").GetConstructors()[0].Invoke(new object[] { null });
            var data = (ImportWizard.ImportPageData)page.GetPageData();
            data.ImportFileName = "cams.db";
            // The page data is filled the way the wizard's earlier pages would fill it: the file
            // name, the import folder from the settings, the count, and one USB camera settings
            // object per name.
            data.FileLocation = SettingsProvider.GetInstance().GetSettings().ApplicationState.ImportExportFolderLocation;
            data.NumberOfCamerasToImport = names.Length;
            foreach (string name in names)
            {
                var settings = (Cameras.Settings.Ex.CameraSettingsDecor)Cameras.Settings.Ex.CameraSettingsFactoryEx.Instance.CreateCameraSettings();
                settings.DisplayName = name;
                settings.CaptureSettings = new Cameras.Settings.UsbCameraCaptureSettings { VideoDeviceName = name };
                data.ImportCameraList.Add(settings);
            }

            var wizard = new DSUtilities.Templates.Wizard.Wizard(page);
            wizard.Show();
            // RequestCancel is called only after Show, so the import has already begun when the
            // cancel request arrives.
            if (cancel) page.GetType().GetMethod("RequestCancel").Invoke(page, new object[] { true });
            return wizard;
        });

        /// <summary>
        /// Reads the wizard's private completed flag.
        /// </summary>
        private static bool Completed(DSUtilities.Templates.Wizard.Wizard wizard) =>
            (bool)typeof(DSUtilities.Templates.Wizard.Wizard).GetField("completed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);

        /// <summary>
        /// Each display name is read on the UI thread, one camera at a time.
        /// </summary>
        private string[] CameraNames() => app.AllCameras().Cast<Cameras.ICamera>().Select(c => app.Ui(() => c.Settings.DisplayName)).ToArray();

        /// <summary>
        /// Writes the form's private commandLineResult field; passing null clears it.
        /// </summary>
        private void SetCommandLine(ParserResult result) => app.Ui(() =>
            MainWindowFixture.MainType.GetField("commandLineResult", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app.Form, result));
    }
}
