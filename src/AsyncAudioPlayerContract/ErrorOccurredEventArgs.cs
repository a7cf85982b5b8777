namespace AsyncAudioPlayerContract
{
    using System;

    /// <summary>Carries the failure that ended a playback.</summary>
    public sealed class ErrorOccurredEventArgs : EventArgs
    {
        public ErrorOccurredEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; }
    }
}
