namespace FME218zm790jAF2Mti
{
    using AppEventLog;
    using Helpers;
    using hwcROseeBrxoM5JL2VV;
    using LinkActions;

    /// <summary>
    /// The action of a low-disk-space notification: Disk Cleanup for a local drive; a network
    /// folder cannot be cleaned, so the settings tab where another folder is chosen opens.
    /// </summary>
    internal sealed class DiskCleanupCommand : ICommand
    {
        public bool CanExecute(CommandArgs e) => e is DiskSpaceCommandArgs && !DialogHelper.GetIsShuttingDown();

        public void Execute(CommandArgs e)
        {
            var args = (DiskSpaceCommandArgs)e;
            if (args.DriveRoot.StartsWith(@"\\"))
                DialogHelper.ShowApplicationSettingsTab(args.Tab, args.DriveRoot, true);
            else
                WindowsTools.StartDiskCleanup(args.DriveRoot);
        }
    }
}
