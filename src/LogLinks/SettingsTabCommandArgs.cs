namespace LogLinks
{
    using SecurityMonitorPro.SettingsForm;

    /// <summary>
    /// <see cref="Logging.SettingsTabCommandArgs"/> under the name the schedule manager uses
    /// without importing Logging.
    /// </summary>
    internal sealed class SettingsTabCommandArgs : Logging.SettingsTabCommandArgs
    {
        public SettingsTabCommandArgs(ApplicationSettingsTab tab, bool isToValidatePage, string folderPathToValidate)
            : base(tab, isToValidatePage, folderPathToValidate)
        {
        }
    }
}
