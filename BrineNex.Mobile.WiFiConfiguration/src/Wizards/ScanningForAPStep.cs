/*
 * Searches for the gateway's Wi-Fi access point and branches by platform when work starts. On
 * Android it first records the phone's Wi-Fi state in the model, then rescans every five seconds
 * until a matching network connects, the token is cancelled or the skip flag is set. On iOS it
 * retries the connection every half second. Success moves to WifiRetrivingListStep. _OnTimeout and
 * a Back stop put the recorded Wi-Fi state back, and the timeout picks an error step based on
 * internet reachability.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class ScanningForApStep : WorkerWizStepBase<ScanningForApStep.StepModel>
    {
        public class StepModel : WizStepModel
        {
            /// <summary>
            /// Set true by _OnTimeout and reset to false by both Retry and _DoClearState.
            /// </summary>
            public ObservableProperty<bool> Timeout { get; protected set; }
            /// <summary>
            /// True only when the Android path had to switch Wi-Fi on itself, so finishing switches
            /// it back off.
            /// </summary>
            public bool TurnOffWiFiOnFinish { get; set; }
            /// <summary>
            /// The SSID the phone used before scanning, so it can be reconnected afterwards. It is
            /// null when the phone was already on a gateway network.
            /// </summary>
            public string RestoreConnectionToSsidOnFinish { get; set; }

            /// <summary>
            /// Clears Timeout and calls Start again.
            /// </summary>
            public IMvvmCommand Retry { get; private set; }
        }

        /// <summary>
        /// Reset to false at the start of each Android run and checked both by the scan loop and
        /// just before navigating.
        /// </summary>
        private bool m_wiFiConfigSkipped;

        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();
        public readonly Injectable<IWebClient> WebClient = new Injectable<IWebClient>();

        public ScanningForApStep()
            : base(TimeSpan.FromMinutes(3.0))
        {
        }

        /// <summary>
        /// Only a Back stop restores the recorded Wi-Fi state. Because the method is async void,
        /// the caller returns before EnableWiFi(false) finishes.
        /// </summary>
        public override async void Stop(eStopReason reason)
        {
            base.Stop(reason);

            if (reason == eStopReason.Back)
            {
                if (!Model.RestoreConnectionToSsidOnFinish.IsNullOrBlank(true))
                {
                    WiFiManager.Value.RestoreConnectionToSsid(Model.RestoreConnectionToSsidOnFinish);
                }

                if (Model.TurnOffWiFiOnFinish)
                {
                    await WiFiManager.Value.EnableWiFi(false);
                }
            }
        }

        /// <summary>
        /// Chooses the Android or iOS search; only the Android path fills the restore fields.
        /// </summary>
        protected override Task _PerformWork()
        {
            return WizardContextHelper.IsAndroid(_Context)
                ? _PerformWorkDroid()
                : _PerformWorkIos();
        }

        protected async Task _PerformWorkDroid()
        {
            m_wiFiConfigSkipped = false;
            if (WiFiManager.Value.IsWiFiEnabled())
            {
                Model.TurnOffWiFiOnFinish = false;
                // If the phone is already on a gateway network there is nothing to return to, so
                // no SSID is kept.
                if (WiFiManagerHelper.IsRemoteGwThermoSsid(WiFiManager.Value))
                {
                    Model.RestoreConnectionToSsidOnFinish = null;
                }
                else
                {
                    Model.RestoreConnectionToSsidOnFinish = WiFiManager.Value.CurrentSsid();
                }
            }
            else
            {
                await WiFiManager.Value.EnableWiFi(true);
                Model.TurnOffWiFiOnFinish = true;
            }

            CancellationToken token = CancellationToken;
            // Managers that do not implement IDroidWiFiManager yield null here, and the
            // scan-termination call is then skipped.
            IDroidWiFiManager droidWiFiManager = WiFiManager.Value as IDroidWiFiManager;
            // This counter is passed as the attempt number to ConnectToRemoteGwThermoAccessPoint
            // and also drives the GC cadence.
            int count = 0;

            while (!token.IsCancellationRequested && !m_wiFiConfigSkipped)
            {
                try
                {
                    ++count;
                    Logger.WriteInfo("Scanning WiFi networks...");

                    await WiFiManager.Value.ScanWiFiNetworks().ConfigureAwait(false);
                    if (droidWiFiManager != null)
                    {
                        droidWiFiManager.TerminateWiFiScan();
                    }

                    string ssid;
                    if (WiFiManagerHelper.AnyNetworkMatchesRemoteGwThermoSsid(WiFiManager.Value, out ssid))
                    {
                        Logger.WriteInfo("\"{0}\" WiFi network found".FormatMe(ssid));
                        if (await WiFiManager.Value.ConnectToRemoteGwThermoAccessPoint(ssid, count))
                        {
                            var retrivingList = new WifiRetrivingListStep();
                            if (WizardContextHelper.IsAndroid(_Context))
                            {
                                var gatewayMacAddress = WiFiManager.Value.CurrentGatewayMacAddress();
                                // Separators are stripped, for example "a4:5e:60:11:22:33" becomes
                                // "a45e60112233"; a null address becomes an empty string.
                                retrivingList.Model.GatewayMacAddress.Value =
                                    (gatewayMacAddress ?? string.Empty).Replace(":", string.Empty).Replace("-", string.Empty);
                            }
                            // Connecting is awaited, so the skip flag is checked again before
                            // navigating. The loop ends either way.
                            if (!m_wiFiConfigSkipped)
                                _GoTo(retrivingList);
                            break;
                        }
                        else
                        {
                            Logger.WriteInfo("Cannot connected with \"{0}\" network".FormatMe(ssid));
                        }
                    }

                    // The five-second wait also follows a failed connection. Cancellation during
                    // the wait throws out of the loop through the finally block.
                    await TaskEx.Delay(5000, token).ConfigureAwait(false);
                }
                finally
                {
                    // The finally block runs on every pass, including break and exceptions, so a
                    // collection happens on attempts 5, 10, 15 and so on.
                    if (count % 5 == 0)
                    {
                        GC.Collect();
                    }
                }
            }
        }

        protected async Task _PerformWorkIos()
        {
            await WiFiManager.Value.ResetConnection();

            int iniTry = 0;
            const int step = 1;
            const int endTry = Int32.MaxValue;
            // The check comes before the increment, so iniTry stops at Int32.MaxValue without
            // overflowing. In practice, success or cancellation ends the loop.
            while (!CancellationToken.IsCancellationRequested && iniTry < endTry)
            {
                iniTry += step;
                // An empty SSID is passed because this path does no scan.
                if (await WiFiManager.Value.ConnectToRemoteGwThermoAccessPoint(String.Empty, iniTry))
                {
                    _GoTo(new WifiRetrivingListStep());
                    break;
                }
                else
                {
                    Logger.WriteInfo("Cannot connected with \"{0}\" network".FormatMe("Remote Gw Thermo"));
                }

                // The delay has no token, so a cancellation is only noticed after the 500 ms pass.
                await TaskEx.Delay(500);
            }
        }

        protected override async void _OnTimeout()
        {
            // Restoration happens only on Android, since only that path records the Wi-Fi state.
            if (WizardContextHelper.IsAndroid(_Context))
            {
                if (!Model.RestoreConnectionToSsidOnFinish.IsNullOrBlank(true))
                {
                    WiFiManager.Value.RestoreConnectionToSsid(Model.RestoreConnectionToSsidOnFinish);
                }

                if (Model.TurnOffWiFiOnFinish)
                {
                    await WiFiManager.Value.EnableWiFi(false);
                }
            }

            Model.Timeout.Value = true;

            // With internet reachable, the step goes to the gateway-registration error; otherwise
            // it goes to WifiErrorStep with Step set to 2.
            if (WebClient.Value.IsInternetReachable())
            {
                _GoTo(new ErrorGatewayRegistrationStep());
            }
            else
            {
                var error = new WifiErrorStep();
                error.Model.Step.Value = 2;
                _GoTo(error);
            }
        }

        protected override void _Initialize(StepModel model)
        {
            model.Command(x => x.Retry)
                .AlwaysEnabled()
                .Execute(
                    x =>
                    {
                        model.Timeout.Value = false;
                        Start();
                    });
        }

        /// <summary>
        /// The skip flag is not cleared here; each Android run resets it itself.
        /// </summary>
        protected override void _DoClearState()
        {
            Model.Timeout.Value = false;
            Model.RestoreConnectionToSsidOnFinish = null;
            Model.TurnOffWiFiOnFinish = false;
        }

        protected override void _AddTargets(TargetsBuilder targets)
        {
            // These three targets are exactly the steps this class passes to _GoTo.
            targets.Add<ErrorGatewayRegistrationStep>();
            targets.Add<WifiErrorStep>();
            targets.Add<WifiRetrivingListStep>();
        }

        public override bool IsBackAllowed()
        {
            return false;
        }
    }
}
