namespace Cameras
{
    using System;

    /// <summary>Data of stopped monitoring.</summary>
    public class MonitoringStoppedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public MonitoringStoppedEventArgs(MonitoringStopReason reason)
        {
            Reason = reason;
        }

        /// <summary>Gets why monitoring stopped.</summary>
        public MonitoringStopReason Reason { get; }
    }
}
