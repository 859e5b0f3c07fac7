/*
 * A wizard step where the user says whether the gateway is HomeKit compatible. Next leads to the
 * HomeKit accessory step and NotHomeKitCompatible leads to the Apple phone access point step.
 * SkipWiFiConfig is enabled only for an authenticated context. It jumps to the GPS coordinates
 * step when the Google API is present, otherwise to the plant data step, and in either case makes
 * the gateway serial editable first. Going back from this step is refused.
 */
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
	{
	public class AskHomeKitCompatibleGatewayStep : WizStepBase<AskHomeKitCompatibleGatewayStep.StepModel>
		{
		#region Public sub-types

		public class StepModel : WizStepModel
			{
			public IMvvmCommand NotHomeKitCompatible { get; protected set; }
			public IMvvmCommand SkipWiFiConfig { get; protected set; }
			}

		#endregion

		//---------------------------------------------------------------------

		#region Overrides of WizStepBase<StepModel>

		protected override void _AddTargets(TargetsBuilder targets)
			{
			// These are the same steps the commands below navigate to, with the same Google API
			// branch that _SkipWiFiConfig uses.
			targets.Add<ConnectApplePhoneToWiFiAccessPointStep>();
			targets.Add<ConnectToHomeKitAccessoryStep>();
			if (_Context.IsGoogleApiPresent()) targets.Add<EnterPlantGpsCoordsStep>();
			else targets.Add<EnterPlantDataStep>();
			}

		/// <summary>
		/// Next is the HomeKit-compatible answer; the not-compatible answer is a separate command.
		/// </summary>
		protected override void _Initialize(StepModel model)
			{
			// "Prev" command
			//
			model.Command(x => x.NotHomeKitCompatible).AlwaysEnabled().Execute(_NotHomeKitCompatible);

			// "Next" command
			//
			model.Command(x => x.Next).AlwaysEnabled().Execute(_HomeKitCompatible);

			// "Skip WiFi Configuration" command
			//
			model.Command(x => x.SkipWiFiConfig).Enabled(_SkipWiFiConfigEnabled).Execute(_SkipWiFiConfig);
			}

		private void _SkipWiFiConfig(object[] obj)
			{
			if (_Context.IsGoogleApiPresent())
				{
				var step = new EnterPlantGpsCoordsStep();
				// The flag is set on the new step's model before navigating, so that step opens
				// with the serial editable.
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
			// The predicate is passed to Enabled, so the skip command is available only while the
			// context is authenticated.
			return _Context.Authenticated();
			}

		private void _HomeKitCompatible(object[] obj)
			{
			_GoTo(new ConnectToHomeKitAccessoryStep());
			}

		private void _NotHomeKitCompatible(object[] obj)
			{
			_GoTo(new ConnectApplePhoneToWiFiAccessPointStep());
			}

		public override bool IsBackAllowed()
			{
			// Returning false blocks backward navigation from this step.
			return false;
			}

		#endregion
		}
	}
