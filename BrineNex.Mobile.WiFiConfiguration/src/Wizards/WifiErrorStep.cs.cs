/*
 * Shows a Wi-Fi error during setup. The model carries which flow step failed and whether it was a
 * connection error. Next restarts the wizard, and back navigation is disabled.
 */
using System.Threading.Tasks;
using UtilsLite.Wizards;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards {

	public class WifiErrorStep : WorkerWizStepBase<WifiErrorStep.StepModel> {

		public WifiErrorStep() : base(0) { }


		protected override void _OnTimeout() {}

		protected override async Task _PerformWork() {}

		protected override void _AddTargets(TargetsBuilder targets) {
			targets.Add<AddProductStep>();
			targets.Add<WifiErrorStep>();
			targets.Add<EnterPlantRegistrationStep>();
		}
		
		protected override void _Initialize(StepModel model) {
			model.Command(x => x.Next).AlwaysEnabled().Execute(x => { Wizard._.Restart(); });
		}


		public override bool IsBackAllowed() {
			return false;
		}


		public class StepModel : WizStepModel {

			/// <summary>
			/// Holds a flow step number such as eStep.SsidNotFound, which is 4.
			/// </summary>
			public ObservableProperty<int> Step { get; set; }

			public bool IsConnectingError { get; set; }
		}

		/// <summary>
		/// Numbers of the flow steps that can fail, as shown in "step N of 6".
		/// </summary>
		public static class eStep {
			public const int SsidNotFound = 4;
		}
	}
}
