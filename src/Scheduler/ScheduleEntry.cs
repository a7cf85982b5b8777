namespace Scheduler
{
    using System.Collections.Generic;
    using CameraScheduling;
    using ScheduleEx;

    /// <summary>
    /// One schedule held by the schedule service, run by its CameraScheduleManager.
    /// </summary>
    public class ScheduleEntry : IScheduleManager
    {
        internal ScheduleEntry(CameraScheduleManager runner)
        {
            Runner = runner;
        }

        /// <summary>The runner that starts and stops the schedule's camera actions.</summary>
        internal CameraScheduleManager Runner { get; }

        public CameraSchedule GetSchedule() => Runner.GetSchedule();

        public void RunScheduledActions() => Runner.RunScheduledActions();

        public void UpdateSchedulesInWinTaskScheduler(List<CameraSchedule> schedules) =>
            ScheduleManagerFactory.Instance.GetScheduleManager().UpdateSchedulesInWinTaskScheduler(schedules);

        public void DeleteAllTasks(string productName, List<CameraSchedule> keep) =>
            ScheduleManagerFactory.Instance.GetScheduleManager().DeleteAllTasks(productName, keep);
    }
}
