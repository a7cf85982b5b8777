namespace ApplicationSettings
{
    using System;

    /// <summary>
    /// Whether the event log records entries, and when it is saved to a file.
    /// </summary>
    public interface IEventLogSettings
    {
        bool Enabled { get; set; }

        EventLogPersistingModes PersistingMode { get; set; }

        LogPersistingInterval PersistingInterval { get; set; }

        DayOfWeek WhichWeekdayToPersist { get; set; }

        /// <summary>Time of day of the timed save (the date part is ignored).</summary>
        DateTime TimeToPersist { get; set; }
    }
}
