namespace DatabaseManagerSQLite
{
    using System;
    using System.Data;
    using System.Data.SQLite;

    /// <summary>
    /// Runs commands against one SQLite database file. A file SQLite cannot read raises
    /// SQLiteException.
    /// </summary>
    public interface IDMLManager : IDisposable
    {
        int ExecuteNonQuery(SQLiteCommand command);

        /// <summary>First column of the first row; DBNull for an empty aggregate.</summary>
        object ExecuteScalar(SQLiteCommand command);

        DataTable ExecuteQuery(SQLiteCommand command);

        /// <summary>Releases pooled connections so the file can be deleted.</summary>
        void ClearPool();
    }
}
