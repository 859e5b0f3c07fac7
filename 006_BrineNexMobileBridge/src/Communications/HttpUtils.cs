using System;
using BrineNex.Mobile.Communications;

namespace BrineNex.Mobile.Bridge.Communications
{
    /// <summary>
    /// Percent-encodes a single URL component, e.g. a space becomes %20.
    /// </summary>
    public class HttpUtils : IHttpUtils
    {
        public string UrlEncode(string value)
        {
            return Uri.EscapeDataString(value);
        }
    }
}
