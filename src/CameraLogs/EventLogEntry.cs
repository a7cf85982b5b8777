namespace CameraLogs
{
    /// <summary>
    /// The camera entry without links that the factories create; the same kind as
    /// <see cref="vIIDIH1wWDZCU4BcZZN.EventLogEntry"/>, under the name the camera monitor uses.
    /// </summary>
    public sealed class EventLogEntry : vIIDIH1wWDZCU4BcZZN.EventLogEntry
    {
    }
}
