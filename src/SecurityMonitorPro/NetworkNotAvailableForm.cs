/*
 * Shows a fixed warning that there is no network connection, with a single OK that both accepts
 * and cancels.
 */
namespace SecurityMonitorPro
{
    using System.Windows.Forms;

    /// <summary>Tells that this computer has no network connection.</summary>
    public class NetworkNotAvailableForm : PlainDialog
    {
        public NetworkNotAvailableForm()
            : base("Network not available", 420, 160)
        {
            AddMessage("This computer is not connected to a network. Check the network cable or wireless connection, then try again.", MessageBoxIcon.Warning);
            AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
        }
    }
}
