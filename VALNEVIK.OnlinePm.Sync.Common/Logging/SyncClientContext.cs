/*
 * Holds the values that describe a sync client for logging: application name, assembly version,
 * machine name and the MAC address of the first network interface that is up, all captured at
 * construction. The client serial number is static and shared by every instance, set through
 * UpdateClientSerialNumber.
 */
using VALNEVIK.Common.Model;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace VALNEVIK.OnlinePm.Sync.Common.Logging
{
    public class SyncClientContext : IContext
    {
        private static string _clientSerialNumber;

        public string Application { get; private set; }
        public virtual Guid DataSetId { get; set; }

        public string SyncClientVersion { get; private set; }
        public string ClientSerialNumber => _clientSerialNumber;
        public string ClientMachineName { get; private set; }
        public string ClientMacAddress { get; private set; }

        public SyncClientContext(string application)
        {
            Application = application;

            SyncClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            ClientMachineName = Environment.MachineName;
            // Null when no interface is up; PhysicalAddress.ToString gives hex digits with no
            // separators.
            ClientMacAddress = NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                .Select(nic => nic.GetPhysicalAddress().ToString())
                .FirstOrDefault();
        }

        public static void UpdateClientSerialNumber(string clientSerialNumber )
        {
           _clientSerialNumber = clientSerialNumber;
        }
        
        public string ClientCode { get; set; }
    }
}
