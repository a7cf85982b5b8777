namespace FileUploader
{
    /// <summary>A place files are uploaded to.</summary>
    public interface IUploadProfile
    {
        string Guid { get; }

        string ProfileName { get; }
    }
}
