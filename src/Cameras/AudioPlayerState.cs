namespace Cameras
{
    /// <summary>State of a camera's live audio playback.</summary>
    public enum AudioPlayerState
    {
        None,
        PlayingAudio,
        MuteAudio
    }
}
