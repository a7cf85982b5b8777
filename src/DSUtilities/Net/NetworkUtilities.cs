/*
 * Lists the machine's IPv4 addresses and passes the system's network-availability notices on to
 * this object's subscribers. GetFirstOrDefaultIPAddress takes the first entry of
 * GetAllLocalIPAddresses, which sorts loopback addresses last, so a non-loopback address wins
 * whenever one exists. The event is attached to NetworkChange only while it has subscribers: the
 * first add hooks the system event and the last remove unhooks it.
 */
namespace DSUtilities.Net
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    /// <summary>
    /// The machine's IP addresses and the network's availability.
    /// </summary>
    public class NetworkUtilities
    {
        private EventHandler<NetworkAvailabilityEventArgs> networkAvailabilityChanged;

        /// <summary>Raised when the network becomes available or unavailable.</summary>
        public event EventHandler<NetworkAvailabilityEventArgs> NetworkAvailabilityChanged
        {
            add
            {
                // Checked before adding, so the system event is hooked once, whatever the number
                // of subscribers.
                if (networkAvailabilityChanged == null)
                {
                    NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
                }

                networkAvailabilityChanged += value;
            }

            remove
            {
                networkAvailabilityChanged -= value;
                // Removing the last handler leaves the delegate null; unhooking then stops the
                // static system event from referring to this instance.
                if (networkAvailabilityChanged == null)
                {
                    NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
                }
            }
        }

        /// <summary>The IPv4 addresses of the interfaces that are not down, loopback last.</summary>
        public IEnumerable<string> GetAllLocalIPAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus != OperationalStatus.Down)
                .SelectMany(nic => nic.GetIPProperties().UnicastAddresses)
                .Select(unicast => unicast.Address)
                .Where(address => address.AddressFamily == AddressFamily.InterNetwork)
                .OrderBy(IPAddress.IsLoopback)
                .Select(address => address.ToString())
                .Distinct()
                .ToList();
        }

        /// <summary>The first local address; the loopback address when there is none.</summary>
        public string GetFirstOrDefaultIPAddress() => GetAllLocalIPAddresses().FirstOrDefault() ?? IPAddress.Loopback.ToString();

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e) => networkAvailabilityChanged?.Invoke(this, e);
    }
}
