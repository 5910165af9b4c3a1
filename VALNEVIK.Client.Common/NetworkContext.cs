/*
 * Reports the machine as online only when the wininet check says it is connected and a ping of
 * public endpoints does not come back Red, so an Amber result still counts as online.
 */
using System.Runtime.InteropServices;
using VALNEVIK.Common.Interfaces;

namespace VALNEVIK.Client.Common
{
    public class NetworkContext : INetworkContext
    {
        public bool CheckInternetConnection()
        {
            int flags;
            // The && means no ping is sent when wininet reports no connection.
            return InternetGetConnectedState(out flags, 0) && GetOnlineStatus();
        }

        private bool GetOnlineStatus()
        {
            var onlineStatus = new OnlineStatusService();
            // Despite its name this call is synchronous, so OnlineStatus is already set when it is
            // read.
            onlineStatus.PingAsync();
            return onlineStatus.OnlineStatus != PingResult.Red;
        }

        [DllImport("wininet.dll", CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool InternetGetConnectedState(out int flags, int reservedValue);
    }
}
