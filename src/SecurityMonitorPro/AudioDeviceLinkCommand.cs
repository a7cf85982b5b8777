namespace SecurityMonitorPro
{
    using AppEventLog;
    using LinkActions;

    /// <summary>
    /// Opens the Recording page of the Sound control panel, where a failed audio input device is
    /// enabled.
    /// </summary>
    internal class AudioDeviceLinkCommand : ICommand
    {
        public bool CanExecute(CommandArgs e) => true;

        public void Execute(CommandArgs e)
        {
            WindowsTools.OpenControlPanel("mmsys.cpl,,1");
        }
    }
}
