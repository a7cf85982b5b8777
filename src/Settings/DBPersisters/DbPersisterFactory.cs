namespace Settings.DBPersisters
{
    using ApplicationSettings;
    using Cameras.Settings;
    using DatabaseManagerSQLite;
    using Settings.DBPersisters.FBDBPersisters;

    /// <summary>
    /// Creates the persisters of the program's database and the readers of older stores. The
    /// previous version's SQLite file (.s3db) is read with the current persisters; stores of
    /// other engines go to the legacy-store readers.
    /// </summary>
    public class DbPersisterFactory
    {
        public static DbPersisterFactory Instance { get; } = new DbPersisterFactory();

        public ICameraSettingsPersister CreateCameraSettingsPersisterUsingSQLite() =>
            new CameraSettingsPersisterUsingSQLite(ApplicationDatabaseManager.GetDMLManager());

        public IApplicationSettingsPersister CreateApplicationSettingsPersister() =>
            new ApplicationSettingsPersisterUsingSQLite(ApplicationDatabaseManager.GetDMLManager());

        /// <summary>Application settings of a previous version's SQLite database file.</summary>
        public IApplicationSettingsPersister CreateSMP5XApplicationSettingsPersister(string dbFilePath) =>
            new ApplicationSettingsPersisterUsingSQLite(new DMLManagerProxy(dbFilePath));

        /// <summary>Cameras of a previous version's SQLite database file.</summary>
        public ICameraSettingsPersister CreateFBDBCreateCameraSettingsPersister(string dbFilePath) =>
            new CameraSettingsPersisterUsingSQLite(new DMLManagerProxy(dbFilePath));

        /// <summary>Schedules of a previous version's SQLite database file.</summary>
        public Scheduler.SchedulePersister CreateFBDBSchedulePersister(string dbFilePath) =>
            new Scheduler.SchedulePersister(new DMLManagerProxy(dbFilePath));

        /// <summary>Upload profiles of a previous version's SQLite database file.</summary>
        public IProfilePersister CreateFBDBProfilePersister(string dbFilePath) =>
            new ProfilePersisterUsingSQLite(new DMLManagerProxy(dbFilePath));

        /// <summary>Cameras of the SQL Server Compact (.sdf) store of an older version.</summary>
        public ICameraSettingsPersister CreateOldCameraSettingsPersister(string legacyDbPath) => new UnreadableLegacyStore(legacyDbPath);

        public IApplicationSettingsPersister CreateOldApplicationSettingsPersister(string legacyDbPath) => new UnreadableLegacyStore(legacyDbPath);

        /// <summary>Cameras of the IP camera viewer's settings folder.</summary>
        public ICameraSettingsPersister CreateIPCVCameraSettingsPersister(string folderPath) => new UnreadableLegacyStore(folderPath);
    }
}
