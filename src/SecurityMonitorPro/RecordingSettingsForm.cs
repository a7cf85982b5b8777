namespace SecurityMonitorPro
{
    using Cameras.Settings;

    /// <summary>Edits a copy of a camera's recording settings for video or animation recording.</summary>
    public class RecordingSettingsForm : SettingsDialog<IRecordingSettings>
    {
        public RecordingSettingsForm(ICameraSettings settings, RecordingType recordingType)
            : base("Recording - " + settings.DisplayName, settings.RecordingSettings)
        {
            Copy.RecordingType = recordingType;
        }

        public IRecordingSettings GetRecordingSettings() => Edited;

        protected override string ValidateInput() => Check(Copy);

        /// <summary>Returns null when the recording settings can be used, otherwise why not.</summary>
        public static string Check(IRecordingSettings settings)
        {
            if (!settings.IsToUseCameraName && !IsValidFileName(settings.FileNamePrefix))
            {
                return "Enter a file name prefix without the characters file names cannot hold.";
            }

            if (settings.RecordingDuration <= 0)
            {
                return "The recording duration must be at least one second.";
            }

            return settings.FramesPerSecond < 1 || settings.FramesPerSecond > 30 ? "The frame rate must be between 1 and 30 frames per second." : null;
        }
    }
}
