namespace AppEventLog
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Saves entries as a text file, one line each: time, kind and text separated by tabs. Line
    /// breaks inside a text become spaces so every entry stays on one line.
    /// </summary>
    internal sealed class TextLogEntriesPersister : ILogEntriesPersister
    {
        public void SaveLogEntries(IEnumerable<LogEntry> entries, string fileName)
        {
            File.WriteAllLines(fileName, entries.Select(entry => string.Join("\t",
                entry.DateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                TypeName(entry.EntryType),
                (entry.Description ?? string.Empty).Replace("\r\n", " ").Replace('\n', ' '))));
        }

        /// <summary>
        /// The kind's name; the aliases of a kind share one value, so Enum.ToString could give any
        /// of them.
        /// </summary>
        private static string TypeName(LogEntryType type)
        {
            return type == LogEntryType.Error ? "Error" : type == LogEntryType.Warning ? "Warning" : "Information";
        }
    }
}
