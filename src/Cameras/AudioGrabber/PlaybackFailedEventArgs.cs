namespace Cameras.AudioGrabber
{
    using System;

    /// <summary>Data of a failed audio playback.</summary>
    public class PlaybackFailedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public PlaybackFailedEventArgs(PlaybackFailureReason reason)
        {
            Reason = reason;
        }

        /// <summary>Gets why it failed.</summary>
        public PlaybackFailureReason Reason { get; }
    }
}
