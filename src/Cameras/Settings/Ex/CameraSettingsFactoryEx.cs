namespace Cameras.Settings.Ex
{
    /// <summary>
    /// Creates camera settings with the defaults of a new camera.
    /// </summary>
    public class CameraSettingsFactoryEx
    {
        public static CameraSettingsFactoryEx Instance { get; } = new CameraSettingsFactoryEx();

        /// <summary>New settings; every sub-settings object is present.</summary>
        public ICameraSettings CreateCameraSettings() => new CameraSettingsDecor();
    }
}
