namespace AppEventLog
{
    /// <summary>
    /// Hands out the program's one event log and the log-file writers.
    /// </summary>
    public sealed class Factory
    {
        private readonly IEventLog eventLog = new MemoryEventLog();

        private Factory()
        {
        }

        public static Factory Instance { get; } = new Factory();

        public IEventLog GetEventLog()
        {
            return eventLog;
        }

        public ILogEntriesPersister CreateTextLogEntriesPersister()
        {
            return new TextLogEntriesPersister();
        }
    }
}
