namespace EventLogging
{
    /// <summary>
    /// The entry factory under the name the EventLogging callers use.
    /// </summary>
    internal sealed class LogEntryFactory : LogEntries.LogEntryFactory
    {
    }
}
