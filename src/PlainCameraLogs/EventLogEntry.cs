namespace PlainCameraLogs
{
    using AppEventLog;
    using SecurityMonitorPro;

    /// <summary>
    /// A plain log entry that belongs to one camera.
    /// </summary>
    public class EventLogEntry : LogEntry, ICameraLogEntry
    {
        public int CameraId { get; set; }
    }
}
