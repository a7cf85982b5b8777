namespace Cameras
{
    using System;

    /// <summary>Data of started monitoring.</summary>
    public class MonitoringStartedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public MonitoringStartedEventArgs(MonitoringStartReason reason)
        {
            Reason = reason;
        }

        /// <summary>Gets why monitoring started.</summary>
        public MonitoringStartReason Reason { get; }
    }
}
