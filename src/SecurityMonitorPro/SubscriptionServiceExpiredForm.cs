/*
 * Warns that the subscription has expired and offers two buttons: Close, which answers Escape, and
 * Renew, which answers Enter.
 */
namespace SecurityMonitorPro
{
    using System.Windows.Forms;
    using DSUtilities;

    /// <summary>Tells that the subscription service has expired and offers to renew it.</summary>
    public class SubscriptionServiceExpiredForm : PlainDialog
    {
        public SubscriptionServiceExpiredForm()
            : base("Subscription expired", 420, 160)
        {
            AddMessage("Your subscription service has expired. Renew it to keep receiving updates and support.", MessageBoxIcon.Warning);
            CancelButton = AddButton("Close", DialogResult.Cancel);
            // The click handler opens the purchase page through ProductServices, and the button
            // still gives the OK result.
            AcceptButton = AddButton("Renew", DialogResult.OK, (s, e) => ProductServices.Instance.OpenPurchaseWebPage());
        }
    }
}
