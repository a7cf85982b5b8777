namespace ThumbnailStripControl
{
    using System;

    /// <summary>
    /// The thumbnail the user selected.
    /// </summary>
    public class ThumbnailSelectionChangedEventArgs : EventArgs
    {
        public ThumbnailSelectionChangedEventArgs(int currentSelectionIndex)
        {
            CurrentSelectionIndex = currentSelectionIndex;
        }

        /// <summary>
        /// Passed through as given; the constructor does not check the index.
        /// </summary>
        public int CurrentSelectionIndex { get; }
    }
}
