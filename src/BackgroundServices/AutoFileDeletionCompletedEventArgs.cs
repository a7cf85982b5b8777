namespace BackgroundServices
{
    using System;

    /// <summary>
    /// How many files a deletion pass removed for their age and for disk space.
    /// </summary>
    public class AutoFileDeletionCompletedEventArgs : EventArgs
    {
        public AutoFileDeletionCompletedEventArgs(int createdTimeFileDeletionCount, int diskSizeFileDeletionCount)
        {
            CreatedTimeFileDeletionCount = createdTimeFileDeletionCount;
            DiskSizeFileDeletionCount = diskSizeFileDeletionCount;
        }

        public int CreatedTimeFileDeletionCount { get; }

        public int DiskSizeFileDeletionCount { get; }
    }
}
