/*
 * Turns MediaFile objects into rows of one SQLite table and back, running each statement through
 * the IDMLManager it is given. AddMetadata and RemoveMetadata build parameterized commands and
 * return true only when exactly one row changed. GetAll reads every row in FileId order and
 * rebuilds the objects. The table name is a settable property, read each time a command is built,
 * so changing it redirects later calls.
 */
namespace MetadataStore
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Globalization;
    using System.Linq;
    using DatabaseManagerSQLite;
    using MediaAnalyzerCore;

    /// <summary>
    /// The media-file records (recordings and photos) of the program's database.
    /// </summary>
    public sealed class MediaFileMetadataStore : IMetadataStore<MediaFile>, IDisposable
    {
        /// <summary>
        /// Runs every command built here; the store holds no connection of its own.
        /// </summary>
        private readonly IDMLManager dmlManager;

        public MediaFileMetadataStore(IDMLManager dmlManager)
        {
            this.dmlManager = dmlManager;
        }

        /// <summary>
        /// Each command's SQL text places the table name in square brackets, because identifiers
        /// cannot be passed as parameters.
        /// </summary>
        public string TableName { get; set; } = "MediaFiles";

        /// <summary>Closes the store: the pooled connections to its database file are released.</summary>
        public void Dispose() => dmlManager.ClearPool();

        public bool AddMetadata(MediaFile item, bool replace)
        {
            // With replace true the text starts "INSERT OR REPLACE INTO [MediaFiles]", so a row
            // with the same unique key is overwritten. With replace false it is a plain INSERT,
            // which fails on such a row.
            var command = new SQLiteCommand(
                $"INSERT {(replace ? "OR REPLACE " : string.Empty)}INTO [{TableName}] (FileId, CameraId, FileName, FileParentFolder, FileCreationDateTime, FileSize, MediaFileType, LogString) " +
                "VALUES (@id, @camera, @name, @folder, @created, @size, @type, @log)");
            command.Parameters.AddWithValue("@id", item.FileId);
            command.Parameters.AddWithValue("@camera", item.CameraId);
            // Callers quote names for an SQL literal (Constants.SQLiteDQuote); parameters take them plain.
            command.Parameters.AddWithValue("@name", item.FileName?.Replace(SecurityMonitorPro.Constants.SQLiteDQuote, SecurityMonitorPro.Constants.SQLiteSQuote));
            command.Parameters.AddWithValue("@folder", item.FileParentFolder?.Replace(SecurityMonitorPro.Constants.SQLiteDQuote, SecurityMonitorPro.Constants.SQLiteSQuote));
            // The round-trip "o" format keeps the full precision and the DateTimeKind, which
            // GetAll restores by parsing with DateTimeStyles.RoundtripKind.
            command.Parameters.AddWithValue("@created", item.FileCreationDateTime.ToString("o", CultureInfo.InvariantCulture));
            command.Parameters.AddWithValue("@size", item.FileSize);
            // The enum is stored as its integer, and GetAll casts it back; reordering MediaType's
            // members would change what stored rows mean.
            command.Parameters.AddWithValue("@type", (int)item.MediaFileType);
            command.Parameters.AddWithValue("@log", item.LogString);
            // A count other than one, such as zero rows, gives false.
            return dmlManager.ExecuteNonQuery(command) == 1;
        }

        public bool RemoveMetadata(MediaFile item)
        {
            var command = new SQLiteCommand($"DELETE FROM [{TableName}] WHERE FileId = @id");
            command.Parameters.AddWithValue("@id", item.FileId);
            // Returns false when no row had that FileId.
            return dmlManager.ExecuteNonQuery(command) == 1;
        }

        public IEnumerable<MediaFile> GetAll()
        {
            var rows = dmlManager.ExecuteQuery(new SQLiteCommand($"SELECT * FROM [{TableName}] ORDER BY FileId"));
            // ToList builds every object now, so the DataTable is not read again after this call.
            // LogString uses "as string", so a NULL there becomes null; the direct string casts of
            // FileName, FileParentFolder and FileCreationDateTime throw on NULL.
            return rows.Rows.Cast<DataRow>().Select(row => new MediaFile
            {
                FileId = Convert.ToInt64(row["FileId"]),
                CameraId = Convert.ToInt32(row["CameraId"]),
                FileName = (string)row["FileName"],
                FileParentFolder = (string)row["FileParentFolder"],
                FileCreationDateTime = DateTime.Parse((string)row["FileCreationDateTime"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                FileSize = Convert.ToInt64(row["FileSize"]),
                MediaFileType = (MediaType)Convert.ToInt32(row["MediaFileType"]),
                LogString = row["LogString"] as string,
            }).ToList();
        }
    }
}
