namespace AudioPlayerContract
{
    using System;

    /// <summary>The Windows Audio service is not running, so nothing can be played.</summary>
    [Serializable]
    public sealed class WindowsAudioServiceNotRunningException : Exception
    {
        public WindowsAudioServiceNotRunningException(string message)
            : base(message)
        {
        }
    }
}
