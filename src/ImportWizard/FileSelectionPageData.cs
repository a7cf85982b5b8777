namespace ImportWizard
{
    using DSUtilities.Templates.Wizard;

    /// <summary>
    /// The file the import wizard's file-selection page picked.
    /// </summary>
    public class FileSelectionPageData : IPageData
    {
        public string ImportFileName { get; set; }

        public string ImportFilePath { get; set; }
    }
}
