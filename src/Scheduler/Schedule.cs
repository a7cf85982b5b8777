namespace Scheduler
{
    using ScheduleEx;

    /// <summary>
    /// A stored schedule, with the task name the command line and the task scheduler know it by.
    /// </summary>
    public class Schedule : CameraSchedule
    {
        public bool Enabled { get; set; } = true;

        public string TaskName { get; set; }
    }
}
