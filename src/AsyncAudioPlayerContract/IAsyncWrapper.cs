namespace AsyncAudioPlayerContract
{
    using System;
    using Cameras;

    /// <summary>
    /// Plays a sound file in the background for a given time, repeating it as needed, and reports
    /// the course of the playback through events.
    /// </summary>
    public interface IAsyncWrapper : IDisposable
    {
        event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        event EventHandler PlayingStarted;

        /// <summary>Raised when <see cref="StopAudio"/> ended the playback.</summary>
        event EventHandler PlayingStopped;

        /// <summary>Raised when the playback time ran out.</summary>
        event EventHandler PlayingCompleted;

        AudioPlayerState State { get; }

        bool IsAudioFileValid(string path);

        /// <summary>Loads the file; the state becomes Ready.</summary>
        void LoadAudioFile(string path);

        /// <summary>Starts playing the loaded file for <paramref name="duration"/> seconds (at least once through) and returns at once.</summary>
        void PlayAudio(int duration);

        void StopAudio();

        /// <summary>Releases the loaded file; the state becomes Empty.</summary>
        void UnloadAudioFile();
    }
}
