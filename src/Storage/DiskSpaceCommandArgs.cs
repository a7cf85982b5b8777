namespace Storage
{
    using AppEventLog;
    using SecurityMonitorPro.SettingsForm;

    /// <summary>
    /// A low-disk-space link: the drive or folder short of space and the settings tab that
    /// chooses another.
    /// </summary>
    public class DiskSpaceCommandArgs : CommandArgs
    {
        public DiskSpaceCommandArgs(ApplicationSettingsTab tab, string folder)
        {
            Tab = tab;
            Folder = folder;
        }

        public ApplicationSettingsTab Tab { get; }

        public string Folder { get; }
    }
}
