// Stand-in for the vendor's licence server, which cannot be reached here. It checks the request
// it is given and then refuses it: no serial key is known to it, so nothing is ever activated.
namespace Licensing
{
    /// <summary>
    /// Client of the licence server that activates and confirms serial keys.
    /// </summary>
    public static class LicenseServer
    {
        /// <summary>
        /// Asks the server to activate (or confirm) a serial key for a user. Returns the number of
        /// cameras the key activates, or 0 with the server's reason when it refuses.
        /// </summary>
        public static short Activate(string serialKey, string userName, out string refusal)
        {
            if (string.IsNullOrWhiteSpace(serialKey))
            {
                refusal = "No serial key was given.";
            }
            else if (string.IsNullOrWhiteSpace(userName))
            {
                refusal = "No user name was given.";
            }
            else
            {
                refusal = "The licence server does not know the serial key " + serialKey.Trim() + ".";
            }

            return 0;
        }
    }
}
