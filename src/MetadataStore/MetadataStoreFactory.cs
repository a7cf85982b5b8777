namespace MetadataStore
{
    using DatabaseManagerSQLite;
    using MediaAnalyzerCore;

    /// <summary>
    /// Creates the metadata store of a record type; media files are the one kind stored.
    /// </summary>
    public sealed class MetadataStoreFactory<T>
    {
        private static readonly MetadataStoreFactory<T> instance = new MetadataStoreFactory<T>();

        public static MetadataStoreFactory<T> GetInstance() => instance;

        public IMetadataStore<T> GetMetadataStore(IDMLManager dmlManager) =>
            (IMetadataStore<T>)(object)new MediaFileMetadataStore(dmlManager);
    }
}
