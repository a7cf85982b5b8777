namespace DSUtilities
{
    /// <summary>
    /// The user's answer to the purchase reminder: continue the trial, buy or enter a licence, or
    /// close the reminder.
    /// </summary>
    public enum PurchaseReminderDialogResult
    {
        Continue,
        PurchaseChosen,
        Cancel
    }
}
