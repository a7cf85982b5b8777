// Stand-in for the Firebird media metadata store, which no engine here can open: reading it
// reports the store unreadable.
namespace MetadataStore.FBDB
{
    using System.Collections.Generic;
    using MediaAnalyzerCore;
    using Settings.DBPersisters.FBDBPersisters;

    /// <summary>
    /// Reads the media-file records of a Firebird store.
    /// </summary>
    public sealed class FBDBMetadataReader
    {
        private readonly string dbFilePath;

        public FBDBMetadataReader(string dbFilePath)
        {
            this.dbFilePath = dbFilePath;
        }

        public IEnumerable<MediaFile> ReadAll() => throw UnreadableLegacyStore.Unreadable(dbFilePath);
    }
}
