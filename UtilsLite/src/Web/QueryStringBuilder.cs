/*
 * Keeps an ordered list of key/text pairs in which the last AddOrReplace for a key wins, and
 * encodes and joins them only when ToString is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UtilsLite.Web
{
	/// <summary>
	/// Builds the query part of a URL, "?key1=value1&amp;key2=value2", in the order the keys were
	/// first added; keys and values go through the given URL encoder. Empty when nothing was added.
	/// </summary>
	public class QueryStringBuilder
	{
		private readonly Func<string, string> m_urlEncode;
		private readonly List<KeyValuePair<string, string>> m_items = new List<KeyValuePair<string, string>>();

		public QueryStringBuilder(Func<string, string> urlEncode)
		{
			m_urlEncode = urlEncode;
		}

		public void AddOrReplace(string key, object value)
		{
			// Null becomes empty text, and numbers use invariant formatting, so 1.5 is always
			// "1.5" whatever the current culture.
			var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
			// Keys match case-sensitively, and a replaced pair keeps its original position.
			var index = m_items.FindIndex(x => x.Key == key);
			var item = new KeyValuePair<string, string>(key, text);

			if (index >= 0)
				m_items[index] = item;
			else
				m_items.Add(item);
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			foreach (var item in m_items)
			{
				// Every pair appends at least '=', so only the first one sees an empty builder:
				// pairs a=1 and b=2 give "?a=1&b=2".
				sb.Append(sb.Length == 0 ? '?' : '&');
				sb.Append(m_urlEncode(item.Key)).Append('=').Append(m_urlEncode(item.Value));
			}
			return sb.ToString();
		}
	}
}
