namespace Cameras.Settings
{
    using SettingsContract;

    /// <summary>
    /// Program started on an event.
    /// </summary>
    public class LaunchProgramSettings : SettingsBase, ILaunchProgramSettings
    {
        public string ProgramName { get; set; } = string.Empty;

        public string Parameters { get; set; } = string.Empty;
    }
}
