namespace Uploads
{
    /// <summary>Kind of proxy of an upload profile.</summary>
    public enum ProxyKind
    {
        None,
        Http,
        Socks4,
        Socks5
    }
}
