namespace CameraSettingsData
{
    using Cameras.Settings;
    using DSUtilities.Templates.SettingsForm;

    /// <summary>
    /// The broadcasting page's working copy of a camera's broadcasting settings, so that
    /// cancelling the dialog leaves the camera's own settings unchanged.
    /// </summary>
    public class BroadcastingSettingsHolder : ISettingsPageData
    {
        private IBroadcastingSettings settings = new BroadcastingSettings();

        public void LoadSettings(IBroadcastingSettings broadcastingSettings)
        {
            settings = (IBroadcastingSettings)broadcastingSettings.Clone();
        }

        /// <summary>The working copy; the same object on every call.</summary>
        public IBroadcastingSettings GetSettings() => settings;
    }
}
