/*
 * Stores named values of any type in a dictionary whose key matching is case-sensitive by default
 * and case-insensitive on request. Reads go through TryGet, which converts the stored value to the
 * requested type. Get, GetOrDefault and the conversion rules all build on it. Cloning and merging
 * build new bags that keep the first bag's case mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UtilsLite.Diagnostics;

namespace UtilsLite
{
	namespace Collections
	{
		public class PropertyBag : DiagnosableObject, ICloneable, IEnumerable<KeyValuePair<string, object>>
		{
			#region - nested class -------------------------------------------------------------------
		
			private class CaseInsensitiveComparer : EqualityComparer<string>
			{
				public override bool Equals (string x, string y)
				{
					// Equality ignores case ordinally, and the hash is taken from the
					// lower-invariant form, so "Key" and "KEY" fall into the same slot and match.
					// A null key hashes as the empty string.
					return string.Compare(x, y, StringComparison.OrdinalIgnoreCase) == 0;
				}

				public override int GetHashCode (string obj)
				{
					return (obj ?? string.Empty).ToLowerInvariant().GetHashCode();
				}
			}

			#endregion

			#region - fields -------------------------------------------------------------------------

			private readonly Dictionary<string, object> m_dict;
			
			/// <summary>
			/// Stored only so that Clone can rebuild the dictionary with the same comparer.
			/// </summary>
			private readonly bool m_caseInsensitive;
			
			private static readonly CaseInsensitiveComparer ms_caseInsensitiveComparer = 
					new CaseInsensitiveComparer();
			#endregion
			
			#region construct/destruct ---------------------------------------------------------------
			
			public PropertyBag()
			{
				m_dict = new Dictionary<string, object>();
			}

			public PropertyBag(bool caseInsensitive)
			{
				m_caseInsensitive = caseInsensitive;
				if (caseInsensitive)
					m_dict = new Dictionary<string, object>(ms_caseInsensitiveComparer);
				else
					m_dict = new Dictionary<string, object>();
			}
			
			#endregion

			#region methods --------------------------------------------------------------------------


			public PropertyBag Put<T>(string key, T value)
			{
				// Overwrites any existing value under an equal key and returns this for chaining.
				m_dict[key] = value;
				return this;
			}

			public T Get<T>(string key)
			{
				T ret;
				var result = TryGet(key, out ret);
				// Fails the postcondition both when the key is missing and when the value cannot
				// be converted to T.
				Check.That<PostCondition>().WithId("150909091122").IsTrue(result);
				return ret;
			}

			public T GetOrDefault<T>(string key, T defaultValue)	
			{
				T ret;
				var result = TryGet(key, out ret);
				return result ? ret : defaultValue;
			}


			/// <summary>
			/// A value whose type is assignable to T is returned as is; otherwise Convert.ChangeType
			/// runs with the current culture, so "1,5" parsed to double depends on the locale.
			/// </summary>
			public bool TryGet<T>(string key, out T result)
			{
				Check.That<PreCondition>().WithId("150909091158").IsNotNullOrEmpty(key, trim: true);

				object val;
				if (!m_dict.TryGetValue(key, out val)) {
					result = default(T);
					return false;
				}
				try {
					// A stored null makes GetType throw; the catch below turns that into false
					// with default(T). A stored int 5 read as long is not assignable, so it goes
					// through ChangeType and comes back as 5L.
					if (typeof(T).IsAssignableFrom(val.GetType())) {
						result = (T)val;
						return true;
					}

					var temp = Convert.ChangeType(val, typeof(T), CultureInfo.CurrentCulture);
					result = (T)temp;
					return true;
				}
				catch (Exception x) {
					// Conversion failures are reported to ExceptionManager and then reported to
					// the caller as a failed lookup, not thrown.
					ExceptionManager.Manage(x);
					result = default(T);
					return false;
				}
			}
			
			// performs a deep clone
			// for each public cloneable member: that member is cloned
			// for each public non cloneable member: that member is copied "as is"
			public PropertyBag Clone()
			{
				var ret = new PropertyBag(m_caseInsensitive);
				foreach (var kvp in m_dict) {
					var value = kvp.Value;
					var cloneable = value as ICloneable;
					if (cloneable != null)
						value = cloneable.Clone();
					// Add cannot collide here, because the source keys are already unique under
					// the same comparer.
					ret.m_dict.Add(kvp.Key, value);
				}
				return ret;
			}

			#endregion

			#region ICloneable implementation --------------------------------------------------------

			object ICloneable.Clone()
			{
				return Clone();
			}

			#endregion

			#region IEnumerable<KeyValuePair<string,object>> implementation --------------------------

			public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
			{
				return m_dict.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#endregion
		
			#region utilities ------------------------------------------------------------------------
			
			public static PropertyBag New()
			{
				return new PropertyBag();
			}

			public static PropertyBag New(bool caseInsensitive)
			{
				return new PropertyBag(caseInsensitive);
			}
			
			public PropertyBag MergeWith(PropertyBag other)
			{
				return Merge(this, other);
			}

			public static PropertyBag Merge(PropertyBag one, PropertyBag other)
			{
				// Two null arguments give null, and the same bag passed twice gives a clone of it.
				if (ReferenceEquals(one, other)) {
					if (one == null)
						return null;
					return one.Clone();
				}
				if (one == null)
					return other.Clone();
				if (other == null)
					return one.Clone();

				// Values from other overwrite equal keys in the clone of one and are stored
				// without cloning. Key matching follows one's case mode.
				var ret = one.Clone();
				foreach (var pair in other)
					ret.Put(pair.Key, pair.Value);
				return ret;
			}
			
			#endregion
		}
	}
}
