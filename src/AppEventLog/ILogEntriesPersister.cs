namespace AppEventLog
{
    using System.Collections.Generic;

    /// <summary>
    /// Writes log entries to a file.
    /// </summary>
    public interface ILogEntriesPersister
    {
        void SaveLogEntries(IEnumerable<LogEntry> entries, string fileName);
    }
}
