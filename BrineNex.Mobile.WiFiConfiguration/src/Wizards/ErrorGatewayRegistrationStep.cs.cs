 /*
  * Shows a gateway registration failure and lets the user only restart the wizard, with back
  * navigation disabled. The model turns a numeric failure code into a readable name for display.
  */
 using System.Threading.Tasks;
using UtilsLite.Wizards; 
using UtilsLite.Patterns.Mvvm; 

namespace BrineNex.Mobile.WiFiConfiguration.Wizards {

	public class ErrorGatewayRegistrationStep : WorkerWizStepBase<ErrorGatewayRegistrationStep.StepModel> {

		public ErrorGatewayRegistrationStep() : base(0) { }


		protected override void _OnTimeout() {}

		protected override async Task _PerformWork() {}

		protected override void _AddTargets(TargetsBuilder targets) {
			targets.Add<AddProductStep>();
		}
		
		protected override void _Initialize(StepModel model) {
			model.Command(x => x.Next).AlwaysEnabled().Execute(x => { Wizard._.Restart(); });
		}


		public override bool IsBackAllowed() {
			return false;
		}

		public class StepModel : WizStepModel {

			public int FailureReason { get; set; }
			/// <summary>
			/// Maps known codes to names and falls back to the number as text; for example 605
			/// gives GatewayAlreadyRegistered, both 0 and 504 give Timeout, and 700 gives "700".
			/// </summary>
			public string FailureReasonStr {
				get {
					switch(FailureReason) {
						case 0:
							return "Timeout";
						case 502:
							return "ServerError";
						case 504:
							return "Timeout";
						case 601:
							return "CannotGetFirstActivationNotification";
						case 602:
							return "FirstActivationNotificationNotFound";
						case 603:
							return "CannotChangeGatewayTelemanagementState";
						case 604:
							return "CannotDeleteFirstActivationNotification";
						case 605:
							return "GatewayAlreadyRegistered";
						case 606:
							return "CannotWriteTimeZone";
						default:
							return FailureReason.ToString();
					}
				}
			}
		}
	}
}
