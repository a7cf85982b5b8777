namespace Cameras
{
    using System;

    /// <summary>Data of a photo that could not be taken.</summary>
    public class TakePhotoFailedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public TakePhotoFailedEventArgs(TakePhotoFailureReason takePhotoFailureReason)
        {
            TakePhotoFailureReason = takePhotoFailureReason;
        }

        /// <summary>Gets why it failed.</summary>
        public TakePhotoFailureReason TakePhotoFailureReason { get; }
    }
}
