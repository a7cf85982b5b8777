namespace AppEventLog
{
    /// <summary>
    /// What a link of a log entry or notification runs.
    /// </summary>
    public interface ICommand
    {
        bool CanExecute(CommandArgs e);

        /// <summary>
        /// Runs the command; <paramref name="e"/> may be null for commands that need no arguments.
        /// </summary>
        void Execute(CommandArgs e);
    }
}
