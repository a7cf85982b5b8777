namespace FtpTransferCore
{
    using System;
    using FtpTransferCore.FtpComponentContract.Enums;

    /// <summary>A client's connection was opened, failed or closed.</summary>
    public sealed class ConnectionStatusChangedEventArgs : EventArgs
    {
        public ConnectionStatusChangedEventArgs(ConnectionStatus connectionStatus, Exception error)
        {
            ConnectionStatus = connectionStatus;
            Error = error;
        }

        public ConnectionStatus ConnectionStatus { get; }

        /// <summary>Why the connection failed; null otherwise.</summary>
        public Exception Error { get; }
    }
}
