/*
 * Drives the asynchronous alarm player over a silent WAV written for each test, checking its
 * states, its events and how long it plays. The first test loads a one-second file, plays it for
 * three seconds and times the run from the call to completion. The second stops at once and
 * expects only the stop event. It then unloads the file and expects playing to be refused. Both
 * tests wait on ManualResetEventSlim events set from the player's handlers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AsyncAudioPlayerContract;
using Cameras;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>The alarm player over the sound-device stand-in, which "plays" a WAV for its header's duration.</summary>
    public sealed class AudioPlayerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own player and its own
        /// handlers.
        /// </summary>
        private readonly IAsyncWrapper player = AsyncAudioPlayer.Factory.Instance().CreateAsyncAudioPlayer(DSPlayerBasedAudioPlayer.Factory.Instance.CreateAudioPlayer());

        [Fact]
        public void PlaysForTheGivenTimeRepeatingTheFileThenCompletes()
        {
            string wav = WriteWav(1);
            var started = new ManualResetEventSlim();
            var completed = new ManualResetEventSlim();
            player.PlayingStarted += (s, e) => started.Set();
            player.PlayingCompleted += (s, e) => completed.Set();

            Assert.True(player.IsAudioFileValid(wav));
            player.LoadAudioFile(wav);
            Assert.Equal(AudioPlayerState.Ready, player.State);
            var watch = Stopwatch.StartNew();
            player.PlayAudio(3);

            Assert.True(started.Wait(TimeSpan.FromSeconds(2)));
            Assert.Equal(AudioPlayerState.Playing, player.State);
            Assert.True(completed.Wait(TimeSpan.FromSeconds(6)));
            // A one-second file played for 3 seconds must complete between 2.8 and 4.5 s after the
            // call, which leaves room for timer and start-up delay.
            Assert.InRange(watch.Elapsed.TotalSeconds, 2.8, 4.5);
            Assert.Equal(AudioPlayerState.Ready, player.State);
        }

        [Fact]
        public void StopEndsPlayingWithStoppedAndNoCompletion()
        {
            player.LoadAudioFile(WriteWav(2));
            var stopped = new ManualResetEventSlim();
            bool completed = false;
            player.PlayingStopped += (s, e) => stopped.Set();
            player.PlayingCompleted += (s, e) => completed = true;

            player.PlayAudio(0);
            player.StopAudio();

            Assert.True(stopped.Wait(TimeSpan.FromSeconds(2)));
            // Waits past the 2-second length of the file, so a completion raised when the sound
            // would have run out is still seen.
            Thread.Sleep(2500);
            Assert.False(completed);
            player.UnloadAudioFile();
            Assert.Equal(AudioPlayerState.Empty, player.State);
            Assert.Throws<InvalidOperationException>(() => player.PlayAudio(1));
        }

        private static string WriteWav(int seconds)
        {
            string path = Path.GetTempFileName();
            const int rate = 8000;
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write("RIFF".ToCharArray());
                // RIFF header fields in order: chunk size 36 plus the data bytes, a 16-byte fmt
                // chunk, PCM (1), one channel, 8000 samples and 8000 bytes a second, one-byte
                // blocks of 8-bit samples, then the data size; one second is 8000 data bytes, all
                // zero.
                writer.Write(36 + rate * seconds);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(rate);
                writer.Write(rate);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write("data".ToCharArray());
                writer.Write(rate * seconds);
                writer.Write(new byte[rate * seconds]);
            }
            return path;
        }
    }
}
