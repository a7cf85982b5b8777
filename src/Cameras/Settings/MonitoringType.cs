namespace Cameras.Settings
{
    /// <summary>
    /// What starts a camera's actions: motion, or a regular interval.
    /// </summary>
    public enum MonitoringType
    {
        MotionDetection,
        Motion = MotionDetection,
        RegularInterval
    }
}
