namespace Cameras
{
    /// <summary>Why monitoring was started.</summary>
    public enum MonitoringStartReason
    {
        Started,
        VideoResolutionRestored
    }
}
