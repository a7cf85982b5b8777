// Stand-in for launching Windows Disk Cleanup (cleanmgr) on a drive: Mono has no such tool, so
// the drive's root folder is opened for the user to free space.
namespace Storage
{
    using System.IO;
    using AppEventLog;

    /// <summary>
    /// Frees space on the drive the arguments name.
    /// </summary>
    public class DiskCleanupCommand : ICommand
    {
        public bool CanExecute(CommandArgs e) => GetRoot(e) != null;

        public void Execute(CommandArgs e)
        {
            string root = GetRoot(e);
            if (root != null)
            {
                OpenDirectoryCommand.Open(root);
            }
        }

        private static string GetRoot(CommandArgs e)
        {
            string path = (e as DiskCleanupArgs)?.DriveRoot ?? (e as DiskSpaceCommandArgs)?.Folder;
            return string.IsNullOrEmpty(path) ? null : Path.GetPathRoot(path.EndsWith(":") ? path + "\\" : path);
        }
    }
}
