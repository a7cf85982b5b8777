namespace AppEventLog
{
    using System.Collections.Generic;

    /// <summary>
    /// A log entry whose text holds links that run commands.
    /// </summary>
    public class HyperlinkedLogEntry : LogEntry
    {
        /// <summary>
        /// The links in the text; null when the entry was given none.
        /// </summary>
        public IEnumerable<LinkInfo> Links { get; set; }

        /// <summary>
        /// Extra data the writer attached to the entry (e.g. the reason of a stop).
        /// </summary>
        public object Data { get; set; }
    }
}
