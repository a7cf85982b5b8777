namespace Cameras
{
    using System;

    /// <summary>Data of a take-photo action that ran its full length.</summary>
    public class TakePhotoActionCompletedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public TakePhotoActionCompletedEventArgs(int numberOfPhotos)
        {
            NumberOfPhotos = numberOfPhotos;
        }

        /// <summary>Gets photos taken.</summary>
        public int NumberOfPhotos { get; }
    }
}
