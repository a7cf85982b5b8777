namespace ApplicationSettings
{
    using System;
    using SettingsContract;

    /// <summary>
    /// Event-log recording and saving options; logging is on in a new install.
    /// </summary>
    public class EventLogSettings : SettingsBase, IEventLogSettings
    {
        public bool Enabled { get; set; } = true;

        public EventLogPersistingModes PersistingMode { get; set; }

        public LogPersistingInterval PersistingInterval { get; set; }

        public DayOfWeek WhichWeekdayToPersist { get; set; }

        public DateTime TimeToPersist { get; set; } = DateTime.Today;
    }
}
