// Stand-in for the Windows Task Scheduler, where one-time schedules are kept as tasks that start
// the program with the task's name. Mono has no task scheduler: the tasks are kept in memory and
// a timer runs each due schedule in this process.
namespace Scheduling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Scheduler;
    using ScheduleEx;
    using ScheduleServices;

    /// <summary>
    /// Keeps a task, with a timer to its start time, for each one-time schedule.
    /// </summary>
    public class TaskSchedulerManager : IScheduleManager
    {
        private readonly Dictionary<string, Timer> tasks = new Dictionary<string, Timer>();

        public CameraSchedule GetSchedule() => null;

        public void UpdateSchedulesInWinTaskScheduler(List<CameraSchedule> schedules)
        {
            foreach (CameraSchedule schedule in schedules)
            {
                string name = GetTaskName(schedule);
                int id = schedule.Id;
                TimeSpan due = schedule.Triggers.Count == 0 ? TimeSpan.Zero : schedule.Triggers[0].StartDateTime - DateTime.Now;
                lock (tasks)
                {
                    if (tasks.TryGetValue(name, out Timer old))
                    {
                        old.Dispose();
                    }

                    // A start already past is not run again; the task stays until it is deleted.
                    tasks[name] = due > TimeSpan.Zero ? new Timer(_ => RunSchedule(id), null, due, Timeout.InfiniteTimeSpan) : null;
                }
            }
        }

        public void DeleteAllTasks(string productName, List<CameraSchedule> keep)
        {
            var kept = new HashSet<string>(keep.Select(GetTaskName));
            lock (tasks)
            {
                foreach (string name in tasks.Keys.Where(name => !kept.Contains(name)).ToList())
                {
                    tasks[name]?.Dispose();
                    tasks.Remove(name);
                }
            }
        }

        private static string GetTaskName(CameraSchedule schedule) => (schedule as Schedule)?.TaskName ?? schedule.Name;

        private static void RunSchedule(int scheduleId)
        {
            ScheduleService.GetInstance().GetSchedules().FirstOrDefault(entry => entry.GetSchedule().Id == scheduleId)?.RunScheduledActions();
        }
    }
}
