namespace Cameras
{
    using System;

    /// <summary>Data of a change of the broadcasting address.</summary>
    public class BroadcastingIPAddressChangedEventArgs : EventArgs
    {
        /// <summary>Creates the event data.</summary>
        public BroadcastingIPAddressChangedEventArgs(string broadcastingUrl)
        {
            BroadcastingUrl = broadcastingUrl;
        }

        /// <summary>Gets the new broadcasting URL.</summary>
        public string BroadcastingUrl { get; }
    }
}
