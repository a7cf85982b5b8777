namespace SecurityMonitorPro
{
    /// <summary>
    /// Disk-space limits and the quote escaping of SQLite text.
    /// </summary>
    public static class Constants
    {
        public const long OneGb = 1073741824;

        public const long TwoGb = 2 * OneGb;

        public const string SQLiteSQuote = "'";

        /// <summary>A single quote doubled, as SQLite text literals escape it.</summary>
        public const string SQLiteDQuote = "''";
    }
}
