namespace Cameras
{
    /// <summary>State of a camera's monitoring (motion detection or regular interval).</summary>
    public enum MonitoringState
    {
        Stopped,
        Started,
        Running = Started,
        Watching = Started,
        Active = Started,
        Monitoring = Started,
        MonitoringInProgress = Started
    }
}
