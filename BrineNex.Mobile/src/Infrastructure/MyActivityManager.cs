using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Broker;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Droid.RuntimePermissions;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.Infrastructure
{
    public class MyActivityManager : AppForegroundManager, IAppForegroundStateManager
    {
        #region Construction

        public MyActivityManager()
        {}

        #endregion

        /// <summary>
        /// Components to inject
        /// </summary>
        #region Injectable

        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

        public readonly Injectable<IBrokerChannelDialer> Dialer = new Injectable<IBrokerChannelDialer>();

        public readonly Injectable<AppState> AppState = new Injectable<AppState>();

        public readonly Injectable<GeolocationManager> GeolocationManager = new Injectable<GeolocationManager>();

        public readonly Injectable<WiFiConfigWizardHelper> WiFiConfigWizardHelper = new Injectable<WiFiConfigWizardHelper>();

        public readonly Injectable<IAuthService> AuthService = new Injectable<IAuthService>();

        #endregion

        /// <summary>
        /// <see cref="AppForegroundManager"/> implementation
        /// </summary>
        #region AppForegroundManager

        protected override void _OnForeground(Activity activity)
        {
            // Reset dark mode according to new settings
            AppEnvironment._.EvaluateDarkMode();

            // Runs after dark mode is evaluated, so any activity it launches starts with the
            // current theme.
            _StartWiFiConfigIfNeeded(activity);

            // Notify a new session to the portal
            Task.Run(() => AuthService._.NotifyNewMobileAppUserSessionIfNeeded(
                CancellationToken.None));
        }

        /// <summary>
        /// Hands the messages queued for this kind of activity to it, in the order they were sent,
        /// once.
        /// </summary>
        protected override void _OnStarted(Activity activity)
        {
            var messagesHandler = activity as IActivityMessageHandler;
            if (messagesHandler == null) return;

            List<ActivityMessage> messages;
            lock (m_messagesMap)
            {
                if (!m_messagesMap.TryGetValue(activity.GetType(), out messages)) return;
                m_messagesMap.Remove(activity.GetType());
            }
            messages.ForEach(messagesHandler.Handle);
        }

        /// <summary>
        /// Queues a message for the next start of TActivity; an equal message already queued is not
        /// added again.
        /// </summary>
        public void SendMessage<TActivity>(ActivityMessage message) where TActivity : Activity
        {
            lock (m_messagesMap)
            {
                if (!m_messagesMap.TryGetValue(typeof(TActivity), out var messages))
                {
                    messages = new List<ActivityMessage>();
                    m_messagesMap.Add(typeof(TActivity), messages);
                }
                if (!messages.Contains(message)) messages.Add(message);
            }
        }

        private readonly Dictionary<Type, List<ActivityMessage>> m_messagesMap = new Dictionary<Type, List<ActivityMessage>>();

        protected override void _OnBackground(Activity activity)
        {
            // Stops connection
            Dialer._.DisconnectAsync();

            // Schedule rewind
            var wizard = WiFiConfigWizard.Current;
            // An active wizard is rewound on return unless it is at gateway registration, which
            // keeps its position.
            if (wizard != null &&
                !(wizard.CurrentOrStartStep is GatewayRegistrationStep))
                WiFiConfigWizard.RewindRequired = true;

            // Save and clear Weekly Programs
            WeeklyProgViewModel.Current?.Save.Execute();
            // Cleared after saving so a stale program is not reused on the next foreground.
            WeeklyProgViewModel.Current = null;
        }

        #endregion

        /// <summary>
        /// Opens the Wi-Fi configuration landing page when a thermo gateway access point is
        /// visible, except when the wizard or launcher is already in front.
        /// </summary>
        private void _StartWiFiConfigIfNeeded(Activity foregroundActivity)
        {
            // Verify active activity is not Wifi Config
            if (foregroundActivity is WifiConfigWizardActivity)
                return;

            // No config in case of launch activity
            var launchAct = foregroundActivity as AppLauncherActivity;
            if (launchAct != null) return;

            // The probe is started as a fallback and the gateway check below still runs.
            if (DroidVersion.IsAndroidPieOrAbove())
            {
                // Android 9 Pie does not allow to detect device name
                // (AP sid 0x0000) unless Location permission has been
                // granted; similarly, the permission cannot be asked
                // unless a Location resource is active, otherwise you
                // will get an App crash.
                //
                // If any of the two conditions is not met, start the
                // ssid probing
                if (!RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(Application.Context) ||
                    !GeolocationManager._.IsGeolocationActive())
                {
                    // Don't await this, since it has its own
                    // and internally protects against potential race conditions
                    new RemoteGwThermoSsidProbingService().ProbeAsync(CancellationToken.None).FireAndForget();
                }
            }

            // Verify if a thermo GW is visible and config needed
            var appContext = WiFiConfigWizardHelper._.CreateContext();
            // False is passed as the second argument of the gateway check.
            if (!AccessPoint.IsRemoteGwThermo(appContext, false)) return;

            // GW has been detected: Start configuration wizard
            WifiCfgLandingPageActivity.StartMe(foregroundActivity);
        }
    }
}
