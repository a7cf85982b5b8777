namespace PreviewLayoutManager
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Two windows the user swapped by dragging one onto the other.
    /// </summary>
    public class ControlSwappedEventArgs : EventArgs
    {
        public ControlSwappedEventArgs(Control firstControl, Control secondControl)
        {
            FirstControl = firstControl;
            SecondControl = secondControl;
        }

        public Control FirstControl { get; }

        public Control SecondControl { get; }
    }
}
