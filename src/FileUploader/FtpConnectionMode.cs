namespace FileUploader
{
    /// <summary>Data connection mode of an FTP profile.</summary>
    public enum FtpConnectionMode
    {
        Passive,
        Active
    }
}
