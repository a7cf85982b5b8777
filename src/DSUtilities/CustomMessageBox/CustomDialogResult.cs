namespace DSUtilities.CustomMessageBox
{
    /// <summary>
    /// The answers of the check-connection / change-folder / cancel message box.
    /// </summary>
    public enum CustomDialogResult
    {
        CheckConnection,
        ChangeFolder,
        Cancel
    }
}
