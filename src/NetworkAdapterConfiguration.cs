/*
 * Holds one adapter's IPv4 address, subnet mask, derived network address and an IPv6 flag as a
 * mutable value type filled one property at a time.
 */
namespace PrinterUtility
{
    /// <summary>
    /// As a struct, a default instance has null strings and IsIpV6 false, and changes to a copy
    /// don't reach the original.
    /// </summary>
    public struct NetworkAdapterConfiguration
    {
        private string _MachineAddress;
        private string _SubnetMask;
        private string _NetworkAddress;
        private bool _IsIpV6;

        public string MachineAddress
        {
            get { return _MachineAddress; }
            set { _MachineAddress = value; }
        }

        public string SubnetMask
        {
            get { return _SubnetMask; }
            set { _SubnetMask = value; }
        }

        public string NetworkAddress
        {
            get { return _NetworkAddress; }
            set { _NetworkAddress = value; }
        }
        public bool IsIpV6
        {
            get { return _IsIpV6; }
            set { _IsIpV6 = value; }
        }
    }
}
