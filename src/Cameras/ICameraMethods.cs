namespace Cameras
{
    using Cameras.Settings;

    /// <summary>What can be asked of a camera.</summary>
    public interface ICameraMethods
    {
        /// <summary>Starts capturing frames (preview).</summary>
        void StartCapture();

        /// <summary>Stops capturing frames and every action that needs them.</summary>
        void StopCapture();

        /// <summary>Starts monitoring as the monitoring settings say.</summary>
        void StartMonitoring();

        /// <summary>Stops monitoring.</summary>
        void StopMonitoring();

        /// <summary>Starts recording until stopped.</summary>
        void StartRecording();

        /// <summary>Stops recording.</summary>
        void StopRecording();

        /// <summary>Takes a photo now.</summary>
        void TakePhoto();

        /// <summary>Starts broadcasting the frames over HTTP.</summary>
        void StartBroadcasting(ReasonForStartingBroadcasting reason);

        /// <summary>Stops broadcasting.</summary>
        void StopBroadcasting(ReasonForStoppingBroadcasting reason);

        /// <summary>Stops broadcasting for no particular reason.</summary>
        void StopBroadcasting();

        /// <summary>Stops the audio alarm if it is playing.</summary>
        void StopAudioAlarmAction();

        /// <summary>Starts playing the camera's live audio.</summary>
        void StartAudioPlayback();

        /// <summary>Stops playing the camera's live audio.</summary>
        void StopAudioPlayback();

        /// <summary>Takes new settings, restarting capture when its critical settings changed.</summary>
        void ApplySettings(ICameraSettings settings);
    }
}
