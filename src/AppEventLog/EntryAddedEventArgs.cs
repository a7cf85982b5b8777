namespace AppEventLog
{
    using System;

    /// <summary>
    /// Data of the event log's EntryAdded event.
    /// </summary>
    public class EntryAddedEventArgs : EventArgs
    {
        public EntryAddedEventArgs(LogEntry logEntry)
        {
            LogEntry = logEntry;
        }

        public LogEntry LogEntry { get; }
    }
}
