namespace AudioPlayerContract
{
    using System;

    /// <summary>A sound-file player over the playback device; every call blocks only briefly.</summary>
    public interface IAudioPlayer : IDisposable
    {
        event EventHandler PlaybackStarted;

        /// <summary>Raised when the device has played the opened file to its end.</summary>
        event EventHandler PlaybackCompleted;

        /// <summary>True when the file exists and the device can play it.</summary>
        bool CanPlay(string path);

        /// <summary>Opens the file for playing.</summary>
        /// <exception cref="WindowsAudioServiceNotRunningException">The Windows Audio service is stopped.</exception>
        /// <exception cref="PlaybackDeviceNotEnabledException">No playback device is enabled.</exception>
        void Open(string path);

        /// <summary>Plays the opened file from its start.</summary>
        void Play();

        void Stop();

        void Close();
    }
}
