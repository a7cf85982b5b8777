namespace FileUploader
{
    /// <summary>Transfer protocol of an upload profile.</summary>
    public enum TransferProtocol
    {
        Ftp,
        Sftp,
        Ftps
    }
}
