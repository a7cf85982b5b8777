namespace ScheduleEx
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A schedule: which actions run on which cameras, and when.
    /// </summary>
    public class CameraSchedule
    {
        /// <summary>The key in the settings database; 0 until the schedule is saved.</summary>
        public int Id { get; set; }

        public string Name { get; set; }

        public CameraScheduleType ScheduleType { get; set; }

        public CameraActions CameraActions { get; set; }

        public List<int> CameraIds { get; set; } = new List<int>();

        /// <summary>The triggers; the runner uses the first one.</summary>
        public List<ScheduleTrigger> Triggers { get; set; } = new List<ScheduleTrigger>();

        public CameraScheduleLastRunStatus LastRunStatus { get; set; }

        public DateTime LastRunTime { get; set; }

        /// <summary>The names of the product that created the schedule, checked against the licence.</summary>
        public string ProductShortName { get; set; }

        public string ProductLongName { get; set; }
    }
}
