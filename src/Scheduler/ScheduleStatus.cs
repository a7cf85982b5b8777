/*
 * Lists the outcomes of a schedule run carried by ScheduleStatusEventArgs. Members take numbers
 * from 0 in declared order, so NotStarted is 0, and inserting or reordering a member renumbers
 * every member after it.
 */
namespace Scheduler
{
    /// <summary>
    /// What happened to a schedule run, reported through ScheduleStatusEventArgs.
    /// </summary>
    public enum ScheduleStatus
    {
        NotStarted,
        ScheduleStarted,
        CameraNotAvailable,
        NoValidAction,
        ProceduresCompleted,
        Canceled,
        ActionsInterrupted,
        TriggerLimitReached,
        CameraUpdated,
        Completed,
        BroadcastingNotStarted,
        CamerasRemovedAndActionsStoppedEarlyWithCameraErrors,
        CamerasRemovedAndActionsStoppedEarly,
        CamerasRemovedWithCameraErrors,
        ActionsStoppedEarlyWithCameraErrors,
        CamerasRemoved,
        ActionsStoppedEarly,
        CameraErrors
    }
}
