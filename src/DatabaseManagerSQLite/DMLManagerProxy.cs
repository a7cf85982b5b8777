/*
 * Runs SQLite commands against one database file, opening a fresh connection for each call and
 * detaching it from the command afterwards. The static Instance follows the application's database
 * path, creating the folder and a new manager whenever the path changes or the shared manager was
 * disposed.
 */
namespace DatabaseManagerSQLite
{
    using System.Data;
    using System.Data.SQLite;
    using System.IO;

    /// <summary>
    /// Runs each command on its own connection to the database file. Instance is the manager of
    /// the program's database (ApplicationDatabaseManager.DatabaseFilePath).
    /// </summary>
    public sealed class DMLManagerProxy : IDMLManager
    {
        private static DMLManagerProxy instance;

        private readonly string connectionString;

        public DMLManagerProxy(string databaseFilePath)
        {
            FilePath = databaseFilePath;
            // The builder quotes the path, so spaces or semicolons in it do not break the
            // connection string.
            connectionString = new SQLiteConnectionStringBuilder { DataSource = databaseFilePath }.ConnectionString;
        }

        /// <summary>The manager of the program's database; a new one after Dispose or a path change.</summary>
        public static IDMLManager Instance
        {
            get
            {
                string path = Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath;
                var current = instance;
                // Reading the field once into current keeps the returned manager the same one that
                // was checked, even if another thread replaces the field meanwhile.
                if (current == null || current.FilePath != path)
                {
                    // CreateDirectory does nothing for an existing folder; SQLite needs the folder
                    // to exist to create the file.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    instance = current = new DMLManagerProxy(path);
                }

                return current;
            }
        }

        public string FilePath { get; }

        public int ExecuteNonQuery(SQLiteCommand command) => Run(command, c => c.ExecuteNonQuery());

        public object ExecuteScalar(SQLiteCommand command) => Run(command, c => c.ExecuteScalar());

        public DataTable ExecuteQuery(SQLiteCommand command) => Run(command, c =>
        {
            var table = new DataTable();
            using (var reader = c.ExecuteReader())
            {
                table.Load(reader);
            }

            return table;
        });

        /// <summary>
        /// Clears every SQLite pool in the process, not only this file's.
        /// </summary>
        public void ClearPool() => SQLiteConnection.ClearAllPools();

        public void Dispose()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private T Run<T>(SQLiteCommand command, System.Func<SQLiteCommand, T> execute)
        {
            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                command.Connection = connection;
                try
                {
                    return execute(command);
                }
                finally
                {
                    // Detaching lets the caller reuse or dispose the command after the using block
                    // closes the connection.
                    command.Connection = null;
                }
            }
        }
    }
}
