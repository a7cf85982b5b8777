namespace Cameras.Settings
{
    /// <summary>
    /// Which media files are uploaded.
    /// </summary>
    public enum UploadAction
    {
        None,
        DontUpload = None,
        Video,
        UploadVideoOnly = Video,
        Photo,
        UploadPhotoOnly = Photo,
        Animation,
        UploadAll
    }
}
