// Stand-in for the Windows service control manager queried for the Windows Audio and Server
// services, which do not exist here: both services are reported running.
namespace DsServiceController
{
    /// <summary>Tells whether a Windows service the program depends on is stopped.</summary>
    public sealed class ServiceController
    {
        public bool IsStopped(ServiceType type)
        {
            return false;
        }
    }
}
