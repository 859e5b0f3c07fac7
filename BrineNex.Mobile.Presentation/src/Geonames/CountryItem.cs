/*
 * Immutable country entry for geonames lists. It carries a code, a display name (returned by
 * ToString) and two flags that say whether city and address entry are enabled.
 */
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Presentation.Geonames
{
	public class CountryItem : IGeonamesItem
	{
		private readonly string m_code;
		private readonly string m_name;
        private readonly bool   m_enteringCityEnabled;
        private readonly bool   m_enteringAddressEnabled;

		public CountryItem(string code, string name, bool enteringCityEnabled, bool enteringAddressEnabled)
		{
			m_code                         = code;
			m_name                         = name;
            m_enteringCityEnabled          = enteringCityEnabled;
            m_enteringAddressEnabled       = enteringAddressEnabled;
		}

		public string Code
		{
			get { return m_code; }
		}

		public string Name
		{
			get { return m_name; }
		}

        public bool EnteringCityEnabled
        {
            get { return m_enteringCityEnabled; }
        }

        public bool EnteringAddressEnabled
        {
            get { return m_enteringAddressEnabled; }
        }

		public override string ToString()
		{
			return Name;
		}
		
		/// <summary>
		/// Equality and hashing use only the code. Two items with the same code but different names
		/// or flags are therefore equal and collide as dictionary keys.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as CountryItem;
			if (other == null)
				return false;

			return m_code.Equals(other.m_code);
		}
		
		public override int GetHashCode()
		{
			return m_code.GetHashCode();
		}

        /// <summary>
        /// Reachable only through an IGeonamesItem reference, where the id is the country code.
        /// </summary>
        string IGeonamesItem.Id
        {
            get { return m_code; }
        }
    }
}
