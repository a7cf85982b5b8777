namespace Cameras
{
    using System;

    /// <summary>Data of a stopped capture.</summary>
    public class CaptureStoppedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public CaptureStoppedEventArgs(CaptureStopReason reason)
        {
            Reason = reason;
        }

        /// <summary>Gets why capture stopped.</summary>
        public CaptureStopReason Reason { get; }
    }
}
