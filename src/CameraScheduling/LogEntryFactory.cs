namespace CameraScheduling
{
    /// <summary>
    /// The entry factory as the schedule manager names it without a namespace (it imports both
    /// CameraMonitoring and LogEntries, which each hold one).
    /// </summary>
    internal sealed class LogEntryFactory : LogEntries.LogEntryFactory
    {
    }
}
