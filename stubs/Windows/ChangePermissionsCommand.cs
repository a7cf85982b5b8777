// Stand-in for the Windows folder Properties dialog on its Security tab: Mono has none, so the
// folder is opened for the user to change its permissions with the system's tools.
namespace Storage
{
    using AppEventLog;
    using Media;

    /// <summary>
    /// Lets the user change the permissions of the folder the arguments name.
    /// </summary>
    public class ChangePermissionsCommand : ICommand
    {
        public bool CanExecute(CommandArgs e) => !string.IsNullOrEmpty((e as ChangePermissionsArgs)?.FolderPath);

        public void Execute(CommandArgs e)
        {
            if (CanExecute(e))
            {
                OpenDirectoryCommand.Open(((ChangePermissionsArgs)e).FolderPath);
            }
        }
    }
}
