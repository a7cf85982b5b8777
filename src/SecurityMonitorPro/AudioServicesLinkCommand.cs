namespace SecurityMonitorPro
{
    using AppEventLog;
    using LinkActions;

    /// <summary>
    /// Opens the services console, where the Windows Audio services are started.
    /// </summary>
    internal class AudioServicesLinkCommand : ICommand
    {
        public bool CanExecute(CommandArgs e) => true;

        public void Execute(CommandArgs e)
        {
            WindowsTools.OpenServices();
        }
    }
}
