namespace AudioPlayerContract
{
    using System;

    /// <summary>No sound playback device is enabled.</summary>
    [Serializable]
    public sealed class PlaybackDeviceNotEnabledException : Exception
    {
        public PlaybackDeviceNotEnabledException(string message)
            : base(message)
        {
        }
    }
}
