namespace MetadataStore
{
    using System.Collections.Generic;

    /// <summary>
    /// Records about media files, kept in a table of the program's database.
    /// </summary>
    public interface IMetadataStore<T>
    {
        /// <summary>Table the records are kept in.</summary>
        string TableName { get; set; }

        /// <summary>Adds a record; with replace, a record of the same id is overwritten.</summary>
        bool AddMetadata(T item, bool replace);

        /// <summary>Removes the record of the item's id.</summary>
        bool RemoveMetadata(T item);

        IEnumerable<T> GetAll();
    }
}
