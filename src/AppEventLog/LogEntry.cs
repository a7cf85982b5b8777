namespace AppEventLog
{
    using System;

    /// <summary>
    /// One line of the event log: when, what kind and the text.
    /// </summary>
    public class LogEntry
    {
        public DateTime DateTime { get; set; } = DateTime.Now;

        public LogEntryType EntryType { get; set; }

        public string Description { get; set; }
    }
}
