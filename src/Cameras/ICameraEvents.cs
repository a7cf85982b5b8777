namespace Cameras
{
    using System;

    /// <summary>What a camera reports.</summary>
    public interface ICameraEvents
    {
        /// <summary>Capture started.</summary>
        event EventHandler<CaptureStartedEventArgs> CaptureStarted;

        /// <summary>Capture stopped.</summary>
        event EventHandler<CaptureStoppedEventArgs> CaptureStopped;

        /// <summary>Capture failed: the camera could not be reached or read.</summary>
        event EventHandler<CaptureFailedEventArgs> CaptureFailed;

        /// <summary>Monitoring started.</summary>
        event EventHandler<MonitoringStartedEventArgs> MonitoringStarted;

        /// <summary>Monitoring stopped.</summary>
        event EventHandler<MonitoringStoppedEventArgs> MonitoringStopped;

        /// <summary>Motion was seen while monitoring.</summary>
        event EventHandler<MotionDetectedEventArgs> MotionDetected;

        /// <summary>Recording started.</summary>
        event EventHandler<RecordingStartedEventArgs> RecordingStarted;

        /// <summary>Recording stopped before its end.</summary>
        event EventHandler<RecordingStoppedEventArgs> RecordingStopped;

        /// <summary>A recording ran its full length.</summary>
        event EventHandler<RecordingCompletedEventArgs> RecordingCompleted;

        /// <summary>Recording failed.</summary>
        event EventHandler<RecordingFailedEventArgs> RecordingFailed;

        /// <summary>A photo was written.</summary>
        event EventHandler<PhotoTakenEventArgs> PhotoTaken;

        /// <summary>Broadcasting started.</summary>
        event EventHandler<BroadcastingStartedEventArgs> BroadcastingStarted;

        /// <summary>Broadcasting stopped.</summary>
        event EventHandler<BroadcastingStoppedEventArgs> BroadcastingStopped;

        /// <summary>Broadcasting failed.</summary>
        event EventHandler<BroadcastingFailedEventArgs> BroadcastingFailed;

        /// <summary>The audio alarm was stopped by the user.</summary>
        event EventHandler AudioAlarmStopped;

        /// <summary>The audio alarm played to its end.</summary>
        event EventHandler AudioAlarmCompleted;

        /// <summary>The audio alarm could not be played.</summary>
        event EventHandler<AudioAlarmFailedEventArgs> AudioAlarmFailed;
    }
}
