namespace SecurityMonitorPro
{
    using Cameras.Settings;

    /// <summary>Edits a copy of the program a camera's alarm launches, and its parameters.</summary>
    public class LaunchProgramSettingsForm : SettingsDialog<ILaunchProgramSettings>
    {
        public LaunchProgramSettingsForm(ILaunchProgramSettings settings)
            : base("Launch program", settings)
        {
        }

        public ILaunchProgramSettings GetLaunchProgramSettings() => Edited;

        protected override string ValidateInput()
        {
            return IsExistingFile(Copy.ProgramName) ? null : "Choose an existing program file.";
        }
    }
}
