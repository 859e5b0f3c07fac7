// Stand-in for Android.Net of Mono.Android (not served here): Uri (the network services: Services/PlatformServices.cs).
using System;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly System.Uri m_uri;
        readonly string m_text;
        Uri(string text) { m_text = text; System.Uri.TryCreate(text, UriKind.RelativeOrAbsolute, out m_uri); }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public string Scheme => m_uri != null && m_uri.IsAbsoluteUri ? m_uri.Scheme : null;
        public string Host => m_uri != null && m_uri.IsAbsoluteUri ? m_uri.Host : null;
        public string Path => m_uri != null && m_uri.IsAbsoluteUri ? m_uri.AbsolutePath : m_text;
        public string GetQueryParameter(string key)
        {
            // Android also reads the query of a relative URI such as a?b=c; here only text that
            // System.Uri takes as absolute has query values.
            if (m_uri == null || !m_uri.IsAbsoluteUri) return null;
            foreach (var part in m_uri.Query.TrimStart('?').Split('&'))
            {
                var kv = part.Split('=', 2);
                if (System.Uri.UnescapeDataString(kv[0]) == key) return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1]) : "";
            }
            return null;
        }
        public override string ToString() => m_text;
    }
}
