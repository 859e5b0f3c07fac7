/*
 * A wizard step that does no background work and only routes the user onward. ProductOnline goes
 * to assistance registration when IsAssistance is set, and to serial entry otherwise.
 * ConnectProduct goes to the instructions step.
 */
using System.Threading.Tasks;
using UtilsLite.Wizards; 
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards {

	public class AskIfHomeKitStep : WorkerWizStepBase<AskIfHomeKitStep.StepModel> {

		public AskIfHomeKitStep() : base(0) { }


		protected override void _OnTimeout() { }

		protected override async Task _PerformWork() { }

		/// <summary>
		/// Lists the steps this one may move to, matching the three _GoTo calls in _Initialize.
		/// </summary>
		protected override void _AddTargets(TargetsBuilder targets) {
			targets.Add<EnterProductSerialStep>();
			targets.Add<ReadInstructionsStep>();
			targets.Add<AssistanceGatewayRegistrationStep>();
		}

		protected override void _Initialize(StepModel model) {
			model.Command(x => x.ProductOnline).AlwaysEnabled().Execute(x => {
				if(model.IsAssistance) {
					_GoTo(new AssistanceGatewayRegistrationStep());
				} else {
					_GoTo(new EnterProductSerialStep());
				}
			});
			
			model.Command(x => x.ConnectProduct).AlwaysEnabled().Execute(x => {
				_GoTo(new ReadInstructionsStep());
			});
		}

		public class StepModel : WizStepModel {
			public IMvvmCommand ProductOnline { get; private set; }
			public IMvvmCommand ConnectProduct { get; private set; }
			/// <summary>
			/// Set by whoever creates the step; it defaults to false, so ProductOnline leads to
			/// serial entry unless it is set.
			/// </summary>
			public bool IsAssistance { get; set; }
		}
	}
}
