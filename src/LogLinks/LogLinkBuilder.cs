namespace LogLinks
{
    using AppEventLog;
    using Helpers;

    /// <summary>
    /// The purchase link of a trial-limit entry: opens the purchase dialog.
    /// </summary>
    internal sealed class LogLinkBuilder : ICommand
    {
        public bool CanExecute(CommandArgs e) => !DialogHelper.GetIsModalDialogShown();

        public void Execute(CommandArgs e)
        {
            DialogHelper.ShowPurchaseNowDialog(DialogHelper.MainForm);
        }
    }
}
