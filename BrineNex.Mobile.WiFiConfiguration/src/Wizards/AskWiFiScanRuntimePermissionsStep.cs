using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
	{
	public class AskWiFiScanRuntimePermissionsStep : WizStepBase<AskWiFiScanRuntimePermissionsStep.StepModel>
		{
		#region Public sub-types

		/// <summary>
		/// "new" hides the base StepModel so the step uses this type with the Ignore command.
		/// </summary>
		public new class StepModel : WizStepModel
			{
			public IMvvmCommand Ignore { get; protected set; }
			}

		#endregion

		//---------------------------------------------------------------------

		#region Overrides of WizStepBase<StepModel>

		/// <summary>
		/// Override this method in order to add accessible step choices.
		/// Add base and possibly more results to the choices builder.
		/// </summary>
		protected override void _AddTargets(TargetsBuilder targets)
			{
			// Next goes to the access point search; Ignore goes to connecting the phone by hand.
			targets.Add<SearchWiFiAccessPointStep>();
			targets.Add<ConnectAndroidPhoneToWiFiAccessPointStep>();
			}

		/// <summary>
		/// Initializes the model commands (if any)
		/// </summary>
		/// <param name="model">The actually inspected model.</param>
		protected override void _Initialize(StepModel model)
			{
			// "Ignore" command
			//
			model.Command(x => x.Ignore).AlwaysEnabled().Execute(_Ignore);

			// "Next" command
			//
			model.Command(x => x.Next).AlwaysEnabled().Execute(_Next);
			}

		private void _Next(object[] obj)
			{
			_GoTo(new SearchWiFiAccessPointStep());
			}

		private void _Ignore(object[] obj)
			{
			_GoTo(new ConnectAndroidPhoneToWiFiAccessPointStep());
			}

		#endregion
		}
	}
