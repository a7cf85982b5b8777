namespace PreviewLayoutManager
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A page change: whether the cycling timer made it, and which way it went.
    /// </summary>
    public class CurrentPageChangedEventArgs : EventArgs
    {
        public CurrentPageChangedEventArgs(bool isPageCycled, ArrowDirection cycleDirection)
        {
            IsPageCycled = isPageCycled;
            CycleDirection = cycleDirection;
        }

        public bool IsPageCycled { get; }

        public ArrowDirection CycleDirection { get; }
    }
}
