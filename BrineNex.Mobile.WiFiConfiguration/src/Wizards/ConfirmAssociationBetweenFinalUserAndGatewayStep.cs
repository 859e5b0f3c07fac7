/*
 * Shows the user and gateway about to be linked and lets the user either abort the wizard or
 * continue. On initialization both commands are bound as always enabled, and a handler on the
 * wizard's Changed event refreshes the user name and display name from the wizard context each
 * time it fires. Continuing picks the next step by whether the Google API is present in the
 * context: the GPS coordinates step if so, otherwise the plant data step, and hands over the
 * gateway serial. Going back is never allowed from this step.
 */
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards {
	//======================================================================================================================
	public class ConfirmAssociationBetweenFinalUserAndGatewayStep : WizStepBase<ConfirmAssociationBetweenFinalUserAndGatewayStep.StepModel> {
		//==================================================================================================================
		#region StepModel ************************************************************************************************
		public class StepModel : WizStepModel {
			//==============================================================================================================
			#region GatewaySerial (WmProperty)
			public ObservableProperty<string> GatewaySerial { get; protected set; }
			#endregion
			//==============================================================================================================
			#region GatewayMacAddress (WmProperty)
			public ObservableProperty<string> GatewayMacAddress { get; protected set; }
			#endregion
			//==============================================================================================================
			#region UserName (WmProperty)
			public ObservableProperty<string> UserName { get; protected set; }
			#endregion
			//==============================================================================================================
			#region UserDisplayName (WmProperty)
			public ObservableProperty<string> UserDisplayName { get; protected set; }
			#endregion
			//==============================================================================================================
			#region Abort (MvvmCommand)
			public IMvvmCommand Abort { get; protected set; }
			#endregion
		}
		#endregion
		//==================================================================================================================
		#region _Initialize **********************************************************************************************
		protected override void _Initialize(StepModel model) {
			model.Command(x => x.Next).AlwaysEnabled().Execute(_Next);
			model.Command(x => x.Abort).AlwaysEnabled().Execute(_Abort);
			// The names are read from the context on every Changed event rather than once, so they
			// follow whatever the context holds each time the wizard changes.
			Wizard.Changed += (sender, args) => {
				model.UserName.Value = WizardContextHelper.UserName(_Context);
				model.UserDisplayName.Value = WizardContextHelper.UserDisplayName(_Context);
			};
		}

		private void _Abort(object[] obj) {
			// Aborts the whole wizard through its current value, not just this step.
			Wizard.Value.Abort();
		}
		#endregion
		//==================================================================================================================
		#region _AddTargets **********************************************************************************************
		private void _Next(object[] obj) {
			// The same check decides the branch in _AddTargets; keep both methods branching alike,
			// so the step navigated to here matches the one added as a target there.
			if (WizardContextHelper.IsGoogleApiPresent(_Context)) {
				var gpsStep = new EnterPlantGpsCoordsStep();
				// Copies the serial held by this step into the next step's model, so the next step
				// starts with the same gateway.
				gpsStep.Model.GatewaySerial.Value = (string)Model.GatewaySerial;
				_GoTo(gpsStep);
			} else {
				var dataStep = new EnterPlantDataStep();
				dataStep.Model.GatewaySerial.Value = (string)Model.GatewaySerial;
				_GoTo(dataStep);
			}
		}
		public override bool IsBackAllowed() => false;
		protected override void _AddTargets(TargetsBuilder targets) {
			if (WizardContextHelper.IsGoogleApiPresent(_Context)) {
				targets.Add<EnterPlantGpsCoordsStep>();
			} else {
				targets.Add<EnterPlantDataStep>();
			}
		}
		#endregion
	}
}
