/*
 * Extension helpers for strings and Android Uris: capitalising a word, null-or-whitespace checks,
 * and case-insensitive substring tests on a Uri's text.
 */
using System;
using Android.Net;
using Uri = Android.Net.Uri;

namespace BrineNex.Mobile.Infrastructure
{
    public static class StringHelper
    {
        /// <summary>
        /// Example: "hELLO" gives "Hello". An empty string comes back unchanged, and a null string
        /// throws on the Length access.
        /// </summary>
        public static string Capitalise(this string str)
        {
            if(str.Length == 0)
            {
            	return str;
        	}
            if(str.Length == 1)
            {
            	return str.ToUpper();
        	}
        	return Char.ToUpper(str[0]) + str.Substring(1).ToLower();
        }

        /// <summary>
        /// This returns true for empty and whitespace-only strings as well as null; for example, "
        /// " counts as null.
        /// </summary>
        public static bool IsNull(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }

        public static bool IsNotNull(this string str)
        {
            return !string.IsNullOrWhiteSpace(str);
        }

        public static bool Contains(this Uri uri, string str)
        {
            return uri.ToString().ToLower().Contains(str.ToLower());
        }

        public static bool NotContains(this Uri uri, string str)
        {
            return !(uri.ToString().ToLower().Contains(str.ToLower()));
        }
    }
}
