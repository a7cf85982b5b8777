namespace Cameras
{
    using System;

    /// <summary>Data of a failed recording.</summary>
    public class RecordingFailedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public RecordingFailedEventArgs(RecordingFailureReason recordingFailureReason)
        {
            RecordingFailureReason = recordingFailureReason;
        }

        /// <summary>Gets why it failed.</summary>
        public RecordingFailureReason RecordingFailureReason { get; }
    }
}
