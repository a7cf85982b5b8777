namespace Cameras.Settings
{
    /// <summary>
    /// The audio input device recorded with a USB camera.
    /// </summary>
    public interface IAudioDeviceSettings
    {
        string ID { get; set; }

        string Name { get; set; }

        bool Mute { get; set; }

        /// <summary>False when the other settings name a different device.</summary>
        bool CriticalSettingsEquals(IAudioDeviceSettings other);
    }
}
