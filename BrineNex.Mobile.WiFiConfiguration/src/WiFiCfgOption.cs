/*
 * A setting with a list of allowed choices and a current Value, both fillable from strings.
 * AddOption and SetValue return this so calls can be chained. Clone copies the option list into a
 * new list.
 */
using System.Collections.Generic;
using System.Linq;

using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.WiFiConfiguration
	{
	public class WiFiCfgOption<T> : ICloneable
		{
		//---------------------------------------------------------------------

		#region Constructor

		public WiFiCfgOption()
			{
			Options = new List<T>();
			}

		#endregion

		//---------------------------------------------------------------------

		#region Public properties

		public IList<T> Options { get; set; }
		public T Value { get; set; }

		/// <summary>
		/// WiFiConfig reads this flag on its Ssid to decide whether an Open or WPA password gets
		/// hex encoded.
		/// </summary>
		public bool IsHexEncoded { get; set; }

		#endregion

		//---------------------------------------------------------------------

		#region Public methods

		public WiFiCfgOption<T> AddOption(string value)
			{
			// value must not be null because GetType is called on it; for string T it is cast
			// through object unchanged, otherwise ConvertTo<T> converts it.
			if (typeof(T) == value.GetType()) Options.Add((T)(object)value);
			else Options.Add(value.ConvertTo<T>());
			return this;
			}

		public WiFiCfgOption<T> SetValue(string value)
			{
			if (typeof(T) == value.GetType()) Value = (T)(object)value;
			else Value = value.ConvertTo<T>();
			return this;
			}

		#endregion

		//---------------------------------------------------------------------

		#region Implementation of Object

		public override string ToString()
			{
			// A null Value prints as an empty string instead of throwing.
			return Value.IsNullReference() ? string.Empty : Value.ToString();
			}

		#endregion

		//---------------------------------------------------------------------

		#region ICloneable methods

		public WiFiCfgOption<T> Clone()
			{
			// ToList gives the clone its own option list, so adding options to one does not affect
			// the other; Value is copied as is.
			return new WiFiCfgOption<T>
				{
				Value = Value, Options = Options.ToList(), IsHexEncoded = IsHexEncoded
				};
			}

		object ICloneable.Clone()
			{
			return Clone();
			}

		#endregion
		}
	}
