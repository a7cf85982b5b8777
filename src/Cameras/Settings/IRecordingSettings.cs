namespace Cameras.Settings
{
    using System;

    /// <summary>
    /// Video recording options.
    /// </summary>
    public interface IRecordingSettings : ICloneable
    {
        RecordingType RecordingType { get; set; }

        string FileNamePrefix { get; set; }

        /// <summary>The prefix follows the camera name.</summary>
        bool IsToUseCameraName { get; set; }

        /// <summary>Length of a recording started by an event, in seconds.</summary>
        int RecordingDuration { get; set; }

        int FramesPerSecond { get; set; }
    }
}
