namespace Settings.DBPersisters.FBDBPersisters
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using DatabaseManagerSQLite;
    using MediaAnalyzerCore;
    using MetadataStore;
    using MetadataStore.FBDB;

    /// <summary>
    /// Copies the media-file records of an older store into the program's database: a SQLite file
    /// is read directly, any other file goes to the Firebird reader.
    /// </summary>
    public sealed class MediaFilePersisterUsingFBDB
    {
        private readonly string dbFilePath;

        public MediaFilePersisterUsingFBDB(string dbFilePath)
        {
            this.dbFilePath = dbFilePath;
        }

        public void SqliteBulkCopy()
        {
            var header = new byte[16];
            using (var file = File.OpenRead(dbFilePath))
            {
                file.Read(header, 0, header.Length);
            }

            IEnumerable<MediaFile> files = Encoding.ASCII.GetString(header) == "SQLite format 3\0"
                ? new MediaFileMetadataStore(new DMLManagerProxy(dbFilePath)).GetAll()
                : new FBDBMetadataReader(dbFilePath).ReadAll();
            var store = new MediaFileMetadataStore(ApplicationDatabaseManager.GetDMLManager());
            foreach (MediaFile file in files)
            {
                store.AddMetadata(file, true);
            }
        }
    }
}
