namespace PreviewLayoutManager
{
    using System;

    /// <summary>
    /// The grid the panel switched to.
    /// </summary>
    public class LayoutChangeEventArgs : EventArgs
    {
        public LayoutChangeEventArgs(PreviewLayout previewLayout)
        {
            PreviewLayout = previewLayout;
        }

        public PreviewLayout PreviewLayout { get; }
    }
}
