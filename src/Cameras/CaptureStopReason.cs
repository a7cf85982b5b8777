namespace Cameras
{
    /// <summary>Why capture was stopped.</summary>
    public enum CaptureStopReason
    {
        None,
        User,
        SettingsChanged,
        ExceptionErrorOccured,
        Scheduled
    }
}
