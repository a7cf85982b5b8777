namespace Cameras.Settings
{
    /// <summary>
    /// Kind of recording: a video clip or an animation.
    /// </summary>
    public enum RecordingType
    {
        Video,
        Animation
    }
}
