/*
 * Gives proxies a base URL that is read from a delegate on every call. When the URL resolves to
 * port 80 and a secure connection is requested, it is switched to https on port 443.
 */
using System;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications
{
    public class ProxySettings : IProxySettings
    {
        private readonly Func<string> m_baseUrlGetter;

        public ProxySettings(Func<string> baseUrlGetter)
        {
            Check.That<PreCondition>().WithId("150210162716").IsNotNull(baseUrlGetter);

            m_baseUrlGetter = baseUrlGetter;
        }

        string IProxySettings.BaseUrl(bool secure)
        {
            // The getter runs on each call, so a changed base URL takes effect on the next
            // request.
            var baseUrl = m_baseUrlGetter();
            Check.That<Assertion>()
                .WithId("150210162823").IsNotNullOrEmpty(baseUrl)
                .WithId("150210162831").IsTrue(Uri.IsWellFormedUriString(baseUrl, UriKind.Absolute));

            var uri = new UriBuilder(baseUrl);
            // A URL with an http scheme and no explicit port reports port 80 here. A URL with any
            // other port, including an https one, is returned unchanged whatever secure says.
            if (uri.Port == 80)
            {
                if (secure)
                {
                    uri.Scheme = "https";
                    uri.Port = 443;
                    
                }
                else
                {
                    uri.Scheme = "http";
                    uri.Port = 80;
                }
            }

            // Converting through Uri normalizes the string; for example, an empty path comes back
            // as "/".
            return uri.Uri.ToString();
        }
    }
}
