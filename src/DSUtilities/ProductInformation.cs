/*
 * A plain property bag with no logic: each member is a public get/set auto-property, so nothing is
 * validated and any member left unset keeps its default of null, 0 or false.
 */
namespace DSUtilities
{
    using System;
    using System.Drawing;

    /// <summary>
    /// What the product services and the updater need to know about the program.
    /// </summary>
    public class ProductInformation
    {
        public Image AboutDlgSideBarImage { get; set; }

        public Image Icon { get; set; }

        public int ProductID { get; set; }

        public bool IsRegistered { get; set; }

        public string LongName { get; set; }

        public string ProductShortName { get; set; }

        public string Version { get; set; }

        public string SupportForumURL { get; set; }

        public bool ShowSystemInformationLink { get; set; }

        public bool ShowTechnicalSupportLink { get; set; }

        public PurchaseOptions PurchaseOptions { get; set; }

        /// <summary>
        /// This Version object is kept apart from the string Version property, and nothing here
        /// keeps the two in step.
        /// </summary>
        public Version CurrentVersion { get; set; }

        public bool IsUpgradeDiscounted { get; set; }

        public int LicenseCount { get; set; }

        public string UserName { get; set; }

        public string[] SerialNumbers { get; set; }
    }
}
