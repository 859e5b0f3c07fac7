/*
 * Checks whether the device is on a RemoteGwThermo access point and, if so, tries up to five times
 * to download the Wi-Fi configuration from the configured read URL. The first successful download
 * marks the service as found and opens the Wi-Fi configuration landing page. Leaving the
 * foreground or cancelling stops the probing with false.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class RemoteGwThermoSsidProbingService : DiagnosableObject
    {
        #region [  Properties  ]

        public readonly Injectable<IAndroidPieHeuristics> AndroidPieHeuristics = new Injectable<IAndroidPieHeuristics>();
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();
        public readonly Injectable<IAppForegroundStateManager> AppForegroundStateManager = new Injectable<IAppForegroundStateManager>();

        #endregion

        /// <summary>
        /// Returns false at once unless the heuristic check yields true; otherwise it returns the
        /// result of the download attempts.
        /// </summary>
        public async Task<bool> ProbeAsync(CancellationToken token)
        {
            // guard
            if (!AndroidPieHeuristics.Value.IsConnectedToRemoteGwThermoAccessPoint()
                .ValueOrDefault()) return false;

            // process
            return await _Process(token);
        }

        private async Task<bool> _Process(CancellationToken token)
        {
            var url = AppSettings.Value.WiFiConfigReadUrl(AppOptions.None);

            // Attempts run back to back with no delay; before each one the loop stops with false
            // if the app is no longer in the foreground or cancellation was requested.
            for (var i = 0; i < 5; ++i)
            {
                if (!AppForegroundStateManager.Value.IsForegroundApp) return false;
                if (token.IsCancellationRequested) return false;

                var attemptNo = i + 1;
                Logger.WriteInfo($"Running attempt {attemptNo}...");
                if ((await WiFiConfigManager.Value.Download(url, 1, 5000)).Success)
                {
                    // A cancellation during the download discards the success: false is returned
                    // and Found stays unchanged.
                    if (token.IsCancellationRequested) return false;

                    lock (m_locker)
                    {
                        m_found = true;
                    }
                    Logger.WriteInfo($"Attempt {attemptNo} succeeded");
                    // Cancellation is checked again after the flag is set, so Found can be true
                    // while the landing page is not started; true is still returned.
                    if (!token.IsCancellationRequested)
                        WifiCfgLandingPageActivity.StartMe(Android.App.Application.Context);
                    return true;
                }
                else
                {
                    Logger.WriteWarning($"Attempt {attemptNo} failed");
                }
            }

            return false;
        }

        private readonly object m_locker = new object();
        private volatile bool m_found;

        #region [  Properties  ]

        /// <summary>
        /// Nothing in this class clears the flag, so once a probe succeeds Found stays true for
        /// this instance's lifetime.
        /// </summary>
        public bool Found
        {
            get
            {
                lock (m_locker)
                {
                    return m_found;
                }
            }
        }

        #endregion
    }
}
