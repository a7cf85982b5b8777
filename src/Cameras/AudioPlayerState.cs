namespace Cameras
{
    /// <summary>
    /// State of an audio player: the alarm player's, and a camera's live audio playback (whose
    /// playing and muted states are the player's playing and paused).
    /// </summary>
    public enum AudioPlayerState
    {
        Empty,
        None = Empty,
        Ready,
        Playing,
        PlayingAudio = Playing,
        Paused,
        MuteAudio = Paused
    }
}
