namespace Cameras.Settings
{
    using SecurityMonitorPro;

    /// <summary>Edits a copy of a camera's audio alarm settings: the sound file played and whether it repeats.</summary>
    public class AudioAlarmSettingsForm : SettingsDialog<IAudioAlarmSettings>
    {
        public AudioAlarmSettingsForm(IAudioAlarmSettings settings)
            : base("Audio alarm", settings)
        {
        }

        public IAudioAlarmSettings GetAudioAlarmSettings() => Edited;

        protected override string ValidateInput()
        {
            return IsExistingFile(Copy.AudioFilePath) ? null : "Choose an existing sound file.";
        }
    }
}
