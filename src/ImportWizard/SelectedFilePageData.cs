namespace ImportWizard
{
    using DSUtilities.Templates.Wizard;

    /// <summary>
    /// The file the page after file selection works on, copied there by the file-selection step.
    /// </summary>
    public class SelectedFilePageData : IPageData
    {
        public string ImportFileName { get; set; }

        public string ImportFilePath { get; set; }
    }
}
