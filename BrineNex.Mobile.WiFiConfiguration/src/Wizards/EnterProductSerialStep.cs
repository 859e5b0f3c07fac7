/*
 * Wizard step that collects a gateway serial number, validates it and hands it to the next step.
 * The Next command calls Validate, which runs the model's validation and shows any error texts in
 * the user message, or clears that message on success. After a successful check, the serial is
 * copied into a new plant-data step when NoMap is set, and otherwise into a plant-registration
 * step.
 */
using System.Threading.Tasks;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class EnterProductSerialStep : WorkerWizStepBase<EnterProductSerialStep.StepModel>
    {
        public class StepModel : WizStepModel, IWizStepModelWithSerial
        {
            public ObservablePropertyEx<string> GatewaySerial { get; protected set; }
            public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();
            public bool NoMap { get; set; }

            /// <summary>
            /// Sets the localized error text on GatewaySerial only when the validator rejects it; a
            /// valid serial leaves the error text untouched here.
            /// </summary>
            protected override void _DoValidate()
            {
                if (!GwSerialNumberValidator.IsValid(GatewaySerial))
                    GatewaySerial.ErrorText.Value = TextProvider._.GatewaySerialIsInvalid;
            }
        }

        public EnterProductSerialStep() : base(0) {}

        protected override void _OnTimeout()
        {
        }

        protected override async Task _PerformWork()
        {
        }

        protected override void _AddTargets(TargetsBuilder targets)
        {
            targets.Add<EnterPlantRegistrationStep>();
            targets.Add<EnterPlantDataStep>();
        }

        protected override void _Initialize(StepModel model)
        {
            model.Command(x => x.Next)
                .AlwaysEnabled()
                .Execute(x =>
                {
                    if (Validate())
                    {
                        if (Model.NoMap)
                        {
                            var nextStep = new EnterPlantDataStep();

                            // The serial is copied into the new step's model before _GoTo, so the
                            // next step already holds it when it starts.
                            nextStep.Model.GatewaySerial.Value = model.GatewaySerial;

                            _GoTo(nextStep);
                        }
                        else
                        {
                            var nextStep = new EnterPlantRegistrationStep();

                            nextStep.Model.GatewaySerial.Value = model.GatewaySerial;

                            _GoTo(nextStep);
                        }
                    }
                });
        }

        public bool Validate()
        {
            // Model.Validate drives _DoValidate, whose error text AnyError then checks.
            Model.Validate();

            if (Model.AnyError())
            {
                // Errors are joined with "\r\n", so two failures appear as two separate lines in
                // the one user message.
                var errorStr = Model.Errors().Values.ToCommaSeparatedString("\r\n");

                ObservablePropertyHelper.Show(Model.UserMessage, errorStr);

                return false;
            }

            // Clearing the message on success removes an error text left over from an earlier
            // failed attempt.
            Model.UserMessage.Value = null;

            return true;
        }
    }
}
