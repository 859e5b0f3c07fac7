/*
 * Wizard step that offers two commands: one moves on to serial entry or, when the model's
 * assistance flag is set, to assistance gateway registration, and the other moves to reading
 * instructions. Initialization also drops any connection to the remote gateway's access point.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class AddProductStep : WorkerWizStepBase<AddProductStep.StepModel>
    {
        public class StepModel: WizStepModel
        {
            public IMvvmCommand ProductOnline { get; private set; }
            public IMvvmCommand ConnectProduct { get; private set; }
            public bool IsAssistance { get; set; }
        }

        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>(); 

        public AddProductStep() : base(0) {}

        protected override void _OnTimeout() {}

        protected override async Task _PerformWork() {}

        /// <summary>
        /// Lists the same three steps that the commands below can reach through _GoTo.
        /// </summary>
        protected override void _AddTargets(TargetsBuilder targets)
        {
            targets.Add<EnterProductSerialStep>();
            targets.Add<ReadInstructionsStep>();
            targets.Add<AssistanceGatewayRegistrationStep>();
        }

        protected override void _Initialize(StepModel model)
        {
            model.Command(x => x.ProductOnline)
                .AlwaysEnabled()
                .Execute(x =>
                {
                    // IsAssistance is read when the command runs, not when the step is
                    // initialized, so a later change to the flag still picks the branch.
                    if (model.IsAssistance)
                        _GoTo(new AssistanceGatewayRegistrationStep());
                    else
                        _GoTo(new EnterProductSerialStep());
                });

            model.Command(x => x.ConnectProduct)
                 .AlwaysEnabled()
                 .Execute(x => _GoTo(new ReadInstructionsStep()));

            // Runs every time _Initialize runs, so this step never starts while the phone is still
            // joined to the gateway's access point.
            WiFiManager._.DisconnectFromRemoteGwThermoAccessPoint();
        }
    }
}
