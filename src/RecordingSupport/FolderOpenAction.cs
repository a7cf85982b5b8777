namespace RecordingSupport
{
    using AppEventLog;
    using Helpers;
    using Logging;

    /// <summary>Opens the application settings on the tab (and folder) a link names.</summary>
    public class FolderOpenAction : ICommand
    {
        /// <inheritdoc/>
        public bool CanExecute(CommandArgs e)
        {
            return e is SettingsTabCommandArgs;
        }

        /// <inheritdoc/>
        public void Execute(CommandArgs e)
        {
            var args = (SettingsTabCommandArgs)e;
            DialogHelper.ShowApplicationSettingsTab(args.Tab, args.FolderPathToValidate, args.IsToValidatePage);
        }
    }
}
