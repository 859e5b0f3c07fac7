/*
 * Holds fixed application settings and builds backend page URLs. ServerUrl picks the scheme and
 * host from IAppOptions. Each page URL joins that base with a path and adds a query string holding
 * the system culture. The culture and the HTTP helper come from the nested Injectable, which is
 * created lazily on the first URL call, so building an AppSettings touches neither service. The
 * temperature ranges are made once in the constructor and shared by their getters. The other
 * values are constants, and the virtual members let subclasses override them.
 */
using System;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using UtilsLite;
using UtilsLite.Conditionals;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;
using UtilsLite.IO;

namespace BrineNex.Mobile.Core.Configuration
{    
    /// <summary>
    /// General settings of the application.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        /// <summary>
        /// Holds the two services the URL methods need; m_inject creates it the first time any URL
        /// method reads m_inject.Value.
        /// </summary>
        protected class Injectable : InjectableBase
        {
            [Inject]
            public IAppEnvironment AppEnvironment
            {
                get;
                set;
            }
            [Inject]
            public IHttpUtils HttpUtils { get; set; }
        }

        private readonly Range<double> m_outsideTempRange;
        private readonly Range<double> m_chTempRange;
        private readonly Range<double> m_dhwTempRange;
        private readonly Lazy<Injectable> m_inject = new Lazy<Injectable>();

        public AppSettings()
        {
            m_outsideTempRange = new Range<double>(-70, 70);
            m_chTempRange = new Range<double>(10, 40);
            m_dhwTempRange = new Range<double>(30, 90);
        }

        private QueryStringBuilderEx _QueryString()
        {
            return new QueryStringBuilderEx(m_inject.Value.HttpUtils);
        }

        public virtual string ServerUrl(IAppOptions appOptions)
        {
            appOptions = appOptions ?? AppOptions.None;
            var url = _ServerUrl(appOptions);
            if (appOptions.UseCdnAliasServerUrl)
            {
                // The suffix is added after scheme and host are chosen, so it applies to the
                // production host and the test host alike.
                url += ".gccdn.net";
            }
            return url;
        }

        private static string _ServerUrl(IAppOptions appOptions)
        {
            var insecureServerUrl = "www.boiler-cloud.example";
            if (appOptions.UseTestBackend)
            {
                insecureServerUrl = "www.boiler-cloud.example";
                insecureServerUrl = insecureServerUrl.Replace("www.", "test.");
            }
            // The scheme is chosen on its own, apart from the host, so any host can be reached
            // over http or https.
            var httpScheme = appOptions.NotCommunicateWithBackendOverSsl ? "http" : "https";
            var serverUrl = httpScheme + "://" + insecureServerUrl;
            return serverUrl;
        }

        public string UserRegistrationUrl(IAppOptions options)
        {            
            // Each call builds a new query string builder, so no culture or app id carries over
            // between URLs; the query is appended after the combined path.
            var q = _QueryString().Culture(m_inject.Value.AppEnvironment.SystemCulture);
            return WebPath.Combine(ServerUrl(options), "Account/Register")
                              + q;
        }

        public string ManageAccountUrl(IAppOptions options)
        {
            var q = _QueryString().Culture(m_inject.Value.AppEnvironment.SystemCulture);
            return WebPath.Combine(ServerUrl(options), "Account/Manage")
                              + q;
        }

        public string ManagePlantUrl(IAppOptions options, string gatewayId)
        {            
            // Checked before use, because the id becomes a path segment, as in "PlantData/Index/"
            // followed by the id.
            Check.That<PreCondition>().WithId("150223104105").IsNotNullOrEmpty(gatewayId);
            var q = _QueryString().Culture(m_inject.Value.AppEnvironment.SystemCulture);
            return WebPath.Combine(ServerUrl(options), "PlantData/Index/" + gatewayId)
                              + q;
        }

        public string NewProductRegistrationUrl(IAppOptions options)
        {
            var q = _QueryString().Culture(m_inject.Value.AppEnvironment.SystemCulture);
            return WebPath.Combine(ServerUrl(options), "GwRegistration") + q;
        }

