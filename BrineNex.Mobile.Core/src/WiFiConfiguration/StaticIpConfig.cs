/*
 * Groups the four addresses used when DHCP is off. Each one starts as IpAddress.Invalid, so a new
 * instance fails IsValid until all four hold parsed, nonzero addresses. WiFiConfig.IsValid
 * consults this check only when Dhcp.Value is Off.
 */
using UtilsLite;

namespace BrineNex.Mobile.Core.WiFiConfiguration
{
    public class StaticIpConfig : ICloneable
    {
        //Types
        //Members
        //(De)Constructors
        public StaticIpConfig()
        {
            Address = IpAddress.Invalid;
            NetworkMask = IpAddress.Invalid;
            Gateway = IpAddress.Invalid;
            Dns = IpAddress.Invalid;
        }

        //Properties
        public IpAddress Address { get; set; }
        public IpAddress NetworkMask { get; set; }
        public IpAddress Gateway { get; set; }
        public IpAddress Dns { get; set; }

        //Methods
        public bool IsValid()
        {
            // The check fails on the first address that is null or all zeros, in the order
            // address, mask, gateway, DNS.
            if (Address == null || !Address.IsValid)
                return false;
            if (NetworkMask == null || !NetworkMask.IsValid)
                return false;
            if (Gateway == null || !Gateway.IsValid)
                return false;
            if (Dns == null || !Dns.IsValid)
                return false;
            return true;
        }

        //Object  ICloneable
        public StaticIpConfig Clone()
        {
            // The clone shares the IpAddress objects, whose shown members are read-only. Assigning
            // a new address on either config does not affect the other.
            return new StaticIpConfig
            {
                Address = Address,
                Dns = Dns,
                Gateway = Gateway,
                NetworkMask = NetworkMask
            };
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
