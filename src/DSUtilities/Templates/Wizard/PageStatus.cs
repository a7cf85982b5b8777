namespace DSUtilities.Templates.Wizard
{
    /// <summary>
    /// Where a page's work stands: under way, or completed (the wizard may finish).
    /// </summary>
    public enum PageStatus
    {
        Normal,
        Completed
    }
}
