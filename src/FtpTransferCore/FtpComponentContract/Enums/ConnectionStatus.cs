namespace FtpTransferCore.FtpComponentContract.Enums
{
    /// <summary>State of a client's connection.</summary>
    public enum ConnectionStatus
    {
        NotConnected,
        Connected,
        Error
    }
}
