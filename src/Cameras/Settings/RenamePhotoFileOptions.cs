namespace Cameras.Settings
{
    /// <summary>
    /// How an uploaded photo is renamed.
    /// </summary>
    public enum RenamePhotoFileOptions
    {
        UseCameraName,
        AppendTimeStamp,
        AppendSequenceNumber
    }
}
