namespace FtpTransferCore.FtpComponentContract.EventArgs
{
    /// <summary>An SFTP server presented its host key; set <see cref="Accept"/> to trust it.</summary>
    public sealed class SshFingerprintEventArgs : System.EventArgs
    {
        public SshFingerprintEventArgs(string fingerprint)
        {
            Fingerprint = fingerprint;
        }

        /// <summary>SHA-256 fingerprint of the host key.</summary>
        public string Fingerprint { get; }

        public bool Accept { get; set; }
    }
}
