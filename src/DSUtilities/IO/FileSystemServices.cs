namespace DSUtilities.IO
{
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Showing files to the user and sizes in words.
    /// </summary>
    public class FileSystemServices
    {
        private static readonly string[] units = { "bytes", "KB", "MB", "GB", "TB" };

        /// <summary>Opens the folder holding the file in the system's file browser.</summary>
        public void OpenContainingFolder(string filePath)
        {
            Process.Start(Path.GetDirectoryName(filePath));
        }

        /// <summary>The size in the largest unit that keeps it at 1 or more, e.g. "1.5 GB".</summary>
        public static string FormatBytes(decimal bytes)
        {
            int unit = 0;
            while (bytes >= 1024 && unit < units.Length - 1)
            {
                bytes /= 1024;
                unit++;
            }

            return string.Format(CultureInfo.CurrentCulture, "{0:0.##} {1}", bytes, units[unit]);
        }
    }
}
