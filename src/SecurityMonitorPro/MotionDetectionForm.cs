namespace SecurityMonitorPro
{
    using Cameras.Gdip;
    using Cameras.Settings;

    /// <summary>Edits a copy of a camera's monitoring settings: motion sensitivity, interval, highlighting and alarm actions.</summary>
    public class MotionDetectionForm : SettingsDialog<IMonitoringSettings>
    {
        public MotionDetectionForm(IGdipCamera camera, ICameraSettings cameraSettings, IMonitoringSettings monitoringSettings, IRotationSettings rotationSettings)
            : base("Monitoring - " + cameraSettings.DisplayName, monitoringSettings)
        {
        }

        public IMonitoringSettings GetMonitoringSettings() => Edited;

        protected override string ValidateInput() => Check(Copy);

        /// <summary>Returns null when the monitoring settings can be used, otherwise why not.</summary>
        public static string Check(IMonitoringSettings settings)
        {
            if (settings.MotionTrigger < 1 || settings.MotionTrigger > 100)
            {
                return "The motion trigger must be between 1 and 100 percent of the picture.";
            }

            if (settings.IntervalToSuppressMotionDetection < 0)
            {
                return "The time to ignore motion cannot be negative.";
            }

            return settings.MonitoringType == MonitoringType.RegularInterval && settings.Interval <= 0
                ? "The monitoring interval must be at least one second." : null;
        }
    }
}
