namespace Cameras.Settings
{
    using System.ComponentModel;

    /// <summary>
    /// What starts a camera's actions: motion, or a regular interval. The alias is hidden from the
    /// settings lists, which offer each value once.
    /// </summary>
    public enum MonitoringType
    {
        MotionDetection,
        [Browsable(false)]
        Motion = MotionDetection,
        RegularInterval
    }
}
