using System;
using System.Collections.Generic;
using System.Text;
using System.Net.NetworkInformation;
using System.Net;
using System.Net.Sockets;
using PrinterUtility.Properties;

namespace PrinterUtility
{
    public class NetworkHelper
    {
        private NetworkHelper() { }

        /// <summary>
        /// This function will find whether network is available for the current instance of operating system
        /// </summary>
        /// <returns>true - if network is available, false - otherwise</returns>
        public static bool IsNetworkAvailable()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// This function will return the available network interfaces
        /// </summary>
        /// <returns>NetworkInterface[]</returns>
        public static NetworkInterface[] GetNetworkInterfaces()
        {
            NetworkInterface[] nis = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();

            List<NetworkInterface> nilist = new List<NetworkInterface>();

            foreach (NetworkInterface ni in nis)
            {
                // Only wired Ethernet types are kept. Wireless, loopback, tunnel and any other
                // type are skipped, so a machine with only Wi-Fi gets an empty array, not null.
                if (ni.NetworkInterfaceType != NetworkInterfaceType.Ethernet &&
                    ni.NetworkInterfaceType != NetworkInterfaceType.Ethernet3Megabit &&
                    ni.NetworkInterfaceType != NetworkInterfaceType.FastEthernetFx &&
                    ni.NetworkInterfaceType != NetworkInterfaceType.FastEthernetT &&
                    ni.NetworkInterfaceType != NetworkInterfaceType.GigabitEthernet
                    )
                    continue;

                nilist.Add(ni);
            }

            return nilist.ToArray();
        }

        /// <summary>
        /// This function will return the network adapter configuration
        /// </summary>
        /// <param name="ni">network interface</param>
        /// <returns>NetworkAdapterConfiguration(struct)</returns>
        public static NetworkAdapterConfiguration GetNetworkAdapterConfiguration(NetworkInterface ni)
        {
            NetworkAdapterConfiguration nac = new NetworkAdapterConfiguration();

            // If the adapter has several IPv4 addresses, each pass overwrites the fields, so the
            // last one listed wins. With none, every field keeps its default.
            foreach (UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
            {
                // IPv6 entries are skipped because the network-address calculation below reads
                // exactly four bytes.
                if (ip.Address.AddressFamily != AddressFamily.InterNetwork)
                    continue;

                //we have ipv4
                nac.IsIpV6 = false;

                nac.MachineAddress = ip.Address.ToString();
                nac.SubnetMask = ip.IPv4Mask.ToString();
                // Computed from the strings just stored, so the address and mask are parsed back
                // before being combined.
                nac.NetworkAddress = CalculateNetworkAddress(nac.MachineAddress, nac.SubnetMask);
            }

            return nac;
        }

        /// <summary>
        /// This function will calculate the network address from the machine ip address and subnet mask
        /// </summary>
        /// <param name="ip">machine ip</param>
        /// <param name="mask">subnet mask</param>
        /// <returns>networkaddress</returns>
        public static string CalculateNetworkAddress(string ip, string mask)
        {
            IPAddress ipAddress;

            // Bad input throws FormatException with a resource message instead of returning an
            // empty result.
            if (!IPAddress.TryParse(ip, out ipAddress))
                throw new FormatException(Resources.IPAddressException);

            IPAddress subnetMask;

            if (!IPAddress.TryParse(mask, out subnetMask))
                throw new FormatException(Resources.SubnetMaskException);

            StringBuilder networkAddress = new StringBuilder("");

            for (int i = 0; i < 4; i++)
            {
                int b = ipAddress.GetAddressBytes()[i] & subnetMask.GetAddressBytes()[i];

                networkAddress.Append(b.ToString());
                networkAddress.Append(".");
            }

            // Every byte is followed by a dot, so the trailing one is removed here.
            return networkAddress.ToString().TrimEnd('.');
        }
    }
}
