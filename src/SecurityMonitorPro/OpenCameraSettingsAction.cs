namespace SecurityMonitorPro
{
    using System.Diagnostics;
    using AppEventLog;

    /// <summary>
    /// The link on a broadcasting entry: hands the <see cref="OpenUrlAction"/> address to the
    /// system, which opens it in the browser or media player.
    /// </summary>
    internal sealed class OpenCameraSettingsAction : ICommand
    {
        public bool CanExecute(CommandArgs e) => e is OpenUrlAction;

        public void Execute(CommandArgs e)
        {
            using (Process.Start(((OpenUrlAction)e).Url))
            {
            }
        }
    }
}
