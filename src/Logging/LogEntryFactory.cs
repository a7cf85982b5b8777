namespace Logging
{
    /// <summary>
    /// The entry factory under the name the Logging callers use.
    /// </summary>
    internal sealed class LogEntryFactory : LogEntries.LogEntryFactory
    {
    }
}
