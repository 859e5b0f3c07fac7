/*
 * Wizard step that waits for the phone to join the gateway's own Wi-Fi access point. It checks
 * once a second whether the current network is recognised by
 * WiFiManagerHelper.IsRemoteGwThermoSsid, and when it is, it moves on to ChooseWiFiNetworkStep. A
 * skip command jumps straight to plant entry, picking the GPS or the plain data step by whether
 * the Google API is present. Back navigation is blocked.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;


namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class ConnectApplePhoneToWiFiAccessPointStep : WorkerWizStepBase<ConnectApplePhoneToWiFiAccessPointStep.StepModel>
    {
        /// <summary>
        /// Resolved through `_` on every polling pass, so the manager must be injected before work
        /// starts.
        /// </summary>
        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();

        // ctor
        public ConnectApplePhoneToWiFiAccessPointStep()
            : base(TimeSpan.Zero)
        {
            
        }
        
        /// <summary>
        /// The declared targets match every _GoTo in this class: the polling success step, plus the
        /// one entry step that the Google API check also selects in _SkipWiFiConfig.
        /// </summary>
        protected override void _AddTargets( WizStepBase< StepModel >.TargetsBuilder targets )
        {
            targets.Add< ChooseWiFiNetworkStep >();
            if (WizardContextHelper.IsGoogleApiPresent(_Context))
            {
                targets.Add<EnterPlantGpsCoordsStep>();
            }

            else
            {
                targets.Add<EnterPlantDataStep>();
            }
        }

        protected override void _Initialize(StepModel model)
        {
            // Ties the SkipWiFiConfig command to its enabled predicate and its handler.
            model.Command( x => x.SkipWiFiConfig )
                .Enabled(_SkipWiFiConfigEnabled)
                .Execute(_SkipWiFiConfig);
        }

        private void _SkipWiFiConfig(object[] obj)
        {
            // The same Google API test as in _AddTargets, so navigation always lands on a declared
            // target.
            if (WizardContextHelper.IsGoogleApiPresent(_Context))
            {
                var wStep = new EnterPlantGpsCoordsStep();
                // The entry step is told the gateway serial is editable before it is shown.
                wStep.Model.GatewaySerialEditable.Value = true;
                _GoTo(wStep);
            }

            else
            {
                var wStep = new EnterPlantDataStep();
                wStep.Model.GatewaySerialEditable.Value = true;
                _GoTo(wStep);
            }
        }

        private bool _SkipWiFiConfigEnabled(StepModel arg)
        {
            // Skipping needs an authenticated context. For example, an authenticated user whose
            // wizard began at AskHomeKitCompatibleGatewayStep still gets false.
            var enabled = WizardContextHelper.Authenticated(_Context);
            if (Wizard.Value.StartStep is AskHomeKitCompatibleGatewayStep)
            {
                enabled = false;
            }

            return enabled;
        }

        protected override void _OnTimeout()
        {
        }

        protected override async Task _PerformWork()
        {
            var ct = CancellationToken;

            // The token is checked by the loop and also passed to the delay, so cancellation is
            // seen between checks as well as during the wait.
            while (!ct.IsCancellationRequested)
            {
                // Verify connection every second
                if (WiFiManagerHelper.IsRemoteGwThermoSsid(WiFiManager._))
                {
                    // \o/ Joy!

                    // Go to the next phase
                    _GoTo(new ChooseWiFiNetworkStep());

                    // Leaves the loop so _GoTo is called only once.
                    break;
                }

                await TaskEx.Delay(TimeSpan.FromSeconds(1), ct);
            }
        }

        public override bool IsBackAllowed()
        {
            return false;
        }

        // Model Class
        /////////////

        public class StepModel : WizStepModel
        {
            public IMvvmCommand SkipWiFiConfig { get; protected set; }

            public StepModel() { }
        }
    }
}
