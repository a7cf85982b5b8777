namespace ApplicationSettings
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using SettingsContract;

    /// <summary>
    /// Program-wide options with the values of a new install.
    /// </summary>
    public class GeneralSettings : SettingsBase, IGeneralSettings
    {
        public Themes.ControlsTheme Theme { get; set; }

        public ApplicationLanguage Language { get; set; }

        public bool LaunchOnWindowsStart { get; set; }

        public ApplicationLaunchMode LaunchMode { get; set; }

        public bool DisableLowPowerSchemes { get; set; }

        public bool DisableScreensaver { get; set; }

        public IMediaFileSettings MediaFileSettings { get; set; } = new MediaFileSettings();

        public IEventLogSettings EventLogSettings { get; set; } = new EventLogSettings();

        public string EventLogLocationFolder { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "CameraMonitor", "Event Logs");

        public string TemporaryWorkingFolder { get; set; } = Path.Combine(Path.GetTempPath(), "CameraMonitor");

        public int AudioAlarmDuration { get; set; } = 10;

        public bool EnableCycleCameras { get; set; }

        public int CycleCamerasInterval { get; set; } = 10;

        /// <summary>Stored as its number: key combinations are not names of the Keys enum.</summary>
        [IgnoreDataMember]
        public Keys HiddenModeHotkey
        {
            get => (Keys)HiddenModeHotkeyValue;
            set => HiddenModeHotkeyValue = (int)value;
        }

        public int HiddenModeHotkeyValue { get; set; } = (int)(Keys.Control | Keys.Alt | Keys.H);

        public bool MaximizeApplicationWhenMotionDetected { get; set; }

        public bool EnableRaisingAudioAlarmOnNetworkFailure { get; set; }

        public ConfirmationDialogType DisabledConfirmationDialogs { get; set; }

        public bool RestartPreviouslyRunningActions { get; set; } = true;

        public bool IsAppLockEnabled { get; set; }

        public string AppLockPassword { get; set; } = string.Empty;
    }
}
