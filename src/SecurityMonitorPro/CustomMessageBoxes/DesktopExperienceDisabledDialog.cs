namespace SecurityMonitorPro.CustomMessageBoxes
{
    using System.Windows.Forms;

    /// <summary>
    /// Tells that the server lacks the Desktop Experience feature the program needs and asks
    /// whether to enable it (Yes) or not (No).
    /// </summary>
    internal class DesktopExperienceDisabledDialog : PlainDialog
    {
        public DesktopExperienceDisabledDialog()
            : base("Desktop Experience", 440, 170)
        {
            AddMessage("The Desktop Experience feature of this server is not installed, and the program needs it to show video. Do you want to enable it now? The computer must restart afterwards.", MessageBoxIcon.Warning);
            CancelButton = AddButton("No", DialogResult.No);
            AcceptButton = AddButton("Yes", DialogResult.Yes);
        }
    }
}
