/*
 * Edits a separate ProxySettings instance filled from the caller's values and checks it before
 * accepting: with no proxy kind nothing more is required, otherwise a host and a port in 1 to
 * 65535 are needed.
 */
namespace DSUtilities.Net
{
    using SecurityMonitorPro;

    /// <summary>Edits a copy of proxy settings and hands it back on OK.</summary>
    public class ProxySetupForm : PlainDialog
    {
        private readonly ProxySettings copy = new ProxySettings();

        public ProxySetupForm(ProxySettings settings)
            : base("Proxy", 420, 320)
        {
            // With null settings the grid shows a freshly constructed instance.
            if (settings != null)
            {
                CopyValues(settings, copy);
            }

            AddGrid(copy);
            AddOkCancel();
        }

        /// <summary>The edited copy after OK; otherwise null.</summary>
        public ProxySettings GetProxySettings() => Result(copy);

        protected override string ValidateInput()
        {
            if (copy.Kind == Uploads.ProxyKind.None)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(copy.Host))
            {
                return "Enter the proxy server's address.";
            }

            // E.g. port 0 or 70000 returns the message, while 8080 passes.
            return copy.Port < 1 || copy.Port > 65535 ? "The proxy port must be between 1 and 65535." : null;
        }
    }
}
