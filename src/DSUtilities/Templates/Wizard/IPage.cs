namespace DSUtilities.Templates.Wizard
{
    /// <summary>
    /// A wizard page as page navigators see it.
    /// </summary>
    public interface IPage
    {
        IPageData GetPageData();

        /// <summary>Marks the page to be skipped when the wizard moves on.</summary>
        void HidePage();
    }
}
