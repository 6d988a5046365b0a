/*
 * Three reachability states: no connection, connected over carrier data, or over WiFi.
 */
using System.Net.NetworkInformation;
using Foundation;
using SystemConfiguration;

namespace WorkOrder.iOS.Helpers
{
    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork
    }
}
