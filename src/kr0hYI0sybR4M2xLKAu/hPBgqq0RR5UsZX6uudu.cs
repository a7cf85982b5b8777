namespace kr0hYI0sybR4M2xLKAu
{
    using System.Windows.Forms;
    using DSUtilities.Templates.Wizard;
    using EmlA6d0gt3MeyODLrwI;

    /// <summary>
    /// The import wizard's page after file selection: shows the file it will work on.
    /// </summary>
    public class hPBgqq0RR5UsZX6uudu : Page
    {
        private readonly RURImV0n3aw9WxDjtms pageData = new RURImV0n3aw9WxDjtms();

        private readonly Label fileLabel = new Label { Dock = DockStyle.Top, AutoSize = true };

        public hPBgqq0RR5UsZX6uudu()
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
