/*
 * Lists the reasons a camera action can stop, from manual and scheduled stops to folder,
 * disk-space, network and camera-side failures. Members are numbered from 0, with None first.
 */
namespace SecurityMonitorPro
{
    /// <summary>How a camera action was stopped.</summary>
    public enum ActionStopType
    {
        None,
        Manual,
        Scheduled,
        UnregisteredVersionLimit,
        PreviewFailure,
        ApplicationRegistered,
        CaptureSettingsChanged,
        CameraDisplayNameChanged,
        AccessDeniedToTempWorkingFolder,
        LowDiscSpaceForTemporaryWorkingFolder,
        NetworkLocationNotAccessable,
        AccessDeniedToMediaFolder,
        LowDiscSpaceForMediaFolder,
        ResolutionChangedFromCameraSide
    }
}
