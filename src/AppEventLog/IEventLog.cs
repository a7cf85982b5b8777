namespace AppEventLog
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The program's event log. Cameras write to it from their own threads.
    /// </summary>
    public interface IEventLog
    {
        event EventHandler<EntryAddedEventArgs> EntryAdded;

        /// <summary>
        /// Raised after Clear and after RemoveAll removed entries.
        /// </summary>
        event EventHandler EntriesCleared;

        /// <summary>
        /// While false, AddEntry drops what it is given.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// A copy of the entries, oldest first.
        /// </summary>
        IEnumerable<LogEntry> Entries { get; }

        void AddEntry(LogEntry entry);

        IEnumerable<LogEntry> GetAll(Func<LogEntry, bool> filter);

        void RemoveAll(Predicate<LogEntry> match);

        void Clear();
    }
}
