namespace Cameras
{
    using System;

    /// <summary>Data of a stopped recording.</summary>
    public class RecordingStoppedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public RecordingStoppedEventArgs(string recordingFileFullName, RecordingStopReason reason)
        {
            RecordingFileFullName = recordingFileFullName;
            Reason = reason;
        }

        /// <summary>Gets the recording file (may be empty).</summary>
        public string RecordingFileFullName { get; }

        /// <summary>Gets why it stopped.</summary>
        public RecordingStopReason Reason { get; }
    }
}
