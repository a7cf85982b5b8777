namespace Scheduler
{
    using System;

    /// <summary>
    /// A change in a schedule run, with the camera it concerns when there is one.
    /// </summary>
    public class ScheduleStatusEventArgs : EventArgs
    {
        public ScheduleStatusEventArgs(ScheduleStatus status) : this(status, null)
        {
        }

        public ScheduleStatusEventArgs(ScheduleStatus status, string cameraName)
        {
            Status = status;
            CameraName = cameraName;
        }

        public ScheduleStatus Status { get; }

        public string CameraName { get; }
    }
}
