namespace FtpTransferCore.FtpComponentContract.Enums
{
    /// <summary>FTP data connection mode.</summary>
    public enum FtpMode
    {
        Passive,
        Active
    }
}
