namespace NotificationLinks
{
    using SecurityMonitorPro.SettingsForm;

    /// <summary>
    /// <see cref="Storage.DiskSpaceCommandArgs"/> (the drive short of space and the settings tab
    /// that chooses another folder) under the name the camera monitor and the schedule manager use.
    /// </summary>
    internal sealed class DiskSpaceCommandArgs : Storage.DiskSpaceCommandArgs
    {
        public DiskSpaceCommandArgs(ApplicationSettingsTab tab, string driveRoot)
            : base(tab, driveRoot)
        {
        }
    }
}
