namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// The audio input device recorded with a USB camera.
    /// </summary>
    public class AudioDeviceSettings : SettingsBase, IAudioDeviceSettings
    {
        public string ID { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public bool Mute { get; set; }

        public bool CriticalSettingsEquals(IAudioDeviceSettings other) => other != null && other.ID == ID;
    }
}
