namespace Cameras
{
    using System;

    /// <summary>Data of a started take-photo action.</summary>
    public class TakePhotoActionStartedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public TakePhotoActionStartedEventArgs(System.TimeSpan takePhotoInterval, System.TimeSpan takePhotoDuration, ReasonOfStartingTakePhotoAction reasonOfStartingTakePhoto)
        {
            TakePhotoInterval = takePhotoInterval;
            TakePhotoDuration = takePhotoDuration;
            ReasonOfStartingTakePhoto = reasonOfStartingTakePhoto;
        }

        /// <summary>Gets time between photos.</summary>
        public System.TimeSpan TakePhotoInterval { get; }

        /// <summary>Gets how long photos are taken.</summary>
        public System.TimeSpan TakePhotoDuration { get; }

        /// <summary>Gets why it started.</summary>
        public ReasonOfStartingTakePhotoAction ReasonOfStartingTakePhoto { get; }
    }
}
