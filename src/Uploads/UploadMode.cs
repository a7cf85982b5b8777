namespace Uploads
{
    /// <summary>The kind of media a queued file holds: a recording (Video) or a motion or interval photo (Ftp).</summary>
    public enum UploadMode
    {
        Video,
        Ftp
    }
}
