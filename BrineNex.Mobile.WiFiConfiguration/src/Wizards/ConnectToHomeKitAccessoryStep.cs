/*
 * Searches for an unconfigured external accessory whose name starts with an identifier taken from
 * the wizard context, then hands it to ConfigureHomeKitAccessoryStep. _PerformWork starts the
 * browser search and repeatedly waits for unconfigured accessories, scanning the current list
 * after each wait. It stops searching once a match is found or cancellation is requested. It then
 * either shows a not-found error or moves on with the accessory in the next step's model. When the
 * context is HomeKit-only, a skip command jumps straight to plant data entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
	/// <summary>
	/// Wizard step she sa szabludi pri konfiguraciji produkta.
	/// </summary>
	public class ConnectToHomeKitAccessoryStep: WorkerWizStepBase<ConnectToHomeKitAccessoryStep.StepModel>
	{
		public readonly Injectable<IWiFiExternalAccessoryBrowser> WiFiExternalAccessoryBrowser = new Injectable<IWiFiExternalAccessoryBrowser>();
		public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();

		public ConnectToHomeKitAccessoryStep(): base(60000)
		{
		}

		protected override void _DoClearState()
		{
			this.Model.ExternalAccessoryNotFound.Value = false;
		}

		protected override void _AddTargets(TargetsBuilder targets)
		{
			targets.Add<ConfigureHomeKitAccessoryStep>();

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
			// Skip is enabled only while HomeKitOnly is true. _DoStart fills that property from
			// the context.
			model.Command(x => x.SkipWiFiConfig).Enabled(x => x.HomeKitOnly).Execute(_SkipWiFiConfig);
		}

		protected override void _DoStart()
		{
			// Set before base._DoStart so the flag is already current when the base start logic
			// runs.
			base.Model.HomeKitOnly.Value = WizardContextHelper.HomeKitOnly(_Context);

			base._DoStart();
		}

		protected override void _OnTimeout()
		{
		}

		private void _SkipWiFiConfig(object[] obj)
		{
            if (WizardContextHelper.IsGoogleApiPresent(_Context))
            {
                var step = new EnterPlantGpsCoordsStep();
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

		protected override async Task _PerformWork()
		{

			var homeKitIdentifier = WizardContextHelper.RemoteGwThermoExternalAccessoryIdentifier(this._Context);

			this.WiFiExternalAccessoryBrowser.@_.StartSearchingForUnconfiguredAccessories();
			IWiFiExternalAccessory discoveredAccessory = null;
			var token = this.CancellationToken;
			while (! token.IsCancellationRequested)
			{
				// Each pass waits with a 10-second limit and the step's token, then re-reads the
				// full list of unconfigured accessories.
				await this.WiFiExternalAccessoryBrowser.@_.AwaitForUnconfiguredAccessories(TimeSpan.FromSeconds(10), token);

                IEnumerable<IWiFiExternalAccessory> unconfiguredList = this.WiFiExternalAccessoryBrowser.@_.UnconfiguredAccessories();

                // Uses a prefix match on the name. The first matching accessory in list order
                // wins.
                discoveredAccessory = unconfiguredList.FirstOrDefault(x => x.Name.StartsWith(homeKitIdentifier));

				if (discoveredAccessory != null)
				{
					break;
				}
			}
			// Reached after a match or after the loop sees cancellation, so searching is stopped
			// in both normal exits.
			this.WiFiExternalAccessoryBrowser.@_.StopSearchingForUnconfiguredAccessories();

			// The accessory stays null only when the loop ended on cancellation without a match.
			// The error is shown, ExternalAccessoryNotFound is set, and the wizard does not move.
			if (discoveredAccessory == null)
			{
				this.Model.UserMessage.Show(this.TextProvider.@_.WiFiExternalAccessoryNotFound, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
				this.Model.ExternalAccessoryNotFound.Value = true;
				return;
			}

			var step = new ConfigureHomeKitAccessoryStep();
			// The next step finds its configuration result by this accessory's MAC address.
			step.Model.WiFiExternalAccessory = discoveredAccessory;
			_GoTo(step);
		}


		public override bool IsBackAllowed()
		{
			return false;
		}

		public class StepModel: WizStepModel
		{
			public ObservableProperty<bool> ExternalAccessoryNotFound { get; protected set; }

			public ObservableProperty<bool> HomeKitOnly { get; protected set; }

			public IMvvmCommand SkipWiFiConfig { get; set; }

			public StepModel()
			{
			}
		}
	}
}
