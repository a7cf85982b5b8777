namespace SecurityMonitorPro
{
    using System;
    using AppEventLog;

    /// <summary>
    /// Carries an entry a camera or the scheduler asks the main window to write to the log.
    /// </summary>
    public class WriteEventLogEventArgs : EventArgs
    {
        public WriteEventLogEventArgs(LogEntry logEntry)
        {
            LogEntry = logEntry;
        }

        public LogEntry LogEntry { get; }
    }
}
