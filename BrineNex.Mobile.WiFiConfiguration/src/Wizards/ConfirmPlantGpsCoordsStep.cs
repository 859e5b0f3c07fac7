/*
 * Lets the user review and complete a gateway's plant location, address and nickname, then moves
 * on to the gateway registration step. The model holds the serial, coordinates, address parts and
 * nickname as observable properties. Initialization binds the Next and Back commands and keeps
 * Admin1, Admin2 and City visible only while they hold non-blank text. Pressing Next runs
 * Validate, which applies the model's validation rules, shows every error text as one warning and
 * blocks navigation on failure. Going back is allowed and is delegated to the wizard's own Back
 * command.
 */
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards {
	//======================================================================================================================
	public class ConfirmPlantGpsCoordsStep : WizStepBase<ConfirmPlantGpsCoordsStep.StepModel>, IValidatableWizStep {
		//==================================================================================================================
		#region StepModel
		public class StepModel : WizStepModel, IWizStepModelWithSerial {
			/// <summary>
			/// Supplies the error texts that _DoValidate assigns to failing properties.
			/// </summary>
			public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();
			//==============================================================================================================
			#region GatewaySerial (WmProperty)
			public ObservablePropertyEx<string> GatewaySerial { get; protected set; }
			#endregion
			//==============================================================================================================
			#region GatewaySerialEditable (WmProperty)
			public ObservableProperty<bool> GatewaySerialEditable { get; protected set; }
			#endregion
			//==============================================================================================================
			#region Longitude (WmProperty)
			public ObservablePropertyEx<double?> Longitude { get; set; }
			#endregion
			//==============================================================================================================
			#region Latitude (WmProperty)
			public ObservablePropertyEx<double?> Latitude { get; set; }
			#endregion
			//==============================================================================================================
			#region Country (WmProperty)
			public ObservablePropertyEx<string> Country { get; set; }
			#endregion
			//==============================================================================================================
			#region Admin1 (WmProperty)
			public ObservablePropertyEx<string> Admin1 { get; set; }
			#endregion
			//==============================================================================================================
			#region Admin2 (WmProperty)
			public ObservablePropertyEx<string> Admin2 { get; set; }
			#endregion
			//==============================================================================================================
			#region City (WmProperty)
			public ObservablePropertyEx<string> City { get; set; }
			#endregion
			//==============================================================================================================
			#region PostalCode (WmProperty)
			public ObservablePropertyEx<string> PostalCode { get; set; }
			#endregion
			//==============================================================================================================
			#region Street (WmProperty)
			public ObservablePropertyEx<string> Street { get; set; }
			#endregion
			//==============================================================================================================
			#region Nickname (WmProperty)
			public ObservablePropertyEx<string> Nickname { get; set; }
			#endregion
			//==============================================================================================================
			#region Back (MvvmCommand)
			public IMvvmCommand Back { get; protected set; }
			#endregion
			//==============================================================================================================
			public bool StreetRequired { get; set; }
			public bool CityRequired { get; set; }
			//==============================================================================================================
			protected override void _DoValidate() {
				// Each failing rule sets that property's ErrorText and validation carries on, so
				// several errors can be reported in one pass; only the serial, nickname and street
				// are checked here.
				if(!GwSerialNumberValidator.IsValid(GatewaySerial)) {
					GatewaySerial.ErrorText.Value = TextProvider._.GatewaySerialIsInvalid;
				}
				if(Nickname.IsNullOrBlank(true)) {
					Nickname.ErrorText.Value = TextProvider._.NicknameIsMandatory;
				}
				// Street is checked unconditionally, so a blank street fails validation even when
				// every other address part is filled.
				if(Street.IsNullOrBlank(true)) {
					Street.ErrorText.Value = TextProvider._.AddressIsMandatory;
				}
			}
		}
		#endregion
		//==================================================================================================================
		#region _Initialize
		protected override void _Initialize(StepModel model) {
			// Next's enabled state is re-evaluated through _NextEnabled whenever any of the listed
			// properties changes.
			model.Command(x => x.Next).DependsOn(x => x.GatewaySerial).DependsOn(x => x.Nickname).DependsOn(x => x.Longitude).DependsOn(x => x.Latitude).
				DependsOn(x => x.Country).DependsOn(x => x.Admin1).DependsOn(x => x.Admin2).DependsOn(x => x.City).DependsOn(x => x.PostalCode).DependsOn(x => x.Street).
				Enabled(_NextEnabled).Execute(_Next);
			// Admin1 is hidden while it is null or blank; Evaluate applies the rule once right
			// away, so the starting visibility matches values already set, e.g. an Admin1 of ""
			// starts hidden.
			model.Compute(x => x.Admin1.IsVisible).DependsOn(x => x.Admin1).Apply(m => !((string)m.Admin1).IsNullOrBlank(true)).Evaluate();
			model.Compute(x => x.Admin2.IsVisible).DependsOn(x => x.Admin2).Apply(m => !((string)m.Admin2).IsNullOrBlank(true)).Evaluate();
			model.Compute(x => x.City.IsVisible).DependsOn(x => x.City).Apply(m => !((string)m.City).IsNullOrBlank(true)).Evaluate();
			model.Command(x => x.Back).AlwaysEnabled().Execute(_Back);
		}

		private void _Back(object[] obj) {
			Wizard.Value.Back.Execute();
		}
		/// <summary>
		/// Always returns true, so Next stays enabled and invalid input is reported only when Next
		/// is pressed, through Validate.
		/// </summary>
		private bool _NextEnabled(StepModel model) {
			return true;
		}
		private void _Next(object[] args) {
			if(!Validate()) {
				// On failure only the properties that carry errors are marked dirty, and the
				// wizard stays on this step.
				Model.MarkPropertiesHavingErrorAsDirty();
				return;
			}
			_GoTo(new GatewayRegistrationStep(true));
		}
		#endregion
		//==================================================================================================================
		#region Validate
		public bool Validate() {
			// Runs model validation first, so that AnyError and Errors below reflect the current
			// values.
			Model.Validate();
			if(Model.AnyError()) {
				// All error texts are joined into one message, with "\r\n" given as the separator
				// so each error sits on its own line.
				var generalErrDesc = Model.Errors().Values.ToCommaSeparatedString("\r\n");
				ObservablePropertyHelper.Show(Model.UserMessage, generalErrDesc, UserMessage.eIcon.Warning);
				return false;
			}
			// Clears any warning left over from an earlier failed attempt.
			Model.UserMessage.Value = null;
			return true;
		}
		#endregion
		//==================================================================================================================
		protected override void _AddTargets(TargetsBuilder targets) { targets.Add<GatewayRegistrationStep>(); }
		/// <summary>
		/// Unlike the association confirmation step, going back is allowed here.
		/// </summary>
		public override bool IsBackAllowed() { return true; }
	}
}
