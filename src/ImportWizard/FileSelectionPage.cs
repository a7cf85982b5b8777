/*
 * The wizard's file-selection page: a text box that the Browse button can fill, checked for an
 * existing file before the wizard moves on. GetPageData copies the path and its file name into one
 * data object that the page reuses.
 */
namespace ImportWizard
{
    using System.IO;
    using System.Windows.Forms;
    using DSUtilities.Templates.Wizard;
    using FileSelectionNavigation;

    /// <summary>
    /// The import wizard's first page: picks the file to import, which must exist.
    /// </summary>
    public class FileSelectionPage : Page
    {
        /// <summary>
        /// The same object is returned by every GetPageData call, updated in place each time.
        /// </summary>
        private readonly FileSelectionPageData pageData = new FileSelectionPageData();

        private readonly TextBox pathBox = new TextBox { Dock = DockStyle.Top };

        private IPageNavigator navigator;

        public FileSelectionPage()
        {
            var browseButton = new Button { Text = "Browse...", Dock = DockStyle.Top };
            browseButton.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        pathBox.Text = dialog.FileName;
                    }
                }
            };
            Controls.Add(browseButton);
            Controls.Add(pathBox);
        }

        /// <summary>
        /// Created on first use and then kept; the page must by then sit on a Wizard form, since
        /// the cast fails on any other form.
        /// </summary>
        public override IPageNavigator PageNavigator => navigator ?? (navigator = new FileSelectionPageNavigator((Wizard)FindForm()));

        public override bool ValidatePage()
        {
            // An empty path or a path to a missing file fails the page.
            return File.Exists(pathBox.Text);
        }

        public override IPageData GetPageData()
        {
            pageData.ImportFilePath = pathBox.Text;
            // Only the name part, for example "data.csv" from "C:\in\data.csv".
            pageData.ImportFileName = Path.GetFileName(pathBox.Text);
            return pageData;
        }
    }
}
