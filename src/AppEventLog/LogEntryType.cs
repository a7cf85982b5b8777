namespace AppEventLog
{
    /// <summary>
    /// Kind of a log entry. The value is the image index in the log panel, so only 0..2 exist;
    /// the other names are the same kinds under the names callers use.
    /// </summary>
    public enum LogEntryType
    {
        Information = 0,
        Warning = 1,
        Error = 2,
        Info = Information,
        Event = Information,
        EventLog = Information,
        Message = Information,
        Stamp = Information
    }
}
