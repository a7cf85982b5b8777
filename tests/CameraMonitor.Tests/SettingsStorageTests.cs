/*
 * Tests that camera settings, application settings and media-file records survive a save and a
 * later load from the SQLite file, and that cloned settings are independent copies. Each test
 * instance gets its own temporary folder. The constructor points the static
 * `ApplicationDatabaseManager.DatabaseFilePath` at `app.db` inside that folder, and `Dispose`
 * releases pooled connections before deleting it. Round-trip tests write through the application's
 * manager and then read back through a new `DMLManagerProxy` on the same path, so the checked
 * values have to come from the file. The remaining tests cover legacy database import, an
 * unreadable database file and the detection of non-ANSI characters.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using ApplicationSettings;
using Cameras.Settings;
using Cameras.Settings.Ex;
using DatabaseManagerSQLite;
using Helpers;
using MediaAnalyzerCore;
using MetadataStore;
using Settings.DBPersisters;
using Xunit;

namespace CameraMonitor.Tests
{
    public class SettingsStorageTests : IDisposable
    {
        /// <summary>
        /// The GUID in `N` format makes the folder unique, so every test gets a database of its
        /// own. The constructor does not create the folder, so tests that write files into it
        /// directly call `Directory.CreateDirectory` first.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

        public SettingsStorageTests()
        {
            // `DatabaseFilePath` is static and shared by the whole process, so it is set again for
            // every test before any persister is built.
            ApplicationDatabaseManager.DatabaseFilePath = Path.Combine(folder, "app.db");
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the database file open, and an open file would
            // stop the recursive delete below.
            SQLiteConnection.ClearAllPools();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The settings come from the factory singleton and are cast to `CameraSettingsDecor`,
        /// which throws if the factory returns a different type. The cameras share the loopback
        /// address and port and differ only by name and URL.
        /// </summary>
        private static CameraSettingsDecor IpCamera(string name, string url)
        {
            var settings = (CameraSettingsDecor)CameraSettingsFactoryEx.Instance.CreateCameraSettings();
            settings.DisplayName = name;
            settings.CaptureSettings = new IPCameraCaptureSettings { Url = url, IPAddress = "127.0.0.1", HttpPort = 8000 };
            return settings;
        }

        [Fact]
        public void CamerasSurviveSaveAndFreshLoadFromTheDatabaseFile()
        {
            var persister = new CameraSettingsPersisterUsingSQLite(ApplicationDatabaseManager.GetDMLManager());
            var front = IpCamera("Front door", "http://127.0.0.1:8000/a.jpg");
            // `front` gets the higher `Index` but is inserted first. The assertion that loads come
            // back as Garage then Front door therefore shows that loading orders by `Index`, not
            // by insertion.
            front.Index = 1;
            // The later `HasFlag` checks require this combination to carry both the `Monitoring`
            // and the `Broadcasting` bits after a round trip.
            front.ActionToStartNextTime = CameraAction.StartMonitoring | CameraAction.BroadcastOnly;
            var label = SettingsFactory.Instance.CreateTextLabelSettings();
            label.RtfString = "{\\rtf1 Front}";
            // The colour is later compared through `ToArgb`, because `Color` equality also takes
            // into account how the colour was created, not only its channel values.
            label.ForeColor = Color.FromArgb(94, 247, 88);
            front.PreviewSettings.TextLabels.Add(label);
            var garage = IpCamera("Garage", "http://127.0.0.1:8000/b.jpg");
            garage.Index = 0;
            var yard = IpCamera("Yard", "http://127.0.0.1:8000/c.jpg");
            // Each `Id` comes from the return value of the insert and is stored back on the
            // object, so the later update and delete address the right rows.
            front.Id = persister.InsertCameraSettings(front);
            garage.Id = persister.InsertCameraSettings(garage);
            yard.Id = persister.InsertCameraSettings(yard);
            // This change is made after the insert and reaches the file only through
            // `UpdateCameraSettings`, which the assertion on 42 confirms.
            front.MonitoringSettings.MotionTrigger = 42;
            persister.UpdateCameraSettings(front);
            // Once `yard` is deleted, exactly two cameras are expected on reload.
            persister.DeleteCameraSettings(yard);

            // A new proxy over the same file path reads through a connection separate from the one
            // used for writing.
            var loaded = new CameraSettingsPersisterUsingSQLite(new DMLManagerProxy(ApplicationDatabaseManager.DatabaseFilePath))
                .GetAllCameraSettings().Cast<CameraSettingsDecor>().ToList();

            Assert.Equal(new[] { "Garage", "Front door" }, loaded.Select(c => c.DisplayName));
            Assert.NotEqual(front.Id, garage.Id);
            var loadedFront = loaded[1];
            Assert.Equal(front.Id, loadedFront.Id);
            // This relies on the settings type's own equality covering the whole object graph
            // after the reload.
            Assert.Equal(front, loadedFront);
            Assert.Equal(42, loadedFront.MonitoringSettings.MotionTrigger);
            Assert.Equal("http://127.0.0.1:8000/a.jpg", ((IIPCameraCaptureSettings)loadedFront.CaptureSettings).Url);
            Assert.Equal(label.ForeColor.ToArgb(), loadedFront.PreviewSettings.TextLabels.Single().ForeColor.ToArgb());
            Assert.True(loadedFront.ActionToStartNextTime.HasFlag(CameraAction.Monitoring));
            Assert.True(loadedFront.ActionToStartNextTime.HasFlag(CameraAction.Broadcasting));
        }

        [Fact]
        public void ApplicationSettingsSurviveSaveAndFreshLoadFromTheDatabaseFile()
        {
            var persister = new ApplicationSettingsPersisterUsingSQLite(ApplicationDatabaseManager.GetDMLManager());
            // On a fresh database this returns default settings, and the next line checks that the
            // event log is enabled by default.
            var settings = persister.GetApplicationSettings();
            Assert.True(settings.GeneralSettings.EventLogSettings.Enabled);
            settings.GeneralSettings.EventLogSettings.Enabled = false;
            settings.GeneralSettings.Language = ApplicationLanguage.French;
            // `|=` adds the `EventLog` flag and keeps any dialogs that are already disabled.
            settings.GeneralSettings.DisabledConfirmationDialogs |= ConfirmationDialogType.EventLog;
            settings.GeneralSettings.MediaFileSettings.RecordingFolderPath = "/media/rec";
            settings.ApplicationState.MainWindowSize = new Size(800, 600);
            persister.UpdateApplicationSettings(settings);

            var loaded = new ApplicationSettingsPersisterUsingSQLite(new DMLManagerProxy(ApplicationDatabaseManager.DatabaseFilePath)).GetApplicationSettings();

            Assert.Equal(settings, loaded);
            Assert.False(loaded.GeneralSettings.EventLogSettings.Enabled);
            Assert.True(loaded.GeneralSettings.DisabledConfirmationDialogs.HasFlag(ConfirmationDialogType.EventLog));
            Assert.Equal("/media/rec", loaded.GeneralSettings.MediaFileSettings.RecordingFolderPath);
            Assert.Equal(new Size(800, 600), loaded.ApplicationState.MainWindowSize);
        }

        [Fact]
        public void AnEditedCloneLeavesTheOriginalUnchanged()
        {
            var original = IpCamera("Porch", "http://127.0.0.1:8000/p.jpg");
            original.PreviewSettings.TextLabels.Add(SettingsFactory.Instance.CreateTextLabelSettings());
            // `snapshot` is a second clone, taken before any edits, to prove later that `original`
            // has not changed.
            var snapshot = (CameraSettingsDecor)original.Clone();

            var edited = (CameraSettingsDecor)original.Clone();
            Assert.Equal(original, edited);
            // Each edit reaches a different nested object: monitoring, capture, an existing label,
            // the label list and broadcasting. Any of them would show up in `original` if `Clone`
            // shared references.
            edited.MonitoringSettings.MotionTrigger = 77;
            ((IIPCameraCaptureSettings)edited.CaptureSettings).Url = "http://127.0.0.1:9/x.jpg";
            edited.PreviewSettings.TextLabels[0].X = 300;
            edited.PreviewSettings.TextLabels.Add(SettingsFactory.Instance.CreateTextLabelSettings());
            edited.BroadcastingSettings.Port = 9999;

            Assert.NotEqual(original, edited);
            Assert.Equal(snapshot, original);
            Assert.Single(original.PreviewSettings.TextLabels);
            Assert.Equal(0, original.PreviewSettings.TextLabels[0].X);

            // The holder has to work on its own copy of the broadcasting settings, because
            // changing the port it returns must leave `original` untouched.
            var page = new CameraSettingsData.BroadcastingSettingsHolder();
            page.LoadSettings(original.BroadcastingSettings);
            page.GetSettings().Port = 1;
            Assert.Equal(snapshot.BroadcastingSettings.Port, original.BroadcastingSettings.Port);
        }

        [Fact]
        public void CriticalCaptureAndMonitoringChangesAreTold()
        {
            var usb = new UsbCameraCaptureSettings { VideoDeviceName = "cam0" };
            var sameDevice = (UsbCameraCaptureSettings)usb.Clone();
            sameDevice.ResizePreviewToFitInWindow = !usb.ResizePreviewToFitInWindow;
            // A change only to preview resizing counts as non-critical, so the settings still
            // compare equal.
            Assert.True(usb.CriticalSettingsEquals(sameDevice));
            sameDevice.AudioDeviceSettings.ID = "mic1";
            // A different audio device ID is a critical difference.
            Assert.False(usb.CriticalSettingsEquals(sameDevice));
            // Capture settings of a different camera type never compare critically equal.
            Assert.False(usb.CriticalSettingsEquals(new IPCameraCaptureSettings()));

            var monitoring = new MonitoringSettings();
            var colourOnly = (MonitoringSettings)monitoring.Clone();
            colourOnly.MotionHighlightColor = Color.Blue;
            // A change only to the highlight colour is non-critical for monitoring. A change to
            // the monitoring type, made next, is critical.
            Assert.True(monitoring.CriticalSettingsEquals(colourOnly));
            colourOnly.MonitoringType = MonitoringType.RegularInterval;
            Assert.False(monitoring.CriticalSettingsEquals(colourOnly));
        }

        [Fact]
        public void PreviousVersionDatabaseIsImportedAndOlderStoresReportUnreadable()
        {
            string legacyPath = Path.Combine(folder, "old.s3db");
            // The folder has to exist before `DMLManagerProxy` creates `old.s3db` in it.
            Directory.CreateDirectory(folder);
            var legacy = new DMLManagerProxy(legacyPath);
            // A `Cameras` table with this column layout is built by hand, and the current
            // persister then inserts a camera into it.
            legacy.ExecuteNonQuery(new SQLiteCommand("CREATE TABLE Cameras (Id INTEGER PRIMARY KEY AUTOINCREMENT, CameraIndex INTEGER NOT NULL, Data TEXT NOT NULL)"));
            new CameraSettingsPersisterUsingSQLite(legacy).InsertCameraSettings(IpCamera("Old cam", "http://127.0.0.1:8000/o.jpg"));

            // The `FBDB` persister from the factory opens that file and has to return the inserted
            // camera.
            using (var persister = DbPersisterFactory.Instance.CreateFBDBCreateCameraSettingsPersister(legacyPath))
            {
                Assert.Equal("Old cam", persister.GetAllCameraSettings().Single().DisplayName);
            }

            using (var persister = DbPersisterFactory.Instance.CreateOldCameraSettingsPersister(Path.Combine(folder, "old.sdf")))
            {
                // No `old.sdf` was written to the folder, so this persister throws
                // `InvalidDataException` when it reads.
                Assert.Throws<InvalidDataException>(() => { persister.GetAllCameraSettings(); });
            }

            // The schedule persister gets an empty list from a file that contains only the
            // `Cameras` table.
            Assert.Empty(DbPersisterFactory.Instance.CreateFBDBSchedulePersister(legacyPath).GetAllSchedules());
        }

        [Fact]
        public void UnreadableDatabaseFileRaisesSQLiteException()
        {
            Directory.CreateDirectory(folder);
            // Text at the database path gives SQLite a file that is not a valid database.
            File.WriteAllText(ApplicationDatabaseManager.DatabaseFilePath, "this is not a database file, just text padding it out");

            Assert.False(ApplicationDatabaseManager.InitializeDatabase());
            Assert.Throws<SQLiteException>(() => DMLManagerProxy.Instance.ExecuteNonQuery(new SQLiteCommand("PRAGMA schema_version;")));
        }

        [Fact]
        public void MediaFileRecordsAreStoredAndReadBack()
        {
            var store = MetadataStoreFactory<MediaFile>.GetInstance().GetMetadataStore(ApplicationDatabaseManager.GetDMLManager());
            // `TableName` is set before the first `AddMetadata` so that the records go to
            // `MediaFiles`.
            store.TableName = "MediaFiles";
            var created = new DateTime(2024, 5, 6, 7, 8, 9);
            Assert.True(store.AddMetadata(new MediaFile { FileId = 41, CameraId = 3, FileName = "a.avi", FileParentFolder = "/m", FileCreationDateTime = created, FileSize = 10, MediaFileType = MediaType.Video, LogString = "v" }, true));

            var file = store.GetAll().Single();
            Assert.Equal(created, file.FileCreationDateTime);
            Assert.Equal(MediaType.Video, file.MediaFileType);
            // SQLite returns integers as `Int64`, so the expected maximum is written as `41L` for
            // the equality check to pass.
            Assert.Equal(41L, ApplicationDatabaseManager.GetDMLManager().ExecuteScalar(new SQLiteCommand("SELECT MAX(FileId) FROM [MediaFiles]")));
        }

        [Fact]
        public void NonAnsiCharactersAreFound()
        {
            // `é` falls within the ANSI code page, so this string has no non-ANSI character, while
            // the Chinese characters on the next line do.
            Assert.False(AnsiConversion.IsContainNonAnsiCharacter("Caméra 1"));
            Assert.True(AnsiConversion.IsContainNonAnsiCharacter("摄像头"));
        }
    }
}
