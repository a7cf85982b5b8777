namespace Scheduler
{
    using Scheduling;

    /// <summary>
    /// Gives the manager that keeps the schedules' tasks in the system's task scheduler.
    /// </summary>
    public class ScheduleManagerFactory
    {
        private readonly IScheduleManager taskSchedulerManager = new TaskSchedulerManager();

        public static ScheduleManagerFactory Instance { get; } = new ScheduleManagerFactory();

        public IScheduleManager GetScheduleManager() => taskSchedulerManager;
    }
}
