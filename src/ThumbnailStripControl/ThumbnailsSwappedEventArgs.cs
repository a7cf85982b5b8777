namespace ThumbnailStripControl
{
    using System;

    /// <summary>
    /// Two thumbnails the user swapped by dragging one onto the other.
    /// </summary>
    public class ThumbnailsSwappedEventArgs : EventArgs
    {
        public ThumbnailsSwappedEventArgs(int originalIndex, int newIndex)
        {
            OriginalIndex = originalIndex;
            NewIndex = newIndex;
        }

        public int OriginalIndex { get; }

        public int NewIndex { get; }
    }
}
