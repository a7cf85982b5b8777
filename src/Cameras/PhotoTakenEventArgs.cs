namespace Cameras
{
    using System;

    /// <summary>Data of a taken photo.</summary>
    public class PhotoTakenEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public PhotoTakenEventArgs(string fileFullName, PhotoCaptureReason photoCaptureReason)
        {
            FileFullName = fileFullName;
            PhotoCaptureReason = photoCaptureReason;
        }

        /// <summary>Gets the photo file.</summary>
        public string FileFullName { get; }

        /// <summary>Gets why it was taken.</summary>
        public PhotoCaptureReason PhotoCaptureReason { get; }
    }
}
