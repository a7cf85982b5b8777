namespace BackgroundServices
{
    /// <summary>
    /// The state of a background service.
    /// </summary>
    public enum State
    {
        Stopped,
        WaitingForTrigger,
        Running
    }
}
