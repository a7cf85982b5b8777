namespace Licensing
{
    using System.Collections.Generic;

    /// <summary>
    /// What the licence grants: the number of activated cameras (none for the trial), the
    /// registered user and the serial keys.
    /// </summary>
    public class LicenseInformation
    {
        public static readonly LicenseInformation Trial = new LicenseInformation(0, string.Empty, new string[0]);

        public LicenseInformation(short numberOfActivatedCameras, string userName, IEnumerable<string> serialKeys)
        {
            NumberOfActivatedCameras = numberOfActivatedCameras;
            UserName = userName;
            SerialKeys = serialKeys;
        }

        public short NumberOfActivatedCameras { get; }

        public string UserName { get; }

        public IEnumerable<string> SerialKeys { get; }
    }
}
