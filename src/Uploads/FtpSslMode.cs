namespace Uploads
{
    /// <summary>How an FTPS profile encrypts: TLS asked for after connecting (Explicit) or from the start (Implicit).</summary>
    public enum FtpSslMode
    {
        None,
        Explicit,
        Implicit
    }
}
