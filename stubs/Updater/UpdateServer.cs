// Stand-in for the vendor's update server, which cannot be reached here. Asked for the latest
// version of a product, it answers with the version the asker already has: no newer one exists.
namespace DSUtilities.Updater
{
    using System;

    /// <summary>
    /// Client of the update server.
    /// </summary>
    public static class UpdateServer
    {
        /// <summary>The latest version of the product the server offers.</summary>
        public static Version GetLatestVersion(int productId, Version currentVersion) => currentVersion;
    }
}
