namespace BrIThY0IN7rJhXbN5Rs
{
    using DSUtilities.Templates.Wizard;

    /// <summary>
    /// The file the import wizard's file-selection page picked.
    /// </summary>
    public class LyHBCH0i5gOHGZdY1Hj : IPageData
    {
        public string ImportFileName { get; set; }

        public string ImportFilePath { get; set; }
    }
}
