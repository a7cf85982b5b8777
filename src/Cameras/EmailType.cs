namespace Cameras
{
    /// <summary>Kind of e-mail notification.</summary>
    public enum EmailType
    {
        Alert,
        Periodic,
        Animation,
        Video
    }
}
