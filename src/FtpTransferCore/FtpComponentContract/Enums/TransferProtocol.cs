namespace FtpTransferCore.FtpComponentContract.Enums
{
    /// <summary>Protocol a client speaks.</summary>
    public enum TransferProtocol
    {
        Ftp,
        Sftp,
        Ftps
    }
}
