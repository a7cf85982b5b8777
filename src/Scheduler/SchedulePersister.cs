/*
 * Stores camera schedules as rows of one SQLite table through an IDMLManager, and creates that
 * table when the persister is built. Save writes every field of a schedule with one INSERT OR
 * REPLACE and reads the row id back into the schedule. GetAllSchedules reads all rows in id order
 * and rebuilds each one as a Schedule. Enums are stored as their numbers, and times and durations
 * as ticks. Camera ids are joined with commas, and triggers with semicolons, each trigger's own
 * fields joined with commas.
 */
namespace Scheduler
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Globalization;
    using System.Linq;
    using DatabaseManagerSQLite;
    using ScheduleEx;

    /// <summary>
    /// Keeps the schedules in the Schedules table of the settings database, the triggers of
    /// each as one text column.
    /// </summary>
    public class SchedulePersister
    {
        /// <summary>
        /// IF NOT EXISTS lets the constructor run this on every start. It never changes a table
        /// that already exists, so a column added here is not added to an older table.
        /// </summary>
        private const string Schema =
            "CREATE TABLE IF NOT EXISTS Schedules (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, TaskName TEXT, Enabled INTEGER, " +
            "ScheduleType INTEGER, CameraActions INTEGER, CameraIds TEXT, Triggers TEXT, LastRunStatus INTEGER, LastRunTime INTEGER, " +
            "ProductShortName TEXT, ProductLongName TEXT);";

        private readonly IDMLManager dmlManager;

        public SchedulePersister(IDMLManager dmlManager)
        {
            this.dmlManager = dmlManager;
            // The schema runs before any read or write, so on a new database GetAllSchedules
            // returns an empty list instead of failing on a missing table.
            dmlManager.ExecuteNonQuery(new SQLiteCommand(Schema));
        }

        public IEnumerable<CameraSchedule> GetAllSchedules()
        {
            DataTable table = dmlManager.ExecuteQuery(new SQLiteCommand("SELECT * FROM Schedules ORDER BY Id;"));
            // Each row goes through ReadSchedule. A CameraIds or Triggers value that doesn't parse
            // throws here, so no schedules are returned at all.
            return table.Rows.Cast<DataRow>().Select(ReadSchedule).ToList();
        }

        /// <summary>Inserts a new schedule (giving it its Id) or replaces the stored one.</summary>
        public void Save(CameraSchedule schedule)
        {
            // Only a Schedule carries TaskName and Enabled. Any other CameraSchedule is stored
            // with a null task name and enabled set to true.
            var taskSchedule = schedule as Schedule;
            var command = new SQLiteCommand(
                "INSERT OR REPLACE INTO Schedules (Id, Name, TaskName, Enabled, ScheduleType, CameraActions, CameraIds, Triggers, LastRunStatus, " +
                "LastRunTime, ProductShortName, ProductLongName) VALUES (@id, @name, @task, @enabled, @type, @actions, @cameras, @triggers, " +
                "@status, @lastRun, @short, @long); SELECT last_insert_rowid();");
            // A zero Id is sent as NULL, so AUTOINCREMENT picks a new id. A non-zero Id makes
            // INSERT OR REPLACE remove the row with that id and write this one in its place.
            command.Parameters.AddWithValue("@id", schedule.Id == 0 ? (object)DBNull.Value : schedule.Id);
            command.Parameters.AddWithValue("@name", schedule.Name);
            command.Parameters.AddWithValue("@task", taskSchedule?.TaskName);
            command.Parameters.AddWithValue("@enabled", taskSchedule == null || taskSchedule.Enabled);
            command.Parameters.AddWithValue("@type", (int)schedule.ScheduleType);
            command.Parameters.AddWithValue("@actions", (int)schedule.CameraActions);
            // For example, cameras 3, 7 and 12 are stored as "3,7,12". An empty list gives an
            // empty string, which reads back as an empty list because of RemoveEmptyEntries.
            command.Parameters.AddWithValue("@cameras", string.Join(",", schedule.CameraIds));
            // Two triggers are stored as "s,d,e,x;s,d,e,x", so neither separator may appear inside
            // one trigger's fields.
            command.Parameters.AddWithValue("@triggers", string.Join(";", schedule.Triggers.Select(WriteTrigger)));
            command.Parameters.AddWithValue("@status", (int)schedule.LastRunStatus);
            // Only the ticks are kept, not the DateTime's Kind. ReadSchedule rebuilds the value
            // with new DateTime(ticks), whose Kind is Unspecified.
            command.Parameters.AddWithValue("@lastRun", schedule.LastRunTime.Ticks);
            command.Parameters.AddWithValue("@short", schedule.ProductShortName);
            command.Parameters.AddWithValue("@long", schedule.ProductLongName);
            // The trailing SELECT last_insert_rowid() returns the id of the row just written. That
            // id is stored back in schedule.Id, so the next Save replaces this row instead of
            // adding another.
            schedule.Id = Convert.ToInt32(dmlManager.ExecuteScalar(command), CultureInfo.InvariantCulture);
        }

        public void Delete(CameraSchedule schedule)
        {
            var command = new SQLiteCommand("DELETE FROM Schedules WHERE Id = @id;");
            // An Id with no stored row deletes nothing. Id 0 matches no row, because AUTOINCREMENT
            // ids start at 1.
            command.Parameters.AddWithValue("@id", schedule.Id);
            dmlManager.ExecuteNonQuery(command);
        }

        /// <summary>
        /// Convert.ToString turns a NULL column into an empty string. Split then yields no entries,
        /// so a row with NULL CameraIds or Triggers comes back with empty lists.
        /// </summary>
        private static CameraSchedule ReadSchedule(DataRow row)
        {
            string cameras = Convert.ToString(row["CameraIds"], CultureInfo.InvariantCulture);
            string triggers = Convert.ToString(row["Triggers"], CultureInfo.InvariantCulture);
            return new Schedule
            {
                Id = Convert.ToInt32(row["Id"], CultureInfo.InvariantCulture),
                Name = row["Name"] as string,
                TaskName = row["TaskName"] as string,
                Enabled = Convert.ToBoolean(row["Enabled"], CultureInfo.InvariantCulture),
                ScheduleType = (CameraScheduleType)Convert.ToInt32(row["ScheduleType"], CultureInfo.InvariantCulture),
                CameraActions = (CameraActions)Convert.ToInt32(row["CameraActions"], CultureInfo.InvariantCulture),
                CameraIds = cameras.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList(),
                Triggers = triggers.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(ReadTrigger).ToList(),
                LastRunStatus = (CameraScheduleLastRunStatus)Convert.ToInt32(row["LastRunStatus"], CultureInfo.InvariantCulture),
                LastRunTime = new DateTime(Convert.ToInt64(row["LastRunTime"], CultureInfo.InvariantCulture)),
                ProductShortName = row["ProductShortName"] as string,
                ProductLongName = row["ProductLongName"] as string
            };
        }

        /// <summary>A trigger as "start,duration,expires,expiry", the times in ticks.</summary>
        private static string WriteTrigger(ScheduleTrigger trigger) =>
            string.Join(",", trigger.StartDateTime.Ticks, trigger.Duration.Ticks, trigger.EnableExpireDate ? 1 : 0, trigger.ExpireDateTime.Ticks);

        /// <summary>
        /// Each trigger needs four comma-separated integers. For example, "0,36000000000,0,0" gives
        /// a start of DateTime.MinValue, a one-hour duration and no expiry.
        /// </summary>
        private static ScheduleTrigger ReadTrigger(string text)
        {
            // Fewer than four parts throw IndexOutOfRangeException below. A part that is not a
            // number throws FormatException here.
            long[] parts = text.Split(',').Select(long.Parse).ToArray();
            return new ScheduleTrigger
            {
                StartDateTime = new DateTime(parts[0]),
                Duration = new TimeSpan(parts[1]),
                EnableExpireDate = parts[2] != 0,
                ExpireDateTime = new DateTime(parts[3])
            };
        }
    }
}
