namespace Cameras
{
    using System;

    /// <summary>Data of a take-photo action stopped early.</summary>
    public class TakePhotoActionStoppedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public TakePhotoActionStoppedEventArgs(int numberOfPhotos)
        {
            NumberOfPhotos = numberOfPhotos;
        }

        /// <summary>Gets photos taken.</summary>
        public int NumberOfPhotos { get; }
    }
}
