namespace ScheduleServices
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using AppEventLog;
    using CameraScheduling;
    using Licensing;
    using Scheduler;
    using ScheduleEx;
    using SecurityMonitorPro;
    using Settings.DBPersisters;
    using LogEntries;

    /// <summary>
    /// Holds the schedules, each with its runner, and keeps them in the settings database.
    /// </summary>
    public class ScheduleService : IDisposable
    {
        private static readonly object instanceLock = new object();
        private static ScheduleService instance;

        private readonly object entriesLock = new object();
        private readonly List<ScheduleEntry> entries = new List<ScheduleEntry>();
        private readonly SchedulePersister persister;
        private EventHandler<WriteEventLogEventArgs> writeEventLog;

        private ScheduleService(SchedulePersister persister)
        {
            this.persister = persister;
            foreach (CameraSchedule schedule in persister.GetAllSchedules())
            {
                AddEntry(schedule);
            }
        }

        public static ScheduleService GetInstance()
        {
            lock (instanceLock)
            {
                return instance ?? (instance = new ScheduleService(new SchedulePersister(ApplicationDatabaseManager.GetDMLManager())));
            }
        }

        /// <summary>The result of ValidateLicense.</summary>
        public sealed class LicenseValidation
        {
            internal LicenseValidation(ValidationResult result)
            {
                Result = result;
            }

            public ValidationResult Result { get; }
        }

        /// <summary>
        /// A schedule made by a product may run while that product is registered or in its trial.
        /// </summary>
        public static LicenseValidation ValidateLicense(string productShortName, string productLongName)
        {
            if (string.IsNullOrEmpty(productShortName) && string.IsNullOrEmpty(productLongName))
            {
                return new LicenseValidation(ValidationResult.UnknownProduct);
            }

            LicenseService licence = LicenseService.Instance2();
            return new LicenseValidation(licence.IsRegistered() || !licence.IsTrialExpired() ? ValidationResult.Success : ValidationResult.LicenseExpired);
        }

        public IEnumerable<ScheduleEntry> GetSchedules()
        {
            lock (entriesLock)
            {
                return entries.ToList();
            }
        }

        /// <summary>The runners of every schedule.</summary>
        internal IEnumerable<CameraScheduleManager> GetScheduleManagers() => GetSchedules().Select(entry => entry.Runner).ToList();

        internal IEnumerable<CameraScheduleManager> GetActionTimers() => GetScheduleManagers();

        /// <summary>Saves a new schedule and gives it a runner.</summary>
        public void AddSchedule(CameraSchedule schedule)
        {
            persister.Save(schedule);
            lock (entriesLock)
            {
                AddEntry(schedule);
            }

            SyncTasks();
        }

        /// <summary>Saves the schedule and hands it to the runner of the schedule with its Id.</summary>
        public void ReplaceSchedule(CameraSchedule schedule)
        {
            persister.Save(schedule);
            ScheduleEntry entry = Find(schedule);
            if (entry == null)
            {
                lock (entriesLock)
                {
                    AddEntry(schedule);
                }
            }
            else
            {
                entry.Runner.SetSchedule(schedule);
            }

            SyncTasks();
        }

        public void UpdateCameraSchedule(CameraSchedule schedule) => ReplaceSchedule(schedule);

        /// <summary>
        /// Deletes the schedule and stops its runner; when a camera's removal caused it, the log
        /// says so.
        /// </summary>
        public void RemoveSchedule(CameraSchedule schedule, bool removedWithCamera, string cameraDisplayName)
        {
            persister.Delete(schedule);
            ScheduleEntry entry = Find(schedule);
            if (entry != null)
            {
                lock (entriesLock)
                {
                    entries.Remove(entry);
                }

                entry.Runner.Dispose();
            }

            if (removedWithCamera)
            {
                WriteLog(string.Format(CultureInfo.CurrentUICulture, "Schedule \"{0}\" was removed with camera \"{1}\".", schedule.Name, cameraDisplayName), LogEntryType.Information);
            }
        }

        /// <summary>Drops every schedule from this run of the program; the database keeps them.</summary>
        public void ClearSchedules()
        {
            List<ScheduleEntry> removed;
            lock (entriesLock)
            {
                removed = entries.ToList();
                entries.Clear();
            }

            removed.ForEach(entry => entry.Runner.Dispose());
        }

        public void SetLastRunTime(CameraSchedule schedule, DateTime time) => schedule.LastRunTime = time;

        public DateTime GetLastRunTime(CameraSchedule schedule) => schedule.LastRunTime;

        /// <summary>Adds a handler of the log entries the schedule runs write.</summary>
        public void AddCameraScheduleElapsed(EventHandler<WriteEventLogEventArgs> handler) => writeEventLog += handler;

        public void RemoveWriteEventLog(EventHandler<WriteEventLogEventArgs> handler) => writeEventLog -= handler;

        public void Dispose()
        {
            ClearSchedules();
            lock (instanceLock)
            {
                instance = null;
            }
        }

        private void AddEntry(CameraSchedule schedule)
        {
            var runner = new CameraScheduleManager(schedule);
            runner.AddStatusChangedHandler((sender, e) => persister.Save(runner.GetSchedule()));
            runner.AddStatusChangedHandler((sender, e) => WriteLog(
                string.Format(CultureInfo.CurrentUICulture, "{0}: {1} {2}", runner.GetSchedule().Name, e.Status, e.CameraName).TrimEnd(),
                runner.GetSchedule().LastRunStatus == CameraScheduleLastRunStatus.Failed ? LogEntryType.Error : LogEntryType.Information));
            entries.Add(new ScheduleEntry(runner));
        }

        /// <summary>
        /// Hands the one-time schedules to the task scheduler, which starts each at its time, as the
        /// main window does at start-up; a schedule whose product licence fails is not handed on.
        /// </summary>
        private void SyncTasks()
        {
            List<CameraSchedule> tasks = GetSchedules().Select(entry => entry.GetSchedule())
                .Where(s => s.ScheduleType != CameraScheduleType.Triggers && ValidateLicense(s.ProductShortName, s.ProductLongName).Result == ValidationResult.Success).ToList();
            IScheduleManager taskScheduler = ScheduleManagerFactory.Instance.GetScheduleManager();
            taskScheduler.UpdateSchedulesInWinTaskScheduler(tasks);
            taskScheduler.DeleteAllTasks(null, tasks);
        }

        private ScheduleEntry Find(CameraSchedule schedule) => GetSchedules().FirstOrDefault(entry => entry.GetSchedule().Id == schedule.Id);

        private void WriteLog(string text, LogEntryType type) => writeEventLog?.Invoke(this, new WriteEventLogEventArgs(LogEntries.LogEntryFactory.Create(text, type)));
    }
}
