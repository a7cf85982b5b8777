namespace FtpForms
{
    using System;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using FileUploader;

    /// <summary>
    /// The window that tests a profile's connection: it connects and logs in to the profile's
    /// server in the background and shows the outcome. While it is open no other FTP window is opened.
    /// </summary>
    public class FtpTestForm : Form
    {
        private readonly Label outcome = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public FtpTestForm(IFtpUploadProfile profile)
        {
            Text = "Test - " + profile.ProfileName;
            ClientSize = new Size(380, 120);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            outcome.Text = "Connecting to " + profile.Host + "...";
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(outcome);
            Controls.Add(close);
            CancelButton = close;
            Shown += (s, e) => Task.Run(() => Test(profile)).ContinueWith(
                t =>
                {
                    Succeeded = t.Result == null;
                    outcome.Text = t.Result ?? "Connected and logged in to " + profile.Host + ".";
                },
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>Whether the test succeeded; null while it runs.</summary>
        public bool? Succeeded { get; private set; }

        /// <summary>The outcome shown.</summary>
        public string Outcome => outcome.Text;

        /// <summary>Connects and logs in with the profile; returns null on success, otherwise why it failed.</summary>
        public static string Test(IFtpUploadProfile profile)
        {
            try
            {
                using (var client = FtpUploader.Open(profile))
                {
                    client.CloseConnection();
                }

                return null;
            }
            catch (Exception e)
            {
                return "The connection failed: " + (e.InnerException ?? e).Message;
            }
        }
    }
}
