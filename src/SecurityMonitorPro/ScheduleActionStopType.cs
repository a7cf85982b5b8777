namespace SecurityMonitorPro
{
    /// <summary>How a scheduled action ended.</summary>
    public enum ScheduleActionStopType
    {
        Completed,
        Manual,
        CameraSettingsUpdated,
        UnregisteredVersionLimit,
        PreviewFailed
    }
}
