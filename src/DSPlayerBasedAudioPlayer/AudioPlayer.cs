/*
 * Plays sound files through a sound device that each player owns, and re-raises the device's start
 * and completion events as its own. It refuses to open a file while the Windows audio service is
 * stopped.
 */
namespace DSPlayerBasedAudioPlayer
{
    using System;
    using System.IO;
    using AudioPlayerContract;
    using DsServiceController;

    /// <summary>Plays sound files on the playback device.</summary>
    internal sealed class AudioPlayer : IAudioPlayer
    {
        private readonly SoundDevice device = new SoundDevice();

        public AudioPlayer()
        {
            // The handlers are attached once, here, and forward each event with the player as
            // sender and empty event data.
            device.Started += (sender, e) => PlaybackStarted?.Invoke(this, EventArgs.Empty);
            device.Completed += (sender, e) => PlaybackCompleted?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler PlaybackStarted;

        public event EventHandler PlaybackCompleted;

        /// <summary>
        /// A file counts as playable when its WAV duration can be read. Input/output, format and
        /// access errors give false; any other exception reaches the caller.
        /// </summary>
        public bool CanPlay(string path)
        {
            try
            {
                SoundDevice.ReadWavDuration(path);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (InvalidDataException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void Open(string path)
        {
            // The service check comes first, so a stopped service is reported with the file's path
            // before the device is touched.
            if (new ServiceController().IsStopped(ServiceType.Audio))
                throw new WindowsAudioServiceNotRunningException(path);
            device.Open(path);
        }

        public void Play()
        {
            device.Play();
        }

        public void Stop()
        {
            device.Stop();
        }

        public void Close()
        {
            // Close does the same as Stop; only Dispose releases the device.
            device.Stop();
        }

        public void Dispose()
        {
            device.Dispose();
        }
    }
}
