/*
 * Shows the licence state in one message: the activated camera count when registered, otherwise
 * whether the trial has ended. It also offers a button that opens the purchase page.
 */
namespace SecurityMonitorPro
{
    using System.Windows.Forms;
    using Licensing;

    /// <summary>Shows the state of the licence: registered or trial, and how many cameras it covers.</summary>
    public class InfoForm : PlainDialog
    {
        public InfoForm()
            : base("Licence information", 420, 170)
        {
            var license = LicenseService.Instance2();
            string state;
            if (license.IsRegistered())
            {
                state = "Registered. Activated cameras: " + license.GetLicenseInformation().NumberOfActivatedCameras;
            }
            else
            {
                // An unregistered licence is either an ended trial or a running, limited one.
                state = license.IsTrialExpired() ? "The trial period has ended." : "Trial version: some actions are limited.";
            }

            AddMessage(state, MessageBoxIcon.Information);
            AcceptButton = CancelButton = AddButton("OK", DialogResult.OK);
            // DialogResult.None keeps the dialog open after the purchase page opens.
            AddButton("Purchase", DialogResult.None, (s, e) => DSUtilities.ProductServices.Instance.OpenPurchaseWebPage());
        }
    }
}
