namespace Cameras
{
    using System;

    /// <summary>Data of a started capture.</summary>
    public class CaptureStartedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public CaptureStartedEventArgs(CaptureStartReason reason)
        {
            Reason = reason;
        }

        /// <summary>Gets why capture started.</summary>
        public CaptureStartReason Reason { get; }
    }
}
