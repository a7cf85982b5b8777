/*
 * Stored HTTP broadcasting options. The constructor fills every property through SetDefaults, so a
 * new object and one reset later hold the same values.
 */
namespace Cameras.Settings
{
    using System.Drawing;
    using SettingsContract;

    /// <summary>
    /// Live broadcasting of a camera over HTTP.
    /// </summary>
    public class BroadcastingSettings : SettingsBase, IBroadcastingSettings
    {
        public BroadcastingSettings()
        {
            SetDefaults();
        }

        public int Port { get; set; }

        public string BroadcastingIpAddress { get; set; }

        public BroadcastingBitrate Bitrate { get; set; }

        public int MaxConcurrentViewers { get; set; }

        public Size? VideoResolution { get; set; }

        /// <summary>
        /// Sets all five properties, for example port 8090, three viewers and a 320 by 240 picture.
        /// A call overwrites any values edited before it.
        /// </summary>
        public void SetDefaults()
        {
            Port = 8090;
            BroadcastingIpAddress = string.Empty;
            Bitrate = BroadcastingBitrate.Bitrate256Mbs;
            MaxConcurrentViewers = 3;
            VideoResolution = new Size(320, 240);
        }
    }
}
