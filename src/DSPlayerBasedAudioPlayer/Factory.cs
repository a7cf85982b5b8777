/*
 * Hands out audio players from one shared factory instance. Each call gives a new player with its
 * own sound device.
 */
namespace DSPlayerBasedAudioPlayer
{
    using AudioPlayerContract;

    /// <summary>Creates players over the playback device.</summary>
    public sealed class Factory
    {
        public static Factory Instance { get; } = new Factory();

        public IAudioPlayer CreateAudioPlayer()
        {
            return new AudioPlayer();
        }
    }
}
