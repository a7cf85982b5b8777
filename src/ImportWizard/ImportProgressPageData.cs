namespace ImportWizard
{
    /// <summary>
    /// The import progress page's own data, filled by the pages before it.
    /// </summary>
    public class ImportProgressPageData : ImportPageData
    {
    }
}
