namespace Cameras
{
    using System;

    /// <summary>Data of a stopped broadcast.</summary>
    public class BroadcastingStoppedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public BroadcastingStoppedEventArgs(ReasonForStoppingBroadcasting reason)
        {
            Reason = reason;
        }

        /// <summary>Gets why it stopped.</summary>
        public ReasonForStoppingBroadcasting Reason { get; }
    }
}
