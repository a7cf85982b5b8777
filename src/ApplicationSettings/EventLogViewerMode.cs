namespace ApplicationSettings
{
    /// <summary>
    /// Look of the event-log panel: the collapsed banner or the expanded list.
    /// </summary>
    public enum EventLogViewerMode
    {
        Normal = 0,
        Stacked_Style = Normal,
        ListView = 1,
        Xp_Style = ListView
    }
}
