namespace Cameras
{
    using System;

    /// <summary>Data of a started broadcast.</summary>
    public class BroadcastingStartedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public BroadcastingStartedEventArgs(string broadcastingUrl, ReasonForStartingBroadcasting reason)
        {
            BroadcastingUrl = broadcastingUrl;
            Reason = reason;
        }

        /// <summary>Gets the URL viewers open.</summary>
        public string BroadcastingUrl { get; }

        /// <summary>Gets why it started.</summary>
        public ReasonForStartingBroadcasting Reason { get; }
    }
}
