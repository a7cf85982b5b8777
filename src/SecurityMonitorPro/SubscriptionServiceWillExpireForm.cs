/*
 * Warns that the subscription service will expire soon; Later dismisses the dialog, and Renew
 * opens the purchase web page and closes it with OK.
 */
namespace SecurityMonitorPro
{
    using System.Windows.Forms;
    using DSUtilities;

    /// <summary>Tells that the subscription service will expire soon and offers to renew it.</summary>
    public class SubscriptionServiceWillExpireForm : PlainDialog
    {
        public SubscriptionServiceWillExpireForm()
            : base("Subscription expiring", 420, 160)
        {
            AddMessage("Your subscription service will expire soon. Renew it to keep receiving updates and support.", MessageBoxIcon.Information);
            CancelButton = AddButton("Later", DialogResult.Cancel);
            // No ValidateInput step here: the button's own OK result closes the dialog, and the
            // handler only opens the page.
            AcceptButton = AddButton("Renew", DialogResult.OK, (s, e) => ProductServices.Instance.OpenPurchaseWebPage());
        }
    }
}
