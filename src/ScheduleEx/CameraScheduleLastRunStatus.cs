namespace ScheduleEx
{
    /// <summary>
    /// How the last run of a schedule went. IsRunning is the name the main window reads for
    /// InProgress.
    /// </summary>
    public enum CameraScheduleLastRunStatus
    {
        None = 0,
        InProgress = 1,
        IsRunning = InProgress,
        Stopped = 2,
        Failed = 3,
        Interrupted = 4,
        Completed = 5,
        Skipped = 6
    }
}
