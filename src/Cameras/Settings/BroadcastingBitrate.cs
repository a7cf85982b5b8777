namespace Cameras.Settings
{
    /// <summary>
    /// Bitrate of a broadcast stream.
    /// </summary>
    public enum BroadcastingBitrate
    {
        Bitrate75Mbs,
        Bitrate256Mbs,
        Bitrate512Mbs,
        Bitrate1Mbs,
        Bitrate1_5Mbs
    }
}
