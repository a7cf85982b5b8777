namespace SecurityMonitorPro
{
    using System;

    /// <summary>Data of a scheduled action that ended, with how it ended.</summary>
    public class BroadcastingEventArgs : EventArgs
    {
        private readonly ScheduleActionStopType stopType;

        /// <summary>Creates the event data.</summary>
        public BroadcastingEventArgs(ScheduleActionStopType stopType)
        {
            this.stopType = stopType;
        }

        /// <summary>Gets how the scheduled action ended.</summary>
        public ScheduleActionStopType GetStopType()
        {
            return stopType;
        }
    }
}
