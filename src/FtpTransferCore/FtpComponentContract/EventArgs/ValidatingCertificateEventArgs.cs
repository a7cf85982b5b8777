namespace FtpTransferCore.FtpComponentContract.EventArgs
{
    using System.Security.Cryptography.X509Certificates;

    /// <summary>An FTPS server presented a certificate; set <see cref="IsAccepted"/> to go on.</summary>
    public sealed class ValidatingCertificateEventArgs : System.EventArgs
    {
        public ValidatingCertificateEventArgs(X509Certificate certificate, bool isValid)
        {
            Certificate = certificate;
            IsAccepted = isValid;
        }

        public X509Certificate Certificate { get; }

        /// <summary>Starts as whether the certificate passed the system's checks.</summary>
        public bool IsAccepted { get; set; }
    }
}
