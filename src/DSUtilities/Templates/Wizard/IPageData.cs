namespace DSUtilities.Templates.Wizard
{
    /// <summary>
    /// The data a wizard page collects.
    /// </summary>
    public interface IPageData
    {
    }
}
