namespace Cameras
{
    using System.Drawing;
    using Cameras.Settings;

    /// <summary>What can be read from a camera: its settings and the state of each of its actions.</summary>
    public interface ICameraProperties
    {
        /// <summary>Gets the camera's settings.</summary>
        ICameraSettings Settings { get; }

        /// <summary>Gets the id of the camera's settings.</summary>
        int CameraId { get; }

        /// <summary>Gets the id of the camera's settings (the name log links use).</summary>
        int CamId { get; }

        /// <summary>Gets the state of video capture (preview).</summary>
        CaptureState CaptureStatus { get; }

        /// <summary>Gets the state of audio capture.</summary>
        CaptureState AudioCaptureStatus { get; }

        /// <summary>Gets the state of monitoring.</summary>
        MonitoringState MonitoringStatus { get; }

        /// <summary>Gets the state of recording.</summary>
        RecordingState RecordingStatus { get; }

        /// <summary>Gets the state of broadcasting.</summary>
        BroadcastingState BroadcastingStatus { get; }

        /// <summary>Gets the state of live audio playback.</summary>
        AudioPlayerState AudioPlayerState { get; }

        /// <summary>Gets whether live audio playback is on.</summary>
        bool AudioPlaybackEnabled { get; }

        /// <summary>Gets whether the audio alarm is playing.</summary>
        bool IsAudioAlarmRunning { get; }

        /// <summary>Gets a copy of the latest frame, or null before the first frame.</summary>
        Image PreviewFrame { get; }
    }
}
