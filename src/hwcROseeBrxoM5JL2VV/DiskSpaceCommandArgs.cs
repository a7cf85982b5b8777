namespace hwcROseeBrxoM5JL2VV
{
    using AppEventLog;
    using SecurityMonitorPro.SettingsForm;

    /// <summary>
    /// Arguments of a low-disk-space link: the drive (or folder) that is full and the settings
    /// tab where another folder can be chosen.
    /// </summary>
    internal sealed class DiskSpaceCommandArgs : CommandArgs
    {
        public DiskSpaceCommandArgs(ApplicationSettingsTab tab, string driveRoot)
        {
            Tab = tab;
            DriveRoot = driveRoot;
        }

        public ApplicationSettingsTab Tab { get; }

        public string DriveRoot { get; }
    }
}
