/*
 * Waits until WiFiManagerHelper.IsRemoteGwThermoSsid reports true for the phone's current Wi-Fi,
 * then moves to ChooseWiFiNetworkStep. The check runs once per second until it succeeds or the
 * step is cancelled. A skip command, enabled only for authenticated contexts, bypasses Wi-Fi
 * configuration. Both the declared targets and the skip path choose between the GPS-coordinates
 * step and the plant-data step based on WizardContextHelper.IsGoogleApiPresent.
 */
using System;
using System.Threading.Tasks;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
	/// <summary>
	/// Wizard step she sa szabludi pri konfiguraciji produkta.
	/// </summary>
	public class ConnectAndroidPhoneToWiFiAccessPointStep: WorkerWizStepBase<ConnectAndroidPhoneToWiFiAccessPointStep.StepModel>
	{
		public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();

		public ConnectAndroidPhoneToWiFiAccessPointStep(): base(0)
		{
		}

		protected override void _AddTargets(TargetsBuilder targets)
		{
			targets.Add<ChooseWiFiNetworkStep>();

            // Uses the same condition as _SkipWiFiConfig, so the registered target always matches
            // the step the skip command creates.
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
			model.Command(x=> x.SkipWiFiConfig).Enabled(_SkipWiFiConfigEnabled).Execute(_SkipWiFiConfig);
		}

        private void _SkipWiFiConfig(object[] obj)
        {
            if (WizardContextHelper.IsGoogleApiPresent(_Context))
            {
                var step = new EnterPlantGpsCoordsStep();
                // Both skip branches open the next step with the gateway serial editable.
                step.Model.GatewaySerialEditable.Value = true;
                _GoTo(step);
            }
            else
            {
                var step = new EnterPlantDataStep();
                step.Model.GatewaySerialEditable.Value = true;
                _GoTo(step);
            }

        }

        private bool _SkipWiFiConfigEnabled(StepModel arg)
        {
            return WizardContextHelper.Authenticated(_Context);
        }

		protected override void _OnTimeout()
		{
		}

		protected override async Task _PerformWork()
		{
			var token = this.CancellationToken;
			
			while (! token.IsCancellationRequested) 
			{
				if (WiFiManagerHelper.IsRemoteGwThermoSsid(this.WiFiManager.@_)) 
				{
					_GoTo(new ChooseWiFiNetworkStep());
					break;
				}

				// On cancellation Task.Delay throws, so the work ends with an exception rather
				// than a normal return.
				await Task.Delay(1000, token);
			}
		}


		public override bool IsBackAllowed()
		{
			return false;
		}
			
		public class StepModel: WizStepModel
		{
			public IMvvmCommand SkipWiFiConfig { get; protected set; }
		}
	}
}
