namespace DSUtilities.Controls.DSListView
{
    /// <summary>
    /// Which columns sort the list when their header is clicked.
    /// </summary>
    public enum ColumnsSortType
    {
        None,
        AllColumns,
        SelectedColumns
    }
}
