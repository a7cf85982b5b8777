namespace Cameras
{
    using System;

    /// <summary>Data of a started recording.</summary>
    public class RecordingStartedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public RecordingStartedEventArgs(RecordingStartReason reason)
        {
            Reason = reason;
        }

        /// <summary>Gets why it started.</summary>
        public RecordingStartReason Reason { get; }
    }
}
