namespace AppEventLog
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The event log kept in memory. Every access takes one lock; the events are raised outside
    /// it, so a handler may read the log again.
    /// </summary>
    internal sealed class MemoryEventLog : IEventLog
    {
        private readonly object syncRoot = new object();
        private readonly List<LogEntry> entries = new List<LogEntry>();
        private bool enabled = true;

        public event EventHandler<EntryAddedEventArgs> EntryAdded;

        public event EventHandler EntriesCleared;

        public bool Enabled
        {
            get { lock (syncRoot) return enabled; }
            set { lock (syncRoot) enabled = value; }
        }

        public IEnumerable<LogEntry> Entries
        {
            get { lock (syncRoot) return entries.ToArray(); }
        }

        public void AddEntry(LogEntry entry)
        {
            lock (syncRoot)
            {
                if (!enabled || entry == null) return;
                entries.Add(entry);
            }

            EntryAdded?.Invoke(this, new EntryAddedEventArgs(entry));
        }

        public IEnumerable<LogEntry> GetAll(Func<LogEntry, bool> filter)
        {
            lock (syncRoot) return entries.Where(filter).ToArray();
        }

        public void RemoveAll(Predicate<LogEntry> match)
        {
            int removed;
            lock (syncRoot) removed = entries.RemoveAll(match);
            if (removed > 0) EntriesCleared?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            lock (syncRoot) entries.Clear();
            EntriesCleared?.Invoke(this, EventArgs.Empty);
        }
    }
}
