namespace ApplicationSettings
{
    using System.Windows.Forms;

    /// <summary>
    /// The program-wide options of the settings dialog.
    /// </summary>
    public interface IGeneralSettings
    {
        Themes.ControlsTheme Theme { get; set; }

        ApplicationLanguage Language { get; set; }

        bool LaunchOnWindowsStart { get; set; }

        ApplicationLaunchMode LaunchMode { get; set; }

        bool DisableLowPowerSchemes { get; set; }

        bool DisableScreensaver { get; set; }

        IMediaFileSettings MediaFileSettings { get; set; }

        IEventLogSettings EventLogSettings { get; set; }

        string EventLogLocationFolder { get; set; }

        string TemporaryWorkingFolder { get; set; }

        /// <summary>Length of the audio alarm, in seconds.</summary>
        int AudioAlarmDuration { get; set; }

        bool EnableCycleCameras { get; set; }

        /// <summary>Seconds each camera is shown while cycling.</summary>
        int CycleCamerasInterval { get; set; }

        Keys HiddenModeHotkey { get; set; }

        bool MaximizeApplicationWhenMotionDetected { get; set; }

        bool EnableRaisingAudioAlarmOnNetworkFailure { get; set; }

        /// <summary>The confirmation dialogs the user chose not to see again.</summary>
        ConfirmationDialogType DisabledConfirmationDialogs { get; set; }

        bool RestartPreviouslyRunningActions { get; set; }

        bool IsAppLockEnabled { get; set; }

        string AppLockPassword { get; set; }
    }
}
