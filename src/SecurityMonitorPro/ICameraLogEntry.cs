namespace SecurityMonitorPro
{
    /// <summary>
    /// A log entry that refers to one camera.
    /// </summary>
    public interface ICameraLogEntry
    {
        int CameraId { get; }
    }
}
