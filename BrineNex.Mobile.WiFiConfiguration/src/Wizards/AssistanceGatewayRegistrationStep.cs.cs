/*
 * Last step of assistance registration: it declares no targets, Next finishes the wizard, Retry
 * restarts it, and going back is disallowed.
 */
using System.Threading.Tasks;
using UtilsLite.Wizards; 
using UtilsLite.Patterns.Mvvm; 

namespace BrineNex.Mobile.WiFiConfiguration.Wizards {
	public class AssistanceGatewayRegistrationStep : WorkerWizStepBase<AssistanceGatewayRegistrationStep.StepModel> {

		public AssistanceGatewayRegistrationStep() : base(0) { }


		protected override void _OnTimeout() {}

		protected override async Task _PerformWork() {}

		protected override void _AddTargets(TargetsBuilder targets) {}

		protected override void _Initialize(StepModel model) {
			model.Command(x => x.Next).AlwaysEnabled().Execute(x => { _Finish(); });
			model.Command(x => x.Retry).AlwaysEnabled().Execute(x => { Wizard._.Restart(); });
		}


		/// <summary>
		/// Returning false blocks backward navigation, so the user can only finish or restart.
		/// </summary>
		public override bool IsBackAllowed() {
			return false;
		}


		public class StepModel : WizStepModel, IWizStepModelWithSerial {
			public IMvvmCommand Retry { get; private set; }
			public ObservablePropertyEx<string> GatewaySerial { get; protected set; }
		}
	}
}
