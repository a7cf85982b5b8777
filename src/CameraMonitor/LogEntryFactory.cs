namespace CameraMonitor
{
    /// <summary>
    /// The entry factory as the CameraMonitor files name it without a namespace.
    /// </summary>
    internal sealed class LogEntryFactory : LogEntries.LogEntryFactory
    {
    }
}
