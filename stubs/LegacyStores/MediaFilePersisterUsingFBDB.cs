// Stand-in for the reader of media-file records kept in a Firebird database, which no engine
// here can open: the copy reports the store unreadable.
namespace Settings.DBPersisters.FBDBPersisters
{
    using MetadataStore.FBDB;

    /// <summary>
    /// Copies the media-file records of a legacy store into the program's database.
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
            new FBDBMetadataReader(dbFilePath).ReadAll();
        }
    }
}
