namespace ApplicationSettings
{
    /// <summary>
    /// How often the timed event-log save runs.
    /// </summary>
    public enum LogPersistingInterval
    {
        Disabled,
        Daily,
        EveryDay = Daily,
        PerWeekday
    }
}
