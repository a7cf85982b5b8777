namespace DSUtilities.Updater
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Asks the update server about a product's newer versions and builds the links to them.
    /// </summary>
    public class UpdateHelper
    {
        private readonly ProductInformation product;

        public UpdateHelper(ProductInformation product)
        {
            this.product = product;
        }

        public NotificationFormLinks NotificationFormLinks => new NotificationFormLinks
        {
            DownloadUrl = string.Format(CultureInfo.InvariantCulture, "https://www.example.com/download?product={0}", product.ProductID)
        };

        /// <summary>The newest version the server offers when it is newer than this one, else null.</summary>
        public Version FindNewerVersion()
        {
            Version latest = UpdateServer.GetLatestVersion(product.ProductID, product.CurrentVersion);
            return latest != null && product.CurrentVersion != null && latest > product.CurrentVersion ? latest : null;
        }
    }
}
