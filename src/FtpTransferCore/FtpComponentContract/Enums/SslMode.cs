namespace FtpTransferCore.FtpComponentContract.Enums
{
    /// <summary>TLS use of an FTPS connection.</summary>
    public enum SslMode
    {
        None,
        Explicit,
        Implicit
    }
}
