namespace DSUtilities
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using DSUtilities.Updater;

    /// <summary>
    /// The product's help, purchase and support services: product web pages are handed to the
    /// system browser, and the about, purchase and purchase-reminder dialogs are shown here.
    /// </summary>
    public sealed class ProductServices
    {
        private const string WebSite = "https://www.example.com/";

        private ProductInformation product = new ProductInformation();

        private ProductServices()
        {
        }

        public static ProductServices Instance { get; } = new ProductServices();

        public void Initialize(ProductInformation productInformation) => product = productInformation;

        public void UpdateRegistrationStatus(LicenserInformation info) => product.IsRegistered = info.IsLicenseActivated;

        /// <summary>The services' texts are English; nothing changes with the language.</summary>
        public void UpdateLocale()
        {
        }

        /// <summary>
        /// The Tools menu item that lists the maker's other installed products; none is installed
        /// here, so it is disabled.
        /// </summary>
        public ToolStripMenuItem GetLaunchMenuItem() => new ToolStripMenuItem { Enabled = false };

        public void OpenPurchaseWebPage() => OpenPage("purchase");

        public void OpenPurchaseAdditonalLicenseWebPage() => OpenPage("purchase-additional-licence");

        public void OpenPricingWebPageForNewPC() => OpenPage("pricing");

        public void OpenTechnicalSupportWebPage() => OpenPage("support");

        public void OpenTalneVelNewsLetterWebPage() => OpenPage("newsletter");

        public void OpenSupportForumPage() => OpenUrl(product.SupportForumURL);

        /// <summary>Opens the help guide at a topic, or at its start when the topic is null.</summary>
        public void ShowHelpGuide(string topic) => OpenPage("help" + (topic == null ? string.Empty : "#" + Uri.EscapeDataString(topic)));

        /// <summary>Asks the update server for a newer version and tells the user the answer.</summary>
        public void CheckForUpdates()
        {
            Version newer = new UpdateHelper(product).FindNewerVersion();
            if (newer == null)
            {
                MessageBox.Show("You have the latest version.", product.LongName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (MessageBox.Show("Version " + newer + " is available. Open the download page?", product.LongName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                OpenUrl(new UpdateHelper(product).NotificationFormLinks.DownloadUrl);
            }
        }

        public void ShowAboutDialog() => ShowAboutDialog("Unregistered trial version", false);

        public void ShowAboutDialog(string licenseText, bool isRegistered)
        {
            string text = string.Format(CultureInfo.CurrentCulture, "{0}\r\nVersion {1}\r\n\r\n{2}", product.LongName, product.CurrentVersion, licenseText);
            MessageBox.Show(text, "About " + product.ProductShortName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>Offers the unregistered user the purchase page.</summary>
        public void ShowPurchaseNowDialog(Control owner)
        {
            if (MessageBox.Show(owner, "You are using the unregistered trial version. Would you like to purchase a licence now?",
                    product.LongName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                OpenPurchaseWebPage();
            }
        }

        /// <summary>
        /// Shows the purchase reminder. Buying (the purchase page opens) or entering a serial
        /// number gives PurchaseChosen, the continue button Continue, closing the window Cancel.
        /// </summary>
        public PurchaseReminderDialogResult ShowPurchaseReminderDialog(PurchaseReminderStrings strings, Control owner)
        {
            var result = PurchaseReminderDialogResult.Cancel;
            using (var form = new Form { Text = strings.DialogTitle, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(440, 300), StartPosition = FormStartPosition.CenterParent })
            {
                var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12), WrapContents = false };
                var buy = new LinkLabel { Text = strings.BuyNowLinkText, AutoSize = true };
                var enter = new LinkLabel { Text = strings.EnterSerialNumberLinkText, AutoSize = true };
                var proceed = new Button { Text = strings.ButtonContinueFreeTrial ?? "&Continue", AutoSize = true };
                buy.LinkClicked += (sender, e) => { OpenPurchaseWebPage(); result = PurchaseReminderDialogResult.PurchaseChosen; form.Close(); };
                enter.LinkClicked += (sender, e) => { result = PurchaseReminderDialogResult.PurchaseChosen; form.Close(); };
                proceed.Click += (sender, e) => { result = PurchaseReminderDialogResult.Continue; form.Close(); };
                foreach (string line in new[] { strings.DialogHeader, strings.LimitationString })
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        panel.Controls.Add(new Label { Text = line, MaximumSize = new Size(410, 0), AutoSize = true });
                    }
                }

                panel.Controls.AddRange(new Control[]
                {
                    buy, new Label { Text = strings.BuyNowDescription, MaximumSize = new Size(410, 0), AutoSize = true },
                    enter, new Label { Text = strings.EnterSerialNumberDescription, MaximumSize = new Size(410, 0), AutoSize = true },
                    proceed
                });
                form.Controls.Add(panel);
                form.ShowDialog(owner);
            }

            return result;
        }

        private void OpenPage(string page) =>
            OpenUrl(string.Format(CultureInfo.InvariantCulture, "{0}{1}?product={2}&version={3}", WebSite, page, product.ProductID, product.Version));

        /// <summary>Hands the address to the system browser.</summary>
        private static void OpenUrl(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception e) when (e is Win32Exception || e is InvalidOperationException || e is System.IO.FileNotFoundException)
            {
                MessageBox.Show("Unable to open the web browser. Please open " + url + " manually.", "Web browser", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
