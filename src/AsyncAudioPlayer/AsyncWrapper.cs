/*
 * Runs a blocking sound-file player on a background thread, replaying the file each time it ends
 * until the given seconds pass or StopAudio signals. One lock guards the state, and EndPlaying
 * lets only the first of StopAudio, the time running out or a failure move Playing back to Ready,
 * so each playback raises at most one of PlayingStopped, PlayingCompleted or ErrorOccurred.
 */
namespace AsyncAudioPlayer
{
    using System;
    using System.Threading;
    using AsyncAudioPlayerContract;
    using AudioPlayerContract;
    using Cameras;

    /// <summary>
    /// Plays the loaded file over and over on a background thread until the playing time runs out
    /// or it is stopped. Events are raised on the synchronization context the wrapper was created
    /// on (the UI thread), or on the playing thread when there is none.
    /// </summary>
    internal sealed class AsyncWrapper : IAsyncWrapper
    {
        private readonly object syncLock = new object();
        private readonly IAudioPlayer player;
        /// <summary>
        /// Captured when the wrapper is constructed, so events go to the creating thread, not to
        /// whoever calls PlayAudio.
        /// </summary>
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly AutoResetEvent playedSignal = new AutoResetEvent(false);
        private readonly ManualResetEvent stopSignal = new ManualResetEvent(false);
        private AudioPlayerState state = AudioPlayerState.Empty;

        public AsyncWrapper(IAudioPlayer player)
        {
            this.player = player;
            // Each end of the file wakes the playing thread to decide whether to play it again.
            player.PlaybackCompleted += (sender, e) => playedSignal.Set();
        }

        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        public event EventHandler PlayingStarted;

        public event EventHandler PlayingStopped;

        public event EventHandler PlayingCompleted;

        public AudioPlayerState State
        {
            get { lock (syncLock) return state; }
        }

        public bool IsAudioFileValid(string path)
        {
            return player.CanPlay(path);
        }

        public void LoadAudioFile(string path)
        {
            player.Open(path);
            lock (syncLock)
                state = AudioPlayerState.Ready;
        }

        public void PlayAudio(int duration)
        {
            lock (syncLock)
            {
                if (state != AudioPlayerState.Ready)
                    throw new InvalidOperationException(state.ToString());
                state = AudioPlayerState.Playing;
                // Cleared under the lock so a stop or end-of-file left from an earlier playback
                // cannot end this one at once.
                stopSignal.Reset();
                playedSignal.Reset();
            }
            new Thread(() => Play(duration)) { IsBackground = true }.Start();
        }

        public void StopAudio()
        {
            if (!EndPlaying())
                return;
            stopSignal.Set();
            player.Stop();
            Raise(PlayingStopped, EventArgs.Empty);
        }

        public void UnloadAudioFile()
        {
            StopAudio();
            player.Close();
            lock (syncLock)
                state = AudioPlayerState.Empty;
        }

        public void Dispose()
        {
            StopAudio();
            player.Dispose();
        }

        /// <summary>Ends Playing or Paused; true when this call ended it.</summary>
        private bool EndPlaying()
        {
            lock (syncLock)
            {
                if (state != AudioPlayerState.Playing && state != AudioPlayerState.Paused)
                    return false;
                state = AudioPlayerState.Ready;
                return true;
            }
        }

        private void Play(int duration)
        {
            // The end is fixed here: with a duration of 10 and a 4-second file, plays start at 0,
            // 4 and 8 seconds and the wait times out at 10, cutting the third one short.
            DateTime end = DateTime.UtcNow.AddSeconds(duration);
            try
            {
                player.Play();
                Raise(PlayingStarted, EventArgs.Empty);
                while (true)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    // After the end has passed the wait has no limit, so a duration of 0 still
                    // plays the file through once.
                    int signal = WaitHandle.WaitAny(new WaitHandle[] { stopSignal, playedSignal }, left > TimeSpan.Zero ? left : Timeout.InfiniteTimeSpan);
                    // Index 0 is the stop signal; StopAudio has already reset the state and raised
                    // PlayingStopped.
                    if (signal == 0)
                        return;
                    if (signal == WaitHandle.WaitTimeout || end <= DateTime.UtcNow)
                        break;
                    player.Play();
                }
                // False when StopAudio ended the playback after the wait, which has then already
                // been reported.
                if (!EndPlaying())
                    return;
                player.Stop();
                Raise(PlayingCompleted, EventArgs.Empty);
            }
            catch (Exception error)
            {
                if (EndPlaying())
                    Raise(ErrorOccurred, new ErrorOccurredEventArgs(error));
            }
        }

        private void Raise<T>(EventHandler<T> handler, T e)
        {
            if (handler == null)
                return;
            // With no context captured, handlers run on the raising thread, often the playing one.
            if (context == null)
                handler(this, e);
            else
                context.Post(state => handler(this, e), null);
        }

        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler == null)
                return;
            if (context == null)
                handler(this, e);
            else
                context.Post(state => handler(this, e), null);
        }
    }
}
