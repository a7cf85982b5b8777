namespace LogEntries
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using AppEventLog;
    using CameraLogs;
    using DSUtilities.IO;
    using SecurityMonitorPro;

    /// <summary>
    /// Builds log entries and their links. The one implementation behind every LogEntryFactory
    /// name the program uses (EventLogging, Logging and the camera monitor's namespaces derive
    /// from it), so each method name below is one that some caller uses.
    /// </summary>
    internal class LogEntryFactory
    {
        protected LogEntryFactory()
        {
        }

        public static LogEntry Create(string text, LogEntryType type) => new LogEntry { Description = text, EntryType = type };

        public static LogEntry CreateEntry(string text, LogEntryType type) => Create(text, type);

        public static LogEntry TextAsLogEntry(string text, LogEntryType type) => Create(text, type);

        public static LogEntry GetLogEntry(string text, LogEntryType type) => Create(text, type);

        public static LogEntry CreateDetailEntry(string text, LogEntryType type) => Create(text, type);

        /// <summary>
        /// An entry with links; null or no links leave <see cref="HyperlinkedLogEntry.Links"/> null.
        /// </summary>
        public static HyperlinkedLogEntry CreateHyperlinkedEntry(string text, LogEntryType type, IEnumerable<LinkInfo> links)
        {
            return Fill(new HyperlinkedLogEntry(), text, type, links);
        }

        public static HyperlinkedLogEntry TextWithLinks(string text, LogEntryType type, LinkInfo[] links) => CreateHyperlinkedEntry(text, type, links);

        public static HyperlinkedLogEntry CreateLinkedEntry(string text, LogEntryType type, LinkInfo[] links) => CreateHyperlinkedEntry(text, type, links);

        public static HyperlinkedLogEntry CreateEventLogEntry(string text, LogEntryType type, IEnumerable<LinkInfo> links) => CreateHyperlinkedEntry(text, type, links);

        public static HyperlinkedLogEntry BuildMessage(string text, LogEntryType type, IEnumerable<LinkInfo> links) => CreateHyperlinkedEntry(text, type, links);

        public static HyperlinkedLogEntry CreateLogEntry(string text, LogEntryType type, IEnumerable<LinkInfo> links) => CreateHyperlinkedEntry(text, type, links);

        public static HyperlinkedLogEntry CreateMessage(string text, LogEntryType type, IEnumerable<LinkInfo> links) => CreateHyperlinkedEntry(text, type, links);

        /// <summary>
        /// A camera's entry without links.
        /// </summary>
        public static EventLogEntry CreateEntry(string text, LogEntryType type, int cameraId)
        {
            return new EventLogEntry { Description = text, EntryType = type, CameraId = cameraId };
        }

        /// <summary>
        /// A camera's entry with links.
        /// </summary>
        public static CameraLogEntry CreateEntryWithLinks(string text, LogEntryType type, IEnumerable<LinkInfo> links, int cameraId)
        {
            return Fill(new CameraLogEntry { CameraId = cameraId }, text, type, links);
        }

        public static CameraLogEntry CreateCameraEntry(string text, LogEntryType type, IEnumerable<LinkInfo> links, int cameraId) => CreateEntryWithLinks(text, type, links, cameraId);

        public static CameraLogEntry CreateEntryWithLinksAndData(string text, LogEntryType type, IEnumerable<LinkInfo> links, int cameraId, object data)
        {
            CameraLogEntry entry = CreateEntryWithLinks(text, type, links, cameraId);
            entry.Data = data;
            return entry;
        }

        /// <summary>
        /// A link over the first occurrence of <paramref name="linkText"/> in
        /// <paramref name="text"/>; Start is -1 when the text does not hold it.
        /// </summary>
        public static LinkInfo CreateLinkInfo(string text, string linkText, ICommand command, CommandArgs args)
        {
            return new LinkInfo(text.IndexOf(linkText, StringComparison.Ordinal), linkText.Length, command, args);
        }

        public static LinkInfo BuildLinkInfo(string text, string linkText, ICommand command, CommandArgs args) => CreateLinkInfo(text, linkText, command, args);

        public static bool IsFolderMissing(string folder) => !Directory.Exists(folder);

        /// <summary>
        /// True when the drive of the folder is low on space (1 GB or less free), so the log is
        /// not written there.
        /// </summary>
        public static bool IsNotificationQueued(string folder)
        {
            return IOFactory.Instance.CreateDirectoryValidator().GetFreeDiskSpace(folder) <= Constants.OneGb;
        }

        private static T Fill<T>(T entry, string text, LogEntryType type, IEnumerable<LinkInfo> links) where T : HyperlinkedLogEntry
        {
            entry.Description = text;
            entry.EntryType = type;
            LinkInfo[] list = links?.ToArray();
            entry.Links = list != null && list.Length > 0 ? list : null;
            return entry;
        }
    }
}
