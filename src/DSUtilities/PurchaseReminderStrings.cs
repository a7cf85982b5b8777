/*
 * Plain settable texts that ProductServices.ShowPurchaseReminderDialog lays out in its reminder
 * form.
 */
namespace DSUtilities
{
    /// <summary>
    /// The texts the purchase reminder shows.
    /// </summary>
    public class PurchaseReminderStrings
    {
        public string DialogTitle { get; set; }

        /// <summary>
        /// When this or LimitationString is null or empty, the reminder leaves its label out.
        /// </summary>
        public string DialogHeader { get; set; }

        public string LimitationString { get; set; }

        public string BuyNowLinkText { get; set; }

        public string BuyNowDescription { get; set; }

        public string EnterSerialNumberLinkText { get; set; }

        public string EnterSerialNumberDescription { get; set; }

        /// <summary>
        /// Null gives the button the text "&amp;Continue".
        /// </summary>
        public string ButtonContinueFreeTrial { get; set; }
    }
}
