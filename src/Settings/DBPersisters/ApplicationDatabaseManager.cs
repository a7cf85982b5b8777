namespace Settings.DBPersisters
{
    using System;
    using System.Data.SQLite;
    using System.Globalization;
    using System.IO;
    using DatabaseManagerSQLite;

    /// <summary>
    /// The program's database file: where it is, and its tables, created when missing.
    /// </summary>
    public static class ApplicationDatabaseManager
    {
        private const string Schema =
            "CREATE TABLE IF NOT EXISTS ApplicationSettings (Id INTEGER PRIMARY KEY, Data TEXT NOT NULL);" +
            "CREATE TABLE IF NOT EXISTS Cameras (Id INTEGER PRIMARY KEY AUTOINCREMENT, CameraIndex INTEGER NOT NULL, Data TEXT NOT NULL);" +
            "CREATE TABLE IF NOT EXISTS MediaFiles (FileId INTEGER PRIMARY KEY, CameraId INTEGER NOT NULL, FileName TEXT NOT NULL, " +
            "FileParentFolder TEXT NOT NULL, FileCreationDateTime TEXT NOT NULL, FileSize INTEGER NOT NULL, MediaFileType INTEGER NOT NULL, LogString TEXT);" +
            "CREATE TABLE IF NOT EXISTS DatabaseCreated (CreatedUtc TEXT NOT NULL);" +
            "INSERT INTO DatabaseCreated SELECT strftime('%Y-%m-%dT%H:%M:%SZ', 'now') WHERE NOT EXISTS (SELECT 1 FROM DatabaseCreated);";

        private static IDMLManager readyManager;

        /// <summary>The database file; the main window sets it to the file it checks and resets.</summary>
        public static string DatabaseFilePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CameraMonitor", "settings.db");

        /// <summary>The manager of the program's database, its tables created.</summary>
        public static IDMLManager GetDMLManager()
        {
            IDMLManager manager = DMLManagerProxy.Instance;
            if (readyManager != manager)
            {
                manager.ExecuteNonQuery(new SQLiteCommand(Schema));
                readyManager = manager;
            }

            return manager;
        }

        /// <summary>When the database was made (UTC); null while there is none.</summary>
        public static DateTime? GetCreationTime()
        {
            if (!File.Exists(DatabaseFilePath))
            {
                return null;
            }

            return DateTime.Parse((string)GetDMLManager().ExecuteScalar(new SQLiteCommand("SELECT CreatedUtc FROM DatabaseCreated")),
                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        }

        /// <summary>Creates the database and its tables when missing; false when that fails.</summary>
        public static bool InitializeDatabase()
        {
            try
            {
                GetDMLManager();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
