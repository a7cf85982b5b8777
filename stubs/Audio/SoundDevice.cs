// Stand-in for the DirectShow sound playback device (the machine has no sound device): it reads a
// WAV file's header and "plays" the file by waiting for the duration that header gives, raising
// Started and Completed as the device would. A missing file fails to open; a file that is no WAV
// fails with the device's text for a sound that cannot be played (hidden string 2274).
namespace DSPlayerBasedAudioPlayer
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;

    internal sealed class SoundDevice : IDisposable
    {
        private readonly object syncLock = new object();
        private Timer playTimer;
        private int playNumber;
        private TimeSpan duration;

        public event EventHandler Started;

        public event EventHandler Completed;

        /// <summary>The playing time of a PCM WAV file: its data size over its byte rate.</summary>
        /// <exception cref="FileNotFoundException">The file does not exist.</exception>
        /// <exception cref="InvalidDataException">The file is not a WAV file.</exception>
        public static TimeSpan ReadWavDuration(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                if (ReadTag(reader) != "RIFF" || reader.ReadInt32() < 0 || ReadTag(reader) != "WAVE")
                    throw new InvalidDataException(StringLookup.GetString(2274));
                int byteRate = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string tag = ReadTag(reader);
                    int size = reader.ReadInt32();
                    if (tag == "fmt ")
                    {
                        reader.ReadBytes(8);
                        byteRate = reader.ReadInt32();
                        reader.BaseStream.Seek(size - 12, SeekOrigin.Current);
                    }
                    else if (tag == "data" && byteRate > 0)
                        return TimeSpan.FromSeconds((double)size / byteRate);
                    else
                        reader.BaseStream.Seek(size, SeekOrigin.Current);
                }
                throw new InvalidDataException(StringLookup.GetString(2274));
            }
        }

        public void Open(string path)
        {
            duration = ReadWavDuration(path);
        }

        public void Play()
        {
            lock (syncLock)
            {
                int number = ++playNumber;
                playTimer?.Dispose();
                playTimer = new Timer(state => OnPlayed(number), null, duration, Timeout.InfiniteTimeSpan);
            }
            Started?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            lock (syncLock)
            {
                playNumber++;
                playTimer?.Dispose();
                playTimer = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private static string ReadTag(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        private void OnPlayed(int number)
        {
            lock (syncLock)
            {
                if (number != playNumber)
                    return;
            }
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }
}
