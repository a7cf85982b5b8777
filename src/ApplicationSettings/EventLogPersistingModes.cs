namespace ApplicationSettings
{
    using System;

    /// <summary>
    /// When the event log is written to a file: on close without asking (Disabled), and/or on a timer.
    /// </summary>
    [Flags]
    public enum EventLogPersistingModes
    {
        None = 0,
        Timed = 1,
        Disabled = 2
    }
}
