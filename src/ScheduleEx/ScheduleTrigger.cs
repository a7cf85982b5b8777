namespace ScheduleEx
{
    using System;

    /// <summary>
    /// When a schedule starts, how long its actions run and when it expires.
    /// </summary>
    public class ScheduleTrigger
    {
        public DateTime StartDateTime { get; set; }

        /// <summary>How long the actions run once started.</summary>
        public TimeSpan Duration { get; set; }

        public bool EnableExpireDate { get; set; }

        public DateTime ExpireDateTime { get; set; }
    }
}
