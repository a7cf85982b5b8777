namespace RF8C73eDUR2v88jLPF7
{
    using AppEventLog;
    using LinkActions;
    using tny1sTefvqtHSJggya0;

    /// <summary>
    /// Runs Disk Cleanup on the drive its <see cref="DiskCleanupArgs"/> name.
    /// </summary>
    internal sealed class DiskCleanupCommand : ICommand
    {
        public bool CanExecute(CommandArgs e) => e is DiskCleanupArgs;

        public void Execute(CommandArgs e)
        {
            WindowsTools.StartDiskCleanup(((DiskCleanupArgs)e).DriveRoot);
        }
    }
}
