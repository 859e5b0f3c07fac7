/*
 * Wizard step that keeps scanning for the remote gateway's WiFi access point, connects to it and
 * moves on to the WiFi network choice step. The base step gets a three-minute timeout. On Android,
 * _PerformWork first records how to put the phone's WiFi back: the SSID to rejoin when WiFi was
 * already on, or that WiFi must be turned off again when this step had to enable it. Stop with an
 * Abort reason and _OnTimeout use that record to undo the changes, and _DoClearState resets it.
 * The skip command sets a flag that ends the scan loop, then jumps to plant data entry.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class SearchWiFiAccessPointStep : WorkerWizStepBase<SearchWiFiAccessPointStep.StepModel>
    {
        public class StepModel: WizStepModel
        {
            public ObservableProperty<bool> Timeout { get; protected set; }
            public IMvvmCommand SkipWiFiConfig { get; protected set; }
            public bool TurnOffWiFiOnFinish { get; set; }
            public string RestoreConnectionToSsidOnFinish { get; set; }
        }

        /// <summary>
        /// Set by the skip command and checked by the scan loop. When it is set, the loop ends
        /// after its current pass and does not navigate.
        /// </summary>
        private bool m_wiFiConfigSkipped;

        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>(); 

        public SearchWiFiAccessPointStep() : base(TimeSpan.FromMinutes(3)) {}

        /// <summary>
        /// Because this is async void, a caller of Stop does not wait for WiFi to be switched off.
        /// </summary>
        public override async void Stop(eStopReason reason)
        {
            base.Stop(reason);

            // Only an Abort undoes the WiFi changes here. Other stop reasons leave the connection
            // as it is.
            if (reason != eStopReason.Abort)
                return;

            if (!Model.RestoreConnectionToSsidOnFinish.IsNullOrBlank())
                WiFiManager._.RestoreConnectionToSsid(Model.RestoreConnectionToSsidOnFinish);

            if (Model.TurnOffWiFiOnFinish)
                await WiFiManager._.EnableWiFi(false);
        }

        protected override async Task _PerformWork()
        {
            // Reset so that a rerun after an earlier skip scans again.
            m_wiFiConfigSkipped = false;

            if (WizardContextHelper.IsAndroid(_Context))
            {
                if (WiFiManager._.IsWiFiEnabled())
                {
                    // WiFi was already on, so finishing must not switch it off.
                    Model.TurnOffWiFiOnFinish = false;

                    // When the phone is already on the gateway's network, there is no earlier SSID
                    // worth restoring, since that network is the one being sought.
                    if (!WiFiManagerHelper.IsRemoteGwThermoSsid(WiFiManager._))
                        Model.RestoreConnectionToSsidOnFinish = WiFiManager._.CurrentSsid();
                    else
                        Model.RestoreConnectionToSsidOnFinish = null;
                }
                else
                {
                    await WiFiManager._.EnableWiFi(true);

                    Model.TurnOffWiFiOnFinish = true;
                }
            }

            // Default pause between scans.
            var wiFiScanInterval = TimeSpan.FromSeconds(5);

            // Android Pie and later get a longer interval, which the loop waits between scans.
            if (WizardContextHelper.IsAndroidPieOrAbove(_Context))
                wiFiScanInterval = TimeSpan.FromSeconds(15);

            var token = CancellationToken;
            // Only a manager that implements IDroidWiFiManager gets TerminateWiFiScan called after
            // each scan; for any other manager the cast yields null and the call is skipped.
            var scanTerminator = WiFiManager._ as IDroidWiFiManager;
            var scanCounter = 0;

            try
            {
                while (!token.IsCancellationRequested && !m_wiFiConfigSkipped)
                {
                    // Counts passes starting at 1; the count is passed to the connect call.
                    scanCounter++;

                    Logger.WriteInfo("Scanning WiFi networks...");

                    await WiFiManager._.ScanWiFiNetworks().ConfigureAwait(false);

                    scanTerminator?.TerminateWiFiScan();

                    string ssid;

                    // The helper returns the matching SSID through the out parameter, and that
                    // SSID is the one used to connect.
                    if (WiFiManagerHelper.AnyNetworkMatchesRemoteGwThermoSsid(WiFiManager._, out ssid))
                    {
                        Logger.WriteInfo(StringEx.FormatMe(@"""{0}"" WiFi network found", ssid));

                        if (await WiFiManager._.ConnectToRemoteGwThermoAccessPoint(ssid, scanCounter))
                        {
                            var nextStep = new ChooseWiFiNetworkStep();

                            if (WizardContextHelper.IsAndroid(_Context))
                            {
                                // A null MAC becomes empty, and separators are stripped, so
                                // "AA:BB:CC:DD:EE:FF" becomes "AABBCCDDEEFF".
                                var gatewayMacAddress = WiFiManager._.CurrentGatewayMacAddress() ?? string.Empty;

                                nextStep.Model.GatewayMacAddress.Value =
                                    gatewayMacAddress.Replace(":", string.Empty).Replace("-", string.Empty);
                            }

                            // Skip may have been pressed while the connect call was awaited; in
                            // that case the skip target is kept and this navigation is dropped.
                            if (!m_wiFiConfigSkipped)
                                _GoTo(nextStep);

                            // Leaves the loop after a successful connection, whether or not
                            // navigation happened.
                            break;
                        }

                        Logger.WriteInfo(StringEx.FormatMe(@"Cannot connected with ""{0}"" network", ssid));
                    }

                    // Passing the token lets a cancellation end the wait early instead of after
                    // the full interval.
                    await TaskEx.Delay(wiFiScanInterval, token).ConfigureAwait(false);
                }
            }
            finally
            {
                // Runs however the loop ends: navigation, skip, cancellation or exception.
                GC.Collect();
            }
        }

        /// <summary>
        /// Undoes the WiFi changes only on Android, where _PerformWork made them, and then raises
        /// the Timeout flag on the model.
        /// </summary>
        protected override async void _OnTimeout()
        {
            if (WizardContextHelper.IsAndroid(_Context))
            {
                if (!Model.RestoreConnectionToSsidOnFinish.IsNullOrBlank())
                    WiFiManager._.RestoreConnectionToSsid(Model.RestoreConnectionToSsidOnFinish);

                if (Model.TurnOffWiFiOnFinish)
                    await WiFiManager._.EnableWiFi(false);
            }

            Model.Timeout.Value = true;
        }

        protected override void _Initialize(StepModel model)
        {
            model.Command(x => x.SkipWiFiConfig)
                .Enabled(_SkipWiFiConfigEnabled)
                .Execute(_SkipWiFiConfig);
        }

        /// <summary>
        /// Skipping is offered only in an authenticated context, matching the targets added in
        /// _AddTargets.
        /// </summary>
        private bool _SkipWiFiConfigEnabled(StepModel arg)
        {
            return WizardContextHelper.Authenticated(_Context);
        }

        private void _SkipWiFiConfig(object[] args)
        {
            m_wiFiConfigSkipped = true;

            // The Google API decides between the GPS-coordinates step and the plant-data step; in
            // both, the gateway serial is made editable.
            if (WizardContextHelper.IsGoogleApiPresent(_Context))
            {
                var nextStep = new EnterPlantGpsCoordsStep();

                nextStep.Model.GatewaySerialEditable.Value = true;

                _GoTo(nextStep);
            }
            else
            {
                var nextStep = new EnterPlantDataStep();

                nextStep.Model.GatewaySerialEditable.Value = true;

                _GoTo(nextStep);
            }
        }

        /// <summary>
        /// Resets the timeout flag and the WiFi restore record so a fresh run starts from a clean
        /// state.
        /// </summary>
        protected override void _DoClearState()
        {
            Model.Timeout.Value = false;
            Model.RestoreConnectionToSsidOnFinish = null;
            Model.TurnOffWiFiOnFinish = false;
        }

        protected override void _AddTargets(TargetsBuilder targets)
        {
            // The skip targets are listed only when authenticated, the same condition that enables
            // the skip command.
            if (WizardContextHelper.Authenticated(_Context))
            {
                if (WizardContextHelper.IsGoogleApiPresent(_Context))
                    targets.Add<EnterPlantGpsCoordsStep>();
                else
                    targets.Add<EnterPlantDataStep>();
            }

            targets.Add<ChooseWiFiNetworkStep>();
        }

        /// <summary>
        /// Back is never allowed from this step.
        /// </summary>
        public override bool IsBackAllowed()
        {
            return false;
        }
    }
}
