namespace Logging
{
    using AppEventLog;
    using SecurityMonitorPro.SettingsForm;

    /// <summary>
    /// Arguments of a link that opens the application settings at a tab, optionally checking a
    /// folder there.
    /// </summary>
    internal class SettingsTabCommandArgs : CommandArgs
    {
        public SettingsTabCommandArgs(ApplicationSettingsTab tab, bool isToValidatePage, string folderPathToValidate)
        {
            Tab = tab;
            IsToValidatePage = isToValidatePage;
            FolderPathToValidate = folderPathToValidate;
        }

        public ApplicationSettingsTab Tab { get; }

        public bool IsToValidatePage { get; }

        public string FolderPathToValidate { get; }
    }
}
