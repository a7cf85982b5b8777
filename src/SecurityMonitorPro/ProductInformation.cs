namespace SecurityMonitorPro
{
    /// <summary>
    /// Fixed facts about the program.
    /// </summary>
    public static class ProductInformation
    {
        /// <summary>Name of the licence file.</summary>
        public const string LicenseFileXmlName = "License.xml";

        /// <summary>The version the product pages are opened for.</summary>
        public static string VersionForTalneVelLinks => System.Windows.Forms.Application.ProductVersion;
    }
}
