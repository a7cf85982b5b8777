namespace Cameras.AudioGrabber
{
    using System;

    /// <summary>Data of a failed audio capture.</summary>
    public class AudioCapturingFailedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public AudioCapturingFailedEventArgs(AudioCaptureFailureReason reason)
        {
            Reason = reason;
        }

        /// <summary>Gets why it failed.</summary>
        public AudioCaptureFailureReason Reason { get; }
    }
}
