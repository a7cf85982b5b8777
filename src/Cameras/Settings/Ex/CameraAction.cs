namespace Cameras.Settings.Ex
{
    using System;

    /// <summary>
    /// Camera actions as flags: the actions running, and the actions to restart at the next launch.
    /// The several names the program uses for one action are the same value.
    /// </summary>
    [Flags]
    public enum CameraAction
    {
        None = 0,
        Idle = None,
        Standby = None,
        Preview = 1,
        Start = Preview,
        StartCapturing = Preview,
        Monitoring = 2,
        StartMonitoring = Monitoring,
        DoMonitor = Monitoring,
        IsMonitoring = Monitoring,
        Recording = 4,
        StartRecording = Recording,
        Record = Recording,
        Detection = Recording,
        DoRecord = Recording,
        IsRecording = Recording,
        Broadcasting = 8,
        BroadcastOnly = Broadcasting,
        Broadcast = Broadcasting,
        StartBroadcasting = Broadcasting,
        DoBroadcast = Broadcasting,
        IsBroadcasting = Broadcasting,
        TakePhotoFromMedia = 16,
        TakePhoto = TakePhotoFromMedia,
        Alarm = 32,
        MotionDetectionTrigger = 64,
        VideoClipSchedule = 128,
        FtpTransfer = Monitoring,
        NetworkTransfer = Recording,
        CloudTransfer = Broadcasting
    }
}
