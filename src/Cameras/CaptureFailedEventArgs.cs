namespace Cameras
{
    using System;

    /// <summary>Data of a capture failure.</summary>
    public class CaptureFailedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public CaptureFailedEventArgs(FrameGrabber.CaptureFailureReason failureReason)
        {
            FailureReason = failureReason;
        }

        /// <summary>Gets why capture failed.</summary>
        public FrameGrabber.CaptureFailureReason FailureReason { get; }
    }
}
