namespace Cameras.Settings
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Live broadcasting of a camera over HTTP.
    /// </summary>
    public interface IBroadcastingSettings : ICloneable
    {
        int Port { get; set; }

        string BroadcastingIpAddress { get; set; }

        BroadcastingBitrate Bitrate { get; set; }

        /// <summary>1 to 5.</summary>
        int MaxConcurrentViewers { get; set; }

        Size? VideoResolution { get; set; }

        void SetDefaults();
    }
}
