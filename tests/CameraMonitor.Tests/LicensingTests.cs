/*
 * Exercises the licence service against licence files in a temporary folder unique to each test
 * instance, which Dispose deletes along with its contents. Most tests load either a missing file,
 * which the service then creates, or one built by WriteLicenseFile with a chosen first-start time
 * and an optional serial key, then query the registration and trial state. Trial-end counts go
 * through TrialEndedCount, and one test points the shared application database at the folder and
 * restores it afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Licensing;
using Licensing2;
using SecurityMonitorPro.StringResource;
using Xunit;

namespace CameraMonitor.Tests
{
    public class LicensingTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so the Guid gives each test its own
        /// folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lic-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        private string WriteLicenseFile(DateTime firstStart, string serialKey = null)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "License.xml");
            // FirstStart is written in the round-trip "o" format. When serialKey is null, the null
            // children are skipped, so the file holds only FirstStart.
            new XElement("License",
                new XElement("FirstStart", firstStart.ToString("o", CultureInfo.InvariantCulture)),
                serialKey == null ? null : new XElement("SerialKey", serialKey),
                serialKey == null ? null : new XElement("UserName", "someone")).Save(path);
            return path;
        }

        /// <summary>
        /// The trial-ended calls made by the checks; the service's timer is stopped after them, so
        /// that it closes no later test's dialogs.
        /// </summary>
        private static int TrialEndedCount(LicenseService service, Action checks)
        {
            int raised = 0;
            service.AddTrialEndedHandler((sender, e) => raised++);
            try
            {
                checks();
            }
            finally
            {
                ((System.Windows.Forms.Timer)typeof(LicenseService).GetField("trialTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service)).Dispose();
            }

            return raised;
        }

        [Fact]
        public void FreshMachineIsUnregisteredTrialWithLimits()
        {
            string path = Path.Combine(folder, "License.xml");
            var service = new LicenseService();

            // The file does not exist yet, so Load must create it and still succeed. A fresh
            // install is expected to be an unexpired, unregistered trial with no cameras.
            Assert.True(service.Load(new LicenseFile(path)));

            Assert.True(File.Exists(path));
            Assert.False(service.IsRegistered());
            Assert.False(service.IsFeatureEnabled());
            Assert.False(service.LicenseValid());
            Assert.False(service.IsLicensed());
            Assert.Equal(0, service.GetLicenseInformation().NumberOfActivatedCameras);
            Assert.False(service.IsTrialExpired());
        }

        [Fact]
        public void TrialStartIsKeptAcrossStarts()
        {
            string path = Path.Combine(folder, "License.xml");
            // The first load writes the file. Two later independent reads give the same
            // FirstStart, which shows that loading does not restart the trial.
            new LicenseService().Load(new LicenseFile(path));
            var first = new LicenseFile(path);
            first.Load();
            var second = new LicenseFile(path);
            second.Load();

            Assert.Equal(first.FirstStart, second.FirstStart);
        }

        [Fact]
        public void ExpiredTrialEndsAtEveryCheck()
        {
            var service = new LicenseService();
            // One day past TrialDays, so each of the two CheckTrial calls is expected to raise
            // trial-ended, giving 2.
            Assert.True(service.Load(new LicenseFile(WriteLicenseFile(DateTime.UtcNow.AddDays(-(LicenseService.TrialDays + 1))))));
            Assert.Equal(2, TrialEndedCount(service, () =>
            {
                service.CheckTrial();
                service.CheckTrial();
            }));
            Assert.True(service.IsTrialExpired());
        }

        [Fact]
        public void NewLicenseFileGivesNoNewTrialWhileTheDatabaseIsOlder()
        {
            string previous = Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath;
            Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = Path.Combine(folder, "app.db");
            try
            {
                // Moves the recorded creation time back 31 days. The licence file is new, yet the
                // older database is expected to make the trial count as expired.
                Settings.DBPersisters.ApplicationDatabaseManager.GetDMLManager().ExecuteNonQuery(new System.Data.SQLite.SQLiteCommand(
                    "UPDATE DatabaseCreated SET CreatedUtc = strftime('%Y-%m-%dT%H:%M:%SZ', 'now', '-31 days')"));
                var service = new LicenseService();

                Assert.True(service.Load(new LicenseFile(Path.Combine(folder, "License.xml"))));

                Assert.True(service.IsTrialExpired());
            }
            finally
            {
                // The path is a static setting shared with other tests, so it is restored even
                // when an assertion fails.
                Settings.DBPersisters.ApplicationDatabaseManager.DatabaseFilePath = previous;
            }
        }

        [Fact]
        public void RunningTrialDoesNotEnd()
        {
            var service = new LicenseService();
            service.Load(new LicenseFile(WriteLicenseFile(DateTime.UtcNow.AddDays(-(LicenseService.TrialDays - 1)))));
            Assert.Equal(0, TrialEndedCount(service, service.CheckTrial));
        }

        [Fact]
        public void ClockBeforeFirstStartCountsAsExpired()
        {
            var service = new LicenseService();
            // A first start two days in the future is expected to count as expired, not as a trial
            // with time left.
            service.Load(new LicenseFile(WriteLicenseFile(DateTime.UtcNow.AddDays(2))));

            Assert.True(service.IsTrialExpired());
        }

        [Fact]
        public void ActivationIsRefused()
        {
            string path = Path.Combine(folder, "License.xml");
            var service = new LicenseService();
            service.Load(new LicenseFile(path));
            int changed = 0;
            service.AddValidLicenseFoundHandler((sender, e) => changed++);

            // A well-formed key is still refused with a reason. ValidLicenseFound is not raised,
            // and no SerialKey is written to the file.
            Assert.False(service.Activate("04-ABCD-EFGH-IJKL", "someone", out string refusal));

            Assert.False(string.IsNullOrEmpty(refusal));
            Assert.False(service.IsRegistered());
            Assert.Equal(0, changed);
            Assert.Null(XDocument.Load(path).Root.Element("SerialKey"));
        }

        [Fact]
        public void MalformedSerialKeyIsRejected()
        {
            var service = new LicenseService();

            // The out variable is reused, so only the reason for the null key is checked.
            Assert.False(service.Activate("XY", "someone", out string refusal));
            Assert.False(service.Activate(null, "someone", out refusal));
            Assert.False(string.IsNullOrEmpty(refusal));
        }

        [Fact]
        public void SerialKeyWrittenIntoFileDoesNotRegister()
        {
            var service = new LicenseService();

            // A key written into the file by hand loads but neither registers nor enables cameras.
            Assert.True(service.Load(new LicenseFile(WriteLicenseFile(DateTime.UtcNow, "32-ABCD-EFGH"))));

            Assert.False(service.IsRegistered());
            Assert.Equal(0, service.GetLicensedInformation().NumberOfActivatedCameras);
        }

        [Fact]
        public void DamagedLicenseFileFailsToLoad()
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "License.xml");
            // A FirstStart that is not a date makes Load return false.
            File.WriteAllText(path, "<License><FirstStart>not a date</FirstStart></License>");

            Assert.False(new LicenseService().Load(new LicenseFile(path)));
        }

        [Fact]
        public void CameraCountComesFromSerialPrefix()
        {
            Assert.Equal(16, LicenseService.GetCameraCountFromPrefix("16"));
            Assert.Equal(0, LicenseService.GetCameraCountFromPrefix("AB"));
        }
    }
}
