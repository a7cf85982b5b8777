namespace ImportWizard
{
    using System.Windows.Forms;
    using DSUtilities.Templates.Wizard;

    /// <summary>
    /// The import wizard's page after file selection: shows the file it will work on.
    /// </summary>
    public class SelectedFilePage : Page
    {
        private readonly SelectedFilePageData pageData = new SelectedFilePageData();

        private readonly Label fileLabel = new Label { Dock = DockStyle.Top, AutoSize = true };

        public SelectedFilePage()
        {
            Controls.Add(fileLabel);
        }

        public override IPageData GetPageData()
        {
            return pageData;
        }

        protected override void OnPageShown()
        {
            fileLabel.Text = pageData.ImportFilePath;
        }
    }
}
