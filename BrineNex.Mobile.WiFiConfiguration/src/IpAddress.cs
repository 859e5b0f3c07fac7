using System.Linq;

using UtilsLite.Extensions;

namespace BrineNex.Mobile.WiFiConfiguration
	{
	/// <summary>
	/// Result of parsing a dotted IPv4 string; a failed parse keeps the input text but holds four
	/// zero octets.
	/// </summary>
	public class IpAddress
		{
		//---------------------------------------------------------------------

		#region Public properties

		/// <summary>
		/// Gets the attempted value, even if parsing was unsuccessful.
		/// </summary>
		public string AttemptedValue { get { return m_attemptedValue; } }

		public bool IsValid { get {	return !m_octects.All(x => x == 0); } }

		#endregion

		//---------------------------------------------------------------------

		#region Public static members

		/// <summary>
		/// An invalid IpAddress structure.
		/// </summary>
		public static readonly IpAddress Invalid = new IpAddress(null, null);

		/// <summary>
		/// Parses a string into a new IpAddress instance when possible.
		/// </summary>
		public static IpAddress Parse(string value)
			{
			// Check against null dereference
			if (value.IsNullOrBlank())
				{
				// Null or blank input gives an invalid address rather than an exception.
				return new IpAddress(value, null);
				}

			// Normalize
			value = value.Trim();

			// Parse the octects
			var octectString = value.Split('.');

			// Exactly four parts are needed: "192.168.1" or "1.2.3.4.5" are rejected.
			if (octectString.Length != 4)
				{
				return new IpAddress(value, null);
				}
			
			var octects = new byte[4];

			for (var i = 0; i < 4; i++)
				{
				byte octect;
				// Each part must fit a byte, so "256" or "-1" makes the whole address invalid.
				if (!byte.TryParse(octectString[i], out octect))
					{
					return new IpAddress(value, null);
					}

				octects[i] = octect;
				}

			// Return an object when successfully parsed
			return new IpAddress(value, octects);
			}

		#endregion

		//---------------------------------------------------------------------

		#region Implementation of Object

		public override string ToString()
			{
			return m_octects.ToCommaSeparatedString(".");
			}

		#endregion

		//---------------------------------------------------------------------

		#region Helpers

		private IpAddress(string attemptedValue, byte[] octects)
			{
			// Attempted value is stored trimmed and never null.
			m_attemptedValue = (attemptedValue ?? string.Empty).Trim();
			// Missing octets become four zeros, which IsValid treats as invalid.
			m_octects = octects ?? new byte[4];
			}

		#endregion

		//---------------------------------------------------------------------

		#region Data

		private readonly string m_attemptedValue;
		private readonly byte[] m_octects;

		#endregion
		}
	}
