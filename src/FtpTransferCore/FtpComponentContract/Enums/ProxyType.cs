namespace FtpTransferCore.FtpComponentContract.Enums
{
    /// <summary>Kind of proxy a client connects through.</summary>
    public enum ProxyType
    {
        None,
        Http,
        Socks4,
        Socks5
    }
}
