/*
 * Reads option flags hidden in a user name and removes them again, so one string can carry both
 * the plain login and the choice of backend and diagnostics. FromUser turns the string into an
 * AppOptions instance, and StripOptionsFromUser returns the login without the marker. Both make
 * the same checks in the same order: blank input, then a doubled "@@", then an "@digits@" token.
 * That shared order keeps the derived options and the stripped login consistent for the same
 * input. Instances are otherwise inert: the private flag fields are written only in FromUser, and
 * every property just reads them.
 */
using System;
using System.Text.RegularExpressions;
using UtilsLite;
using UtilsLite.Extensions;

#pragma warning disable ArrangeAccessorOwnerBody // Accessor owner body should be arranged accordingly

namespace BrineNex.Mobile.Core
{
    public class AppOptions : IAppOptions
    {
        /// <summary>
        /// Every flag defaults to false and is assigned only inside FromUser, so an instance made
        /// any other way reports all options off.
        /// </summary>
        private bool m_useTestBackend;
        private bool m_resetMigrationFlag;
        private bool m_forceGooglePlayServicesUnavailable;
        private bool m_useAlternativeFtpSetup;
        private bool m_quickCacheExpiration;
        private bool m_sendErrorReportEnabled;
        private bool m_debugLoggingEnabled;
        private bool m_statisticsDisabled;
        private bool m_useCdnAliasServerUrl;
        private bool m_notCommunicateWithBackendOverSsl;
        private bool m_notValidateSslCert;
        private bool m_developerMode;
        private bool m_freshDataOnLogin;
        private bool m_freshFeaturesOnLogin;
        private bool m_disableBackgroundDataSync;

        /// <summary>
        /// Shared all-false instance; AppSettings.ServerUrl uses it in place of a null options
        /// argument.
        /// </summary>
        public static readonly AppOptions None = new AppOptions();

        #region IAppOptions

        public bool UseTestBackend
        {
            get { return m_useTestBackend; }
        }

        public bool UseAlternativeFtpSetup
        {
            get { return m_useAlternativeFtpSetup;  }
        }

        public bool QuickCacheExpiration
        {
            get { return m_quickCacheExpiration; }
        }

        public bool SendErrorReportEnabled
        {
            get { return m_sendErrorReportEnabled; }
        }

        public bool DebugLoggingEnabled
        {
            get { return m_debugLoggingEnabled; }
        }

        public bool StatisticsDisabled
        {
            get { return m_statisticsDisabled; }
        }

        public bool UseCdnAliasServerUrl
        {
            get { return m_useCdnAliasServerUrl; }
        }

        public bool NotCommunicateWithBackendOverSsl
        {
            get { return m_notCommunicateWithBackendOverSsl; }
        }

        public bool NotValidateSslCert
        {
            get { return m_notValidateSslCert; }
        }

        public bool DeveloperMode
        {
            get { return m_developerMode; }
        }

        public bool FreshDataOnLogin
        {
            get { return m_freshDataOnLogin; }
        }

        public bool FreshFeaturesOnLogin
        {
            get { return m_freshFeaturesOnLogin; }
        }

        public bool DisableBackgroundDataSync
        {
            get { return m_disableBackgroundDataSync; }
        }

        public bool ResetMigrationFlag
        {
            get { return m_resetMigrationFlag; }
        }

        public bool ForceGooglePlayServicesUnavailable
        {
            get { return m_forceGooglePlayServicesUnavailable; }
        }

        #endregion

        public static string StripOptionsFromUser(string user)
        {
            if (user.IsNullOrBlank()) 
                return user;
            if (user.Contains("@@"))
                return user.Replace("@@", "@");

            // Matches "@", then one to four digits, then "@". For example "a@5@b" becomes "a@b".
            var r = new Regex(@"@[\d]{1,4}@", RegexOptions.IgnoreCase);
            var m = r.Match(user);
            // Replace removes every matching token, not only the first one found by Match, so
            // "a@1@b@2@c" becomes "a@b@c".
            if (m.Success)
            {
                return r.Replace(user, "@");
            }
            return user;
        }

        /// <summary>
        /// Returns a new instance on each call, never None, so callers may hold it without sharing
        /// state.
        /// </summary>
        public static AppOptions FromUser(string user)
        {
            var instance = new AppOptions();
            if (user.IsNullOrBlank())
                return instance;

            // A doubled "@@" selects only the test backend and returns at once, so any digit token
            // in the same string is ignored here.
            if (user.Contains("@@"))
            {
                instance.m_useTestBackend = true;
                return instance;
            }

            var r = new Regex(@"@[\d]{1,4}@", RegexOptions.IgnoreCase);
            var m = r.Match(user);
            if (m.Success)
            {
                // Only the first token is read: its value, such as "@12@", loses both "@" signs,
                // and the remaining text "12" is what gets parsed.
                var s = m.Value.Replace("@", String.Empty);
                // eAppOptions.None is passed as the fallback value for text that ParseOrDefault
                // cannot parse.
                var options = EnumHelper<eAppOptions>.ParseOrDefault(s, eAppOptions.None);
                // Each flag is tested on its own against the same parsed value, so one number can
                // switch on several options at once.
                instance.m_useTestBackend = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.UseTestBackend);
                instance.m_useAlternativeFtpSetup = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.UseAlternativeFtpSetup);
                instance.m_quickCacheExpiration = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.QuickCacheExpiration);
                instance.m_sendErrorReportEnabled = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.SendErrorReportEnabled);
                instance.m_debugLoggingEnabled = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.DebugLoggingEnabled);
                instance.m_statisticsDisabled = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.StatisticsDisabled);
                instance.m_useCdnAliasServerUrl = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.UseCdnAliasServerUrl);
                instance.m_notCommunicateWithBackendOverSsl = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.NotCommunicateWithBackendOverSsl);
                instance.m_notValidateSslCert = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.NotValidateSslCert);
                instance.m_developerMode = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.DeveloperMode);
                instance.m_freshDataOnLogin = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.FreshDataOnLogin);
                instance.m_freshFeaturesOnLogin = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.FreshFeaturesOnLogin);
                instance.m_disableBackgroundDataSync = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.DisableBackgroundDataSync);
                instance.m_resetMigrationFlag = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.ResetMigrationFlag);
                instance.m_forceGooglePlayServicesUnavailable = EnumHelper<eAppOptions>.HasBitSet(options, eAppOptions.ForceGooglePlayServicesUnavailable);
            }
            return instance;
        }

        /// <summary>
        /// Gives the same all-false state as None.
        /// </summary>
        public AppOptions()
        {
        }
    }
}
