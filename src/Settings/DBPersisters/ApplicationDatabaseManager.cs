namespace Settings.DBPersisters
{
    using System;
    using System.Data.SQLite;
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
            "FileParentFolder TEXT NOT NULL, FileCreationDateTime TEXT NOT NULL, FileSize INTEGER NOT NULL, MediaFileType INTEGER NOT NULL, LogString TEXT);";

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
