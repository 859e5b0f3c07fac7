/*
 * Defines a step model carrying a Pending, Success or Failure state and a Retry command. It also
 * defines a worker step that checks once per second whether the phone has joined the gateway's
 * access point. On Android it tests the access point URL; on other platforms it compares the SSID.
 * On success it passes the gateway MAC and a manual-connection flag to WifiRetrivingListStep.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using JetBrains.Annotations;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class WizStepModelWithState : WizStepModel
    {
        public ObservableProperty<eState> State { get; protected set; }

        public IMvvmCommand Retry { get; protected set; }

        public enum eState
        {
            Pending,
            Success,
            Failure,
        }
    }

    public class ManualConnectAPStep : WorkerWizStepBase<ManualConnectAPStep.StepModel>
    {
        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();

        public ManualConnectAPStep()
            : base(timeoutSeconds: 0)
        {
        }

        protected async override Task _PerformWork()
        {
            var token = CancellationToken;

            // The loop ends either when cancellation is requested or when the check succeeds and
            // the step navigates away.
            while (!token.IsCancellationRequested)
            {

                bool ok = false;
                if (WizardContextHelper.IsAndroid(_Context))
                {
                    ok = await WiFiManager.@_.TestRemoteGwThermoAccessPointUrlAsync();
                }
                else
                {
                    ok = WiFiManagerHelper.IsRemoteGwThermoSsid(WiFiManager.@_);
                }
                if (ok)
                {
                    var step = new WifiRetrivingListStep();

                    if (WizardContextHelper.IsAndroid(_Context))
                    {
                        // The MAC is only read on Android; on other platforms GatewayMacAddress is
                        // left untouched.
                        var mac = WiFiManager.@_.CurrentGatewayMacAddress();
                        // Separators are stripped, so "AA:BB-CC" becomes "AABBCC", and a null MAC
                        // becomes an empty string.
                        step.Model.GatewayMacAddress.Value = (mac ?? String.Empty).Replace(":", String.Empty).Replace("-", String.Empty);
                    }

                    // This flag tells the next step that the connection was made by hand in this
                    // step.
                    step.Model.FromManualConnectionStep = true;
                    _GoTo(step);
                    break;
                }
                await TaskEx.Delay(1000, token);
            }
        }

        protected override void _Initialize([NotNull] StepModel model)
        {
        }

        protected override void _AddTargets(TargetsBuilder targets)
        {
            targets.Add<WifiRetrivingListStep>();
        }

        public override bool IsBackAllowed()
        {
            return false;
        }

        protected override void _OnTimeout()
        {
        }

        public class StepModel : WizStepModel
        {
        }
    }
}
