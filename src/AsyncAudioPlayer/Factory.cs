/*
 * Holds one shared factory that wraps the sound-file player it is given in a new background player
 * on each call.
 */
namespace AsyncAudioPlayer
{
    using AsyncAudioPlayerContract;
    using AudioPlayerContract;

    /// <summary>Creates background players over a sound-file player.</summary>
    public sealed class Factory
    {
        private static readonly Factory instance = new Factory();

        public static Factory Instance()
        {
            return instance;
        }

        public IAsyncWrapper CreateAsyncAudioPlayer(IAudioPlayer player)
        {
            return new AsyncWrapper(player);
        }
    }
}
