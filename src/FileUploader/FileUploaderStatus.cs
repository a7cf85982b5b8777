namespace FileUploader
{
    /// <summary>What a profile's uploader is doing with a file.</summary>
    public enum FileUploaderStatus
    {
        Uploading,
        FailedToUpload
    }
}
