namespace SecurityMonitorPro
{
    using System;

    /// <summary>
    /// Works out how long the timed event-log save waits, in milliseconds.
    /// </summary>
    public static class EventLogSaveIntervalCalculator
    {
        /// <summary>
        /// Time until the next occurrence of the time of day of <paramref name="timeToPersist"/>:
        /// today when it is still ahead, otherwise tomorrow.
        /// </summary>
        public static double GetSaveIntervalForEveryDay(DateTime timeToPersist, DateTime now)
        {
            DateTime next = now.Date + timeToPersist.TimeOfDay;
            if (next <= now) next = next.AddDays(1);
            return (next - now).TotalMilliseconds;
        }

        /// <summary>
        /// Time until the next <paramref name="weekday"/> at <paramref name="timeOfDay"/>: today
        /// when today is that day and the time is still ahead, otherwise within the next seven days.
        /// </summary>
        public static double GetSaveIntervalForSpecificWeekDay(DayOfWeek weekday, TimeSpan timeOfDay, DateTime now)
        {
            DateTime next = now.Date.AddDays(((int)weekday - (int)now.DayOfWeek + 7) % 7) + timeOfDay;
            if (next <= now) next = next.AddDays(7);
            return (next - now).TotalMilliseconds;
        }
    }
}
