using System;
using SystemConfiguration;
using WorkOrder.Constants;

namespace WorkOrder.iOS.Helpers
{
    /// <summary>
    /// Asks the system's network reachability whether a host can be reached, without sending a
    /// request to it.
    /// </summary>
    public static class Reachability
    {
        /// <summary>
        /// The work-order server's host, which the sign-in screens check before they call it.
        /// </summary>
        public static string localWifi => new Uri(APIConstants.BaseURL).Host;

        public static bool IsHostReachable(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return false;
            }

            using (var reachability = new NetworkReachability(host))
            {
                NetworkReachabilityFlags flags;
                if (reachability.TryGetFlags(out flags))
                {
                    return IsReachableWithoutRequiringConnection(flags);
                }
            }

            return false;
        }

        public static bool IsInternetConnectionAvailable()
        {
            return IsHostReachable(localWifi);
        }

        static bool IsReachableWithoutRequiringConnection(NetworkReachabilityFlags flags)
        {
            bool isReachable = (flags & NetworkReachabilityFlags.Reachable) != 0;
            bool noConnectionRequired = (flags & NetworkReachabilityFlags.ConnectionRequired) == 0;
            return isReachable && noConnectionRequired;
        }
    }
}
