namespace CameraLogs
{
    /// <summary>
    /// The camera entry without links that the factories create; the same kind as
    /// <see cref="PlainCameraLogs.EventLogEntry"/>, under the name the camera monitor uses.
    /// </summary>
    public sealed class EventLogEntry : PlainCameraLogs.EventLogEntry
    {
    }
}
