/*
 * Runs one update check on a background thread and offers the download page through the
 * SynchronizationContext captured at construction. The object must therefore be built on the UI
 * thread; with no context, the message box shows on the worker thread. Abort does not interrupt
 * the server query: it only sets a flag that is read after the query and again just before the
 * offer.
 */
namespace DSUtilities.Updater
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Checks for a newer version in the background once the program has started and, when
    /// there is one, offers its download page.
    /// </summary>
    public class AutoUpdater
    {
        private readonly ProductInformation product;
        private readonly NotificationFormLinks links;
        private readonly SynchronizationContext uiContext;
        private Thread thread;
        /// <summary>
        /// Volatile, because Abort writes it on another thread than the one reading it.
        /// </summary>
        private volatile bool aborted;

        public AutoUpdater(ProductInformation product, NotificationFormLinks links)
        {
            this.product = product;
            this.links = links;
            uiContext = SynchronizationContext.Current;
        }

        public void Start()
        {
            // A background thread, so a slow check does not keep the process alive at exit.
            thread = new Thread(Check) { IsBackground = true, Name = "Update check" };
            thread.Start();
        }

        /// <summary>Stops the check; an answer that arrives afterwards is ignored.</summary>
        public void Abort() => aborted = true;

        private void Check()
        {
            Version newer = new UpdateHelper(product).FindNewerVersion();
            if (newer == null || aborted)
            {
                return;
            }

            SendOrPostCallback offer = state =>
            {
                // Checked again, since Abort may run between Post and this callback.
                if (!aborted && MessageBox.Show("Version " + newer + " is available. Open the download page?", product.LongName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    System.Diagnostics.Process.Start(links.DownloadUrl);
                }
            };
            if (uiContext != null)
            {
                uiContext.Post(offer, null);
            }
            else
            {
                offer(null);
            }
        }
    }
}
