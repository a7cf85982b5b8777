namespace SecurityMonitorPro
{
    using AppEventLog;
    using LinkActions;

    /// <summary>
    /// Opens the Playback page of the Sound control panel, where a disabled or unplugged
    /// speaker is turned on again.
    /// </summary>
    internal class AudioPlaybackLinkCommand : ICommand
    {
        public bool CanExecute(CommandArgs e) => true;

        public void Execute(CommandArgs e)
        {
            WindowsTools.OpenControlPanel("mmsys.cpl,,0");
        }
    }
}
