namespace DSUtilities
{
    /// <summary>
    /// The registration state the product services show.
    /// </summary>
    public class LicenserInformation
    {
        public bool IsLicenseActivated { get; set; }

        public int NumberOfActivatedCameras { get; set; }

        public string UserName { get; set; }
    }
}
