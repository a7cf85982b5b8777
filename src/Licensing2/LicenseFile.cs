namespace Licensing2
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml.Linq;

    /// <summary>
    /// The licence file on this machine: the date of the first start (the trial is counted from
    /// it) and the serial key and user name once a licence has been entered. A name without a
    /// folder is kept in the user's application data folder.
    /// </summary>
    public class LicenseFile
    {
        public LicenseFile(string xmlFileName)
        {
            FilePath = Path.IsPathRooted(xmlFileName)
                ? xmlFileName
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CameraMonitor", xmlFileName);
        }

        public string FilePath { get; }

        /// <summary>When the program first started on this machine.</summary>
        public DateTime FirstStart { get; private set; }

        public string SerialKey { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Reads the file; when there is none yet, this is the first start, which is recorded.
        /// Returns false when the file cannot be read or written or its content is damaged.
        /// </summary>
        public bool Load()
        {
            try
            {
                if (!File.Exists(FilePath))
                {
                    FirstStart = DateTime.UtcNow;
                    Save();
                    return true;
                }

                XElement root = XDocument.Load(FilePath).Root;
                FirstStart = DateTime.Parse((string)root.Element("FirstStart"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                SerialKey = (string)root.Element("SerialKey");
                UserName = (string)root.Element("UserName");
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is System.Xml.XmlException
                || e is FormatException || e is ArgumentNullException || e is NullReferenceException)
            {
                return false;
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XElement("License",
                new XElement("FirstStart", FirstStart.ToString("o", CultureInfo.InvariantCulture)),
                SerialKey == null ? null : new XElement("SerialKey", SerialKey),
                UserName == null ? null : new XElement("UserName", UserName)).Save(FilePath);
        }
    }
}
