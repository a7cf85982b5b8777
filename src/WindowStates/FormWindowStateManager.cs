namespace WindowStates
{
    using System.Windows.Forms;

    /// <summary>
    /// Remembers the main window's state from before it was minimized, to restore it.
    /// </summary>
    public static class FormWindowStateManager
    {
        public static FormWindowState PreviousWindowState { get; set; } = FormWindowState.Normal;
    }
}
