// Stand-in for the vendor's error-report server, which cannot be reached here: each report is
// written to a file of its own in the local error-report folder instead of being sent.
namespace DSErrorReporter
{
    using System;
    using System.IO;

    /// <summary>
    /// Client of the error-report server.
    /// </summary>
    public static class ErrorReportServer
    {
        /// <summary>Sends a report; returns where it was received (here: the file written).</summary>
        public static string Send(string report)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CameraMonitor", "ErrorReports");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "report-" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fffffff") + ".txt");
            File.WriteAllText(file, report);
            return file;
        }
    }
}
