namespace SecurityMonitorPro
{
    using System.Net.NetworkInformation;
    using AppEventLog;
    using Helpers;
    using LinkActions;

    /// <summary>
    /// The "please check the connection" link: with no network the program's network dialog
    /// shows; with a network the network connections panel opens so the connection can be
    /// inspected. Needs no arguments.
    /// </summary>
    internal class CheckConnectionCommand : ICommand
    {
        public bool CanExecute(CommandArgs e) => !DialogHelper.GetIsModalDialogShown();

        public void Execute(CommandArgs e)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
                DialogHelper.ShowNetworkNotAvailableDialog(DialogHelper.MainForm);
            else
                WindowsTools.OpenControlPanel("ncpa.cpl");
        }
    }
}
