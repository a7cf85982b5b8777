/*
 * Stored audio alarm options; by default no sound file is set and looping is on.
 */
namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// Audio alarm options.
    /// </summary>
    public class AudioAlarmSettings : SettingsBase, IAudioAlarmSettings
    {
        public string AudioFilePath { get; set; } = string.Empty;

        public bool Loop { get; set; } = true;
    }
}
