namespace Uploads
{
    /// <summary>The proxy an upload profile connects through.</summary>
    public sealed class ProxySetting
    {
        public ProxyKind Kind { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
