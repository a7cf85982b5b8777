/*
 * Runs dism to enable the Desktop Experience feature on a background worker while a marquee bar
 * spins. The worker starts when the dialog is first shown. When it finishes, the label shows the
 * outcome and Close is enabled, so the dialog cannot be closed with its button while dism runs.
 */
namespace SecurityMonitorPro.CustomMessageBoxes
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;

    /// <summary>
    /// Enables the Desktop Experience feature with the system's feature tool (dism) while showing
    /// progress, then tells how it went.
    /// </summary>
    internal class EnableDesktopExperienceProgressDialog : PlainDialog
    {
        private readonly Label statusLabel;

        private readonly Button closeButton;

        public EnableDesktopExperienceProgressDialog()
            : base("Enabling Desktop Experience", 420, 130)
        {
            var body = AddBody(new Panel { Padding = new Padding(12) });
            statusLabel = new Label { Text = "Enabling the Desktop Experience feature...", Dock = DockStyle.Top, Height = 40 };
            body.Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Top });
            body.Controls.Add(statusLabel);
            closeButton = AddButton("Close", DialogResult.OK);
            // Close stays disabled until the worker reports back.
            closeButton.Enabled = false;
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) => e.Result = EnableFeature();
            // Runs on the thread that started the worker, so the label and button can be changed
            // directly here.
            worker.RunWorkerCompleted += (s, e) =>
            {
                statusLabel.Text = (string)e.Result;
                closeButton.Enabled = true;
            };
            // Starting from Shown means the work begins only after the dialog is visible.
            Shown += (s, e) => worker.RunWorkerAsync();
        }

        private static string EnableFeature()
        {
            try
            {
                // /norestart stops dism from restarting the machine itself, which is why the
                // success text asks the user to restart.
                using (var process = Process.Start(new ProcessStartInfo("dism.exe", "/online /enable-feature /featurename:DesktopExperience /norestart") { UseShellExecute = false, CreateNoWindow = true }))
                {
                    process.WaitForExit();
                    // Exit codes 0 and 3010 both count as success. Any other code is put into the
                    // message.
                    return process.ExitCode == 0 || process.ExitCode == 3010
                        ? "Desktop Experience was enabled. Restart the computer to finish."
                        : "The feature could not be enabled (error " + process.ExitCode + ").";
                }
            }
            catch (Win32Exception ex)
            {
                // Process.Start throws Win32Exception when dism cannot be started. Its message is
                // shown in place of a result.
                return "The feature could not be enabled: " + ex.Message;
            }
        }
    }
}
