/*
 * Stores a camera's recording options with their defaults: an empty prefix that follows the camera
 * name, and 30-second event recordings at 10 frames per second.
 */
namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// Video recording options.
    /// </summary>
    public class RecordingSettings : SettingsBase, IRecordingSettings
    {
        public RecordingType RecordingType { get; set; }

        public string FileNamePrefix { get; set; } = string.Empty;

        public bool IsToUseCameraName { get; set; } = true;

        public int RecordingDuration { get; set; } = 30;

        public int FramesPerSecond { get; set; } = 10;
    }
}
