namespace AudioLinks
{
    using AppEventLog;
    using AsyncAudioPlayerContract;

    /// <summary>Link arguments that name the player whose alarm the link turns off.</summary>
    public sealed class AudioPlayerLink : CommandArgs
    {
        public AudioPlayerLink(IAsyncWrapper player)
        {
            Player = player;
        }

        public IAsyncWrapper Player { get; }
    }
}
