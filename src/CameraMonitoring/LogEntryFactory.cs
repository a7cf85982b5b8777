namespace CameraMonitoring
{
    /// <summary>
    /// The entry factory as the CameraMonitoring files name it without a namespace.
    /// </summary>
    internal sealed class LogEntryFactory : LogEntries.LogEntryFactory
    {
    }
}
