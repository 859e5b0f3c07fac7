/*
 * Holds the four addresses of a static IP setup, each starting as IpAddress.Invalid. IsValid
 * accepts the setup only when all four are present and valid, and Clone builds a new holder that
 * points to the same address objects.
 */
using UtilsLite;

namespace BrineNex.Mobile.WiFiConfiguration
	{
	public class WiFiCfgIpConfig : ICloneable
		{
		//---------------------------------------------------------------------

		#region Constructor

		public WiFiCfgIpConfig()
			{
			Address = IpAddress.Invalid;
			NetworkMask = IpAddress.Invalid;
			Gateway = IpAddress.Invalid;
			Dns = IpAddress.Invalid;
			}

		#endregion

		//---------------------------------------------------------------------

		#region Public properties

		public IpAddress Address { get; set; }
		public IpAddress NetworkMask { get; set; }
		public IpAddress Gateway { get; set; }
		public IpAddress Dns { get; set; }

		#endregion

		//---------------------------------------------------------------------

		#region Public methods

		public bool IsValid()
			{
			if ((Address == null) || (!Address.IsValid)) return false;
			if ((NetworkMask == null) || (!NetworkMask.IsValid)) return false;
			if ((Gateway == null) || (!Gateway.IsValid)) return false;
			if ((Dns == null) || (!Dns.IsValid)) return false;

			return true;
			}

		#endregion

		//---------------------------------------------------------------------

		#region ICloneable methods

		public WiFiCfgIpConfig Clone()
			{
			// Only the holder is new; the four IpAddress instances are shared with the source, not
			// copied.
			return new WiFiCfgIpConfig
				{
				Address = Address, Dns = Dns, Gateway = Gateway, NetworkMask = NetworkMask
				};
			}

		object ICloneable.Clone()
			{
			return Clone();
			}

		#endregion
		}
	}
