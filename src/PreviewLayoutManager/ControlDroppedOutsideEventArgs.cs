namespace PreviewLayoutManager
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A window that was dragged and released where no panel took it.
    /// </summary>
    public class ControlDroppedOutsideEventArgs : EventArgs
    {
        public ControlDroppedOutsideEventArgs(Control control)
        {
            Control = control;
        }

        public Control Control { get; }
    }
}
