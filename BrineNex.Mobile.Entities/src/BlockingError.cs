/*
 * Holds one blocking error reported for a gateway. Each setter of GatewayId, UtcTimestamp,
 * FaultIndex and Multiplicity stores its field and then rebuilds Key from all four, so the key
 * follows whichever of them changed last.
 */
using System;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Entities
{
	public class BlockingError : IEntity
	{
		#region Key

		/// <summary>
		/// Null until one of the four key properties is set. The internal setter lets code in this
		/// assembly assign it without going through those fields.
		/// </summary>
		public string Key { get; internal set; }

		private string m_gatewayId;
		private DateTime m_utcTimestamp;
		private int m_faultIndex;
		private int m_multiplicity;

		private void _UpdateKey()
		{
			this.Key = MakeKey(this.GatewayId, this.UtcTimestamp, this.FaultIndex, this.Multiplicity);
		}

		public static string MakeKey(string gatewayId, DateTime utcTimestamp, int faultIndex, int multiplicity)
		{
			// A null gateway becomes an empty string, and the id is trimmed. For example, " GW1 "
			// with Ticks 100, fault index 3 and multiplicity 2 gives "GW1|100|3|2". Using Ticks
			// keeps sub-second precision.
			return (gatewayId ?? string.Empty).Trim() + "|" + utcTimestamp.Ticks + "|" + faultIndex + "|" + multiplicity;
		}

		#endregion Key

		#region IValidatable Members

		public void Validate()
		{
		}

		#endregion IValidatable Members

		#region Public Properties

		/// <summary>
		/// Note that sub-second precision is NOT supported by EF (Entity Framework) for date/time values, as per http://msdn.microsoft.com/en-us/library/bb399231.aspx:
		/// Value Range: 1/1/1753 12:00:00 AM – 12/31/9999 11:59:59 PM, with an accuracy of 3.33 milliseconds
		/// </summary>
		public DateTime LastUpdate
		{ get; set; }

		public string GatewayId
		{
			get { return m_gatewayId; }
			set
			{
				m_gatewayId = value;
				_UpdateKey();
			}
		}

		public DateTime UtcTimestamp
		{
			get { return m_utcTimestamp; }
			set
			{
				m_utcTimestamp = value;
				_UpdateKey();
			}
		}

		public int FaultIndex
		{
			get { return m_faultIndex; }
			set
			{
				m_faultIndex = value;
				_UpdateKey();
			}
		}

		public int Multiplicity
		{
			get { return m_multiplicity; }
			set
			{
				m_multiplicity = value;
				_UpdateKey();
			}
		}

		public string FaultCode
		{ get; set; }

		public int Priority
		{ get; set; }

		public string ErrorDescription
		{ get; set; }

		#endregion Public Properties

		#region IEntity Members

		object IEntity.PrimaryKey
		{
			// The business primary key seen by repositories is this composite string.
			get { return Key; }
		}

		#endregion IEntity Members
	}
}
