namespace EventLogViewer
{
    using System.Windows.Forms;
    using SecurityMonitorPro;

    /// <summary>
    /// Asks, before the event log is cleared (all of it or one camera's entries), whether to save
    /// it first, clear it without saving, or cancel.
    /// </summary>
    internal class ConfirmActionDialog : PlainDialog
    {
        public ConfirmActionDialog()
            : this(null)
        {
        }

        /// <summary>Asks about one camera's entries; a null name asks about the whole log.</summary>
        public ConfirmActionDialog(string cameraName)
            : base("Clear event log", 420, 150)
        {
            AddMessage(
                cameraName == null
                    ? "Do you want to save the event log before clearing it?"
                    : string.Format(System.Globalization.CultureInfo.CurrentCulture, "Do you want to save the event log entries of {0} before clearing them?", cameraName),
                MessageBoxIcon.Question);
            CancelButton = AddButton("Cancel", DialogResult.Cancel);
            AddButton("Clear without saving", DialogResult.No);
            AcceptButton = AddButton("Save and clear", DialogResult.Yes);
        }

        /// <summary>The choices of the dialog.</summary>
        public enum ConfirmActionResult
        {
            SaveAndClear,
            ClearWithoutSaving,
            Cancel
        }

        public ConfirmActionResult ShowConfirmation()
        {
            switch (ShowDialog())
            {
                case DialogResult.Yes:
                    return ConfirmActionResult.SaveAndClear;
                case DialogResult.No:
                    return ConfirmActionResult.ClearWithoutSaving;
                default:
                    return ConfirmActionResult.Cancel;
            }
        }
    }
}
