namespace DSUtilities.Controls.DSListView
{
    /// <summary>
    /// Where an empty list's banner text stands: at the top margin, or in the middle.
    /// </summary>
    public enum BannerTextTopAlignment
    {
        Top,
        Middle
    }
}