        /// <summary>
        /// The registration page of one gateway: the gateway's serial is the folder, the app's package
        /// goes in the query string.
        /// </summary>
        public string GwRegistrationUrl(IAppOptions options, string packageName, string folder)
        {
            // Adds the package name as an app id next to the culture; only this URL carries it.
            var q = _QueryString().Culture(m_inject.Value.AppEnvironment.SystemCulture).AppId(packageName);
            return WebPath.Combine(ServerUrl(options), "GwRegistration/" + folder) + q;
        }

        /// <summary>
        /// The page that explains why a gateway registration failed.
        /// </summary>
        public string GwRegistrationFailedUrl(IAppOptions options, int failureReason)
        {
            var q = _QueryString().Culture(m_inject.Value.AppEnvironment.SystemCulture);
            // The integer is written in decimal into the path, so a reason of 3 gives
            // "GwRegistration/Failed/3".
            return WebPath.Combine(ServerUrl(options), "GwRegistration/Failed/" + failureReason) + q;
        }
        
        public string PasswordRecoveryUrl(IAppOptions options)
        {
            var q = _QueryString().Culture(m_inject.Value.AppEnvironment.SystemCulture);
            return WebPath.Combine(ServerUrl(options), "Account/PasswordRecovery") + q;
        }

        /// <summary>
        /// BrokerChannelDialer uses this value as its reconnect timer interval.
        /// </summary>
        public TimeSpan AutoReconnectDelay
        {
            get { return TimeSpan.FromMilliseconds(200); }
        }

        public TimeSpan IdleDelay
        {
            get { return TimeSpan.FromMilliseconds(2000); }
        }

        public virtual bool SecureLogin
        {
            get { return true; }
        }

        public double RecommendedComfortTemp
        {
            get { return 20; }
        }

        public double RecommendedEconomyTemp
        {
            get { return 18; }
        }

        public double RecommendedWaterTemp
        {
            get { return 48; }
        }

        public double AntifreezeTemp
        {
            get { return 5; }
        }

        public Range<double> DhwTempRange
        {
            get { return m_dhwTempRange; }
        }

        public Range<double> ChTempRange
        {
            get { return m_chTempRange; }
        }

        /// <summary>
        /// Supported range for outside temperature (it can be zoom)
        /// </summary>
        public Range<double> OutsideTempRange
        {
            get { return m_outsideTempRange; }            
        }

        public int MaxDailyPlanSlices
        {
            get { return 4; }
        }

        /// <summary>
        /// If NULL, build type (Debug/Release) will determine APNs to use
        /// </summary>
        public virtual bool PilotEnabled
        {
            get { return false; }
        }

        public virtual bool ConsumptionsAsCurrencyEnabled
        {
            get { return false; }
        }

        public virtual bool GeofencingEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// The only settable value here; nothing in this class reads it.
        /// </summary>
        public virtual BrineNex.Mobile.Entities.eBrand Brand { get; set; }

        /// <summary>
        /// Each read makes a new Flags instance and returns its Debug value.
        /// </summary>
        public virtual bool? UseDevelopmentApns
        {
            get
            {
                var flags = new Flags();
                return flags.Debug;
            }
        }

        public string RemoteGwThermoAccessPointSsid
        {
            get { return "Remote Gw Thermo"; }
        }

        /// <summary>
        /// The options argument is not used; the same fixed address is returned for every caller.
        /// </summary>
        public virtual string WiFiConfigReadUrl(IAppOptions options)
        {
            return "http://captiveportal.net/apconfig.xml";
        }

        public virtual string WiFiConfigWriteUrl(IAppOptions options)
        {
            return "http://captiveportal.net/firstset.cgi";
        }

        /// <summary>
        /// If enabled Gateway will receive Alert(s) if any of the following occur.
        ///    1. when Gateway switches from CH to DHW, or DHW to CH
        ///    2. When Gateway deviates 1 degree (above or below) from programmed setting during operation in CH or DHW
        ///    3. When zone has completed 3 back to back operations that meet the criteria of either #1 or #2
        /// </summary>
        public virtual bool CustomMessagePushNotificationsEnabled
        {
            get { return true; }
        }
    }
}
