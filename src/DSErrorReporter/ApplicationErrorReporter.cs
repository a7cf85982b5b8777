namespace DSErrorReporter
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Reports the program's unhandled errors to the error-report server and remembers that one
    /// occurred, so the program can close without saving state it may have damaged.
    /// </summary>
    public sealed class ApplicationErrorReporter
    {
        private static readonly Lazy<ApplicationErrorReporter> instance = new Lazy<ApplicationErrorReporter>(() => new ApplicationErrorReporter());

        private ApplicationErrorReporter()
        {
            System.Windows.Forms.Application.ThreadException += (sender, e) => Report(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Report(e.ExceptionObject as Exception);
        }

        public static ApplicationErrorReporter GetInstance() => instance.Value;

        /// <summary>Whether the program is registered; sent along with each report.</summary>
        public bool IsRegistered { get; set; }

        public bool HasErrorOccurred { get; private set; }

        /// <summary>Sends a report of the error and tells the user where it went.</summary>
        public void Report(Exception error)
        {
            HasErrorOccurred = true;
            string text = string.Format("{0:o}\r\nRegistered: {1}\r\n{2}", DateTime.UtcNow, IsRegistered, error);
            string receipt = ErrorReportServer.Send(text);
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                MessageBox.Show("An unexpected error occurred. A report was saved to " + receipt + ".", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
