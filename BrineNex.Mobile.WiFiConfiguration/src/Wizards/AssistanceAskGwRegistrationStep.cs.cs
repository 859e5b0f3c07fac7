/*
 * Offers gateway registration in assistance mode. RegisterGateway opens the registration step and
 * carries this step's gateway serial over to it, while Next aborts the whole wizard.
 */
using System.Threading.Tasks;
using UtilsLite.Wizards; 
using UtilsLite.Patterns.Mvvm; 

namespace BrineNex.Mobile.WiFiConfiguration.Wizards {

	public class AssistanceAskGwRegistrationStep : WorkerWizStepBase<AssistanceAskGwRegistrationStep.StepModel> {

		public AssistanceAskGwRegistrationStep() : base(0) { }


		protected override void _OnTimeout() {}

		protected override async Task _PerformWork() {}

		protected override void _AddTargets(TargetsBuilder targets) {
			targets.Add<AssistanceGatewayRegistrationStep>();
		}
		
		protected override void _Initialize(StepModel model) {

			model.Command(x => x.RegisterGateway).AlwaysEnabled().Execute(x => {
				var step = new AssistanceGatewayRegistrationStep();
				// Copies the serial into the new step's model before navigating, so the next step
				// starts with the serial filled in.
				step.Model.GatewaySerial.Value = model.GatewaySerial.Value;
				_GoTo(step);
			});

			model.Command(x => x.Next).AlwaysEnabled().Execute(x => { Wizard._.Abort(); });
		}


		public class StepModel : WizStepModel, IWizStepModelWithSerial {

			public ObservablePropertyEx<string> GatewaySerial { get; protected set; }

			public IMvvmCommand RegisterGateway { get; private set; }
			
		}
	}
}
