namespace Scheduler
{
    using System.Collections.Generic;
    using ScheduleEx;

    /// <summary>
    /// Manages schedules: one schedule's runs (ScheduleEntry) or their tasks in the system's
    /// task scheduler (ScheduleManagerFactory).
    /// </summary>
    public interface IScheduleManager
    {
        /// <summary>The schedule managed; null for the task-scheduler manager.</summary>
        CameraSchedule GetSchedule();

        /// <summary>Creates or updates a task for each schedule.</summary>
        void UpdateSchedulesInWinTaskScheduler(List<CameraSchedule> schedules);

        /// <summary>Deletes the product's tasks other than those of the schedules kept.</summary>
        void DeleteAllTasks(string productName, List<CameraSchedule> keep);
    }
}
