/*
 * Lists the ways a camera action can start. Members are numbered from 0 in declared order, so None
 * is 0.
 */
namespace SecurityMonitorPro
{
    /// <summary>How a camera action was started.</summary>
    public enum ActionStartType
    {
        None,
        Manual,
        Scheduled,
        ApplicationLaunch,
        ApplicationRegistered,
        PreviewFailure,
        UpdateRestartersOnSettingsLoaded,
        MotionDetection,
        RegularInterval
    }
}
