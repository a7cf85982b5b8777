/*
 * Implements the ClientBase steps on an SSH.NET SFTP client that the constructor builds once, with
 * password login and an optional proxy. Host-key checks are handed to ValidateFingerprint
 * subscribers through the HostKeyReceived callback. MakeDirectory builds a path one level at a
 * time, and Upload calls it first when the parent folder is missing.
 */
namespace RebexFtpComponent
{
    using System;
    using System.IO;
    using FtpTransferCore.ClientSettings;
    using FtpTransferCore.FtpComponentContract.EventArgs;
    using Renci.SshNet;
    using ProxyType = FtpTransferCore.FtpComponentContract.Enums.ProxyType;

    /// <summary>SFTP over SSH.NET. The server's host key is trusted only when a <see cref="ValidateFingerprint"/> subscriber accepts it.</summary>
    public sealed class SftpClient : ClientBase
    {
        private readonly Renci.SshNet.SftpClient client;

        public SftpClient(FtpConnectionSettings settings)
            : base(settings)
        {
            // Without proxy settings an empty settings object is used, so the mapping below still
            // runs on its defaults.
            FtpProxySettings proxy = settings.ProxySetting ?? new FtpProxySettings();
            // Http, Socks4 and Socks5 map to their SSH.NET kinds; any other type, including None,
            // means no proxy.
            var proxyType = proxy.Type == ProxyType.Http ? ProxyTypes.Http
                : proxy.Type == ProxyType.Socks4 ? ProxyTypes.Socks4
                : proxy.Type == ProxyType.Socks5 ? ProxyTypes.Socks5 : ProxyTypes.None;
            // A null password becomes an empty string before it reaches the password login method.
            var connection = new ConnectionInfo(settings.Host, settings.Port, LoginName, proxyType, proxy.Host, proxy.Port,
                proxy.UserName, proxy.Password, new PasswordAuthenticationMethod(LoginName, LoginPassword ?? string.Empty));
            client = new Renci.SshNet.SftpClient(connection);
            client.HostKeyReceived += (sender, e) =>
            {
                // The SHA-256 fingerprint is offered to subscribers, and the connection proceeds
                // only if CanTrust ends up true from their answer.
                var args = new SshFingerprintEventArgs(e.FingerPrintSHA256);
                ValidateFingerprint?.Invoke(this, args);
                e.CanTrust = args.Accept;
            };
        }

        public event EventHandler<SshFingerprintEventArgs> ValidateFingerprint;

        public override void Dispose()
        {
            client.Dispose();
        }

        protected override void Login()
        {
            client.Connect();
        }

        protected override void Disconnect()
        {
            client.Disconnect();
        }

        protected override bool DirectoryExists(string path)
        {
            return client.Exists(path);
        }

        protected override bool MakeDirectory(string path)
        {
            // Checks and creates the path one level at a time. An absolute path starts from the
            // root and a relative one from '.': '/a/b' checks '/a' then '/a/b', while 'a/b' checks
            // './a' then './a/b'. Empty pieces from doubled or trailing slashes are dropped.
            string current = path.StartsWith("/") ? string.Empty : ".";
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current += "/" + part;
                if (!client.Exists(current))
                    client.CreateDirectory(current);
            }
            // Always returns true; a failed creation throws from SSH.NET instead.
            return true;
        }

        protected override void Upload(string localPath, string remotePath)
        {
            // The folder is everything before the last '/'. For example, '/x/y.mp4' gives '/x'.
            // Both 'y.mp4' (index -1, clamped to 0) and '/y.mp4' (index 0) give an empty folder,
            // which is not checked.
            string folder = remotePath.Substring(0, Math.Max(0, remotePath.LastIndexOf('/')));
            if (folder.Length > 0 && !client.Exists(folder))
                MakeDirectory(folder);
            // The true argument lets the upload overwrite an existing remote file.
            using (FileStream stream = File.OpenRead(localPath))
                client.UploadFile(stream, remotePath, true);
        }
    }
}
