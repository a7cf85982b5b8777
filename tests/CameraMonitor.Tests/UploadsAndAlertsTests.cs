/*
 * Tests FTP uploads and e-mail alerts against local endpoints. A `pyftpdlib` server is started
 * through `/bin/sh` and `python3`, on a port from `FreePort`, with the user `tester` and password
 * `secret`. Upload profiles are saved through `FtpProfileManager` into the database file set in
 * the constructor. Results arrive on other threads as events, so the tests wait on
 * `ManualResetEventSlim` signals with timeouts. `Dispose` stops any server that is still running.
 */
using static CameraMonitor.Tests.LocalServers;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cameras;
using Cameras.Settings;
using FileUploader;
using MonitoringEvents;
using SecurityMonitorPro;
using Settings.DBPersisters;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>FTP uploads to a local pyftpdlib server and e-mail alerts to a local aiosmtpd sink.</summary>
    public sealed class UploadsAndAlertsTests : IDisposable
    {
        /// <summary>
        /// The file is static and named once per process, so every test in this class writes upload
        /// profiles into the same database.
        /// </summary>
        private static readonly string databaseFile = Path.Combine(Path.GetTempPath(), "uploads-tests-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly string folder = Path.Combine(Path.GetTempPath(), "uploads-tests-" + Guid.NewGuid().ToString("N"));
        private Process server;

        public UploadsAndAlertsTests()
        {
            Directory.CreateDirectory(folder);
            ApplicationDatabaseManager.DatabaseFilePath = databaseFile;
        }

        public void Dispose()
        {
            // `Kill` is used only while the process is still running. `WaitForExit` then gives it
            // up to 5 seconds to finish.
            if (server != null && !server.HasExited)
                server.Kill();
            server?.WaitForExit(5000);
        }

        [Fact]
        public void RefusedLoginReportsFailedToUploadAndKeepsFileForRetry()
        {
            int port = StartFtpServer();
            // The server only accepts the password `secret`, so the profile's password `wrong`
            // makes the login fail.
            string guid = AddProfile(port, "wrong");
            string local = Path.Combine(folder, "clip.avi");
            File.WriteAllText(local, "video");
            var file = new LogLinkEntry { SourceFilePath = local, DestinationFolderPath = "/", DestinationFileName = "clip.avi" };
            FileUploaderStatusChangedEventArgs failure = null;
            var signal = new ManualResetEventSlim();
            // The handler is registered before the file is queued, so a failure reported right
            // away is not missed.
            UploadServiceLocator.GetInstance().AddFileUploaderStatusChangedEventHandler(guid, (sender, e) =>
            {
                if (e.NewStatus == FileUploaderStatus.FailedToUpload)
                {
                    failure = e;
                    signal.Set();
                }
            });

            UploadServiceLocator.GetUploadManager().QueueFile(guid, file);
            UploadServiceLocator.GetUploadManager().StartUploads(guid);

            Assert.True(signal.Wait(TimeSpan.FromSeconds(30)), "no failure reported");
            Assert.Same(file, failure.FileSpecifications);
            // A failed upload leaves the local file in place and keeps the entry in the failed
            // list. Removing it by GUID then empties that list.
            Assert.True(File.Exists(local));
            Assert.Equal(file.Guid, UploadServiceLocator.GetUploadQueue().GetFailedFiles(guid).Single().Guid);

            UploadServiceLocator.GetUploadQueue().RemoveFile(guid, file.Guid);
            Assert.Empty(UploadServiceLocator.GetUploadQueue().GetFailedFiles(guid));
        }

        [Fact]
        public void UpdatedProfileIsStoredAndRaisesProfileUpdated()
        {
            var profile = new FtpUploadProfile { ProfileName = "first", Host = "127.0.0.1" };
            FtpProfileManager.Instance.AddProfile(profile);
            ProfileEventArgs updated = null;
            FtpProfileManager.Instance.ProfileUpdated += (sender, e) => updated = e;

            // The GUID is changed to upper case to show that the update finds the profile without
            // matching case. The SQL below uses `COLLATE NOCASE` for the same reason.
            FtpProfileManager.Instance.UpdateProfile(new FtpUploadProfile { Guid = profile.Guid.ToUpperInvariant(), ProfileName = "second", Host = "127.0.0.1" });

            Assert.True(updated.IsProfileUpdated);
            Assert.Equal("second", FtpProfileManager.Instance.GetProfile(profile.Guid).ProfileName);
            var command = new System.Data.SQLite.SQLiteCommand("SELECT Data FROM FtpProfiles WHERE Guid = @guid COLLATE NOCASE");
            command.Parameters.AddWithValue("@guid", profile.Guid);
            Assert.Contains("second", (string)ApplicationDatabaseManager.GetDMLManager().ExecuteScalar(command));
            // A profile with no usable GUID is rejected with `ArgumentException`.
            Assert.Throws<ArgumentException>(() => FtpProfileManager.Instance.UpdateProfile(new FtpUploadProfile()));
        }

        [Fact]
        public void EmailToClosedPortFailsWithNetworkErrorAndMissingServerIsInvalidSettings()
        {
            // Nothing listens on the port from `FreePort`, so the connection fails.
            var settings = new EmailSettings { SmtpServerSettings = new SmtpServerSettings { Host = "127.0.0.1", Port = FreePort() }, From = "a@example.test", To = "b@example.test" };
            var done = new ManualResetEventSlim();
            EmailNotificationFailedEventArgs failed = null;
            using (var sender = new EmailAlertSender())
            {
                sender.EmailFailed += (s, e) => { failed = e; done.Set(); };
                // `Send` returns true because the message is accepted and the network failure
                // comes later through `EmailFailed`, which is why the test waits on `done`.
                Assert.True(sender.Send(settings, EmailType.Periodic, "body", null));
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(EmailFailureReason.NetworkError, failed.FailureReason);

                settings.SmtpServerSettings = null;
                // Without SMTP server settings, `Send` returns false. The failure with
                // `InvalidSettings` is already in `failed` when the next line reads it, because no
                // wait is made in between.
                Assert.False(sender.Send(settings, EmailType.Alert, "body", null));
                Assert.Equal(EmailFailureReason.InvalidSettings, failed.FailureReason);
            }
        }

        private static string AddProfile(int port, string password)
        {
            var profile = new FtpUploadProfile { ProfileName = "local", Host = "127.0.0.1", Port = port, UserName = "tester", Password = password, Protocol = TransferProtocol.Ftp, Mode = FtpConnectionMode.Passive };
            FtpProfileManager.Instance.AddProfile(profile);
            return profile.Guid;
        }

        private int StartFtpServer()
        {
            string root = Path.Combine(folder, "ftproot");
            Directory.CreateDirectory(root);
            int port = FreePort();
            StartServer($"-m pyftpdlib -i 127.0.0.1 -p {port} -w -d \"{root}\" -u tester -P secret", Path.Combine(folder, "ftp.out"), port);
            return port;
        }

        private void StartServer(string arguments, string outputFile, int port)
        {
            // `exec` replaces the shell with `python3`, so `Kill` stops the server itself. Double
            // quotes in the arguments are escaped because they sit inside the quoted `-c` string,
            // and all output goes to `outputFile`.
            server = Process.Start(new ProcessStartInfo("/bin/sh", $"-c \"exec /usr/bin/python3 {arguments.Replace("\"", "\\\"")} > '{outputFile}' 2>&1\"") { UseShellExecute = false });
            // The server is counted as started as soon as a TCP connection to its port succeeds.
            Assert.True(WaitFor(() => CanConnect(port)), "server did not start");
        }

        private static bool CanConnect(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    // A refused connection throws `SocketException`, which is reported as false so
                    // that `WaitFor` keeps polling.
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }


        private static string ReadShared(string path)
        {
            // `FileShare.ReadWrite` allows the file to be opened while the server process still
            // has it open for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        private static bool WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked every 100 ms for up to 20 seconds. A condition that is
            // already true returns at once without sleeping.
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(20))
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }
    }
}
