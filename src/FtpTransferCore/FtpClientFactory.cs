namespace FtpTransferCore
{
    using FtpTransferCore.ClientSettings;
    using RebexFtpComponent;

    /// <summary>Creates the client for a connection's protocol from a component's factory.</summary>
    public sealed class FtpClientFactory
    {
        public static FtpClientFactory Instance { get; } = new FtpClientFactory();

        public IFtpClient CreateClient(ComponentFactory factory, FtpConnectionSettings settings)
        {
            return factory.CreateClient(settings);
        }
    }
}
