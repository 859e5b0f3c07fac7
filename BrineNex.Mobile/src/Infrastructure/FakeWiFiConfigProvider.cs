/*
 * Reads sample Wi-Fi configurations from XML files bundled in the app's assets. Each file is
 * parsed with the parser passed to the constructor. Each method opens its asset, parses it and
 * disposes the stream before returning the parser's result.
 */
using UtilsLite.Diagnostics;
using BrineNex.Mobile.WiFiConfiguration;
using Android.Content;
using Android.OS;

namespace BrineNex.Mobile.Infrastructure
{
    public class FakeWiFiConfigProvider 
    {
        readonly Context m_context;

        readonly IWiFiConfigParser m_parser;

        public FakeWiFiConfigProvider(Context context, IWiFiConfigParser parser)
        {
            m_context = context;
            m_parser = parser;
        }

        public WiFiConfig Rem2()
        {
            using (var stream = m_context.Assets.Open("REM2_apconfig.xml"))
            {
                // The stream is disposed when the using block ends, so the parser must finish
                // reading before TryParse returns.
                return m_parser.TryParse(stream);
            }
        }


        public WiFiConfig Rem3()
        {
            using (var stream = m_context.Assets.Open("REM3_apconfig.xml"))
            {
                return m_parser.TryParse(stream);
            }
        }
    }
}
