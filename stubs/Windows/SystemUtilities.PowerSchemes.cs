// Stand-in for the Windows power schemes: Mono has none, so there is no scheme to switch.
namespace DSUtilities.SystemInformation
{
    public partial class SystemUtilities
    {
        /// <summary>Allows or forbids the display and disk low-power schemes; none exist here.</summary>
        public void EnableLowPowerSchemes(bool enableLowPowerSchemes, bool enableScreensaver)
        {
        }
    }
}
