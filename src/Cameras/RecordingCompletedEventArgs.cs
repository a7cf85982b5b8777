namespace Cameras
{
    using System;

    /// <summary>Data of a recording that ran its full length.</summary>
    public class RecordingCompletedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public RecordingCompletedEventArgs(string recordingFileFullName)
        {
            RecordingFileFullName = recordingFileFullName;
        }

        /// <summary>Gets the recording file.</summary>
        public string RecordingFileFullName { get; }
    }
}
