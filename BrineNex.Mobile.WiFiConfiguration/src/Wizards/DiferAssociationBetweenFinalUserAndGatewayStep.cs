/*
 * Ends the Difer association branch. It holds the gateway serial that
 * ConfigureHomeKitAccessoryStep sets, or the cleaned MAC address when no serial was found. The
 * step registers no further targets, and its always-enabled Next command completes the wizard
 * through _Finish.
 */
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
/// <summary>
/// Wizard step she sa szabludi pri konfiguraciji produkta.
/// </summary>
    public class DiferAssociationBetweenFinalUserAndGatewayStep: WizStepBase<DiferAssociationBetweenFinalUserAndGatewayStep.StepModel>
    {
        protected override void _AddTargets(TargetsBuilder targets)
        {
        }

        protected override void _Initialize(StepModel model)
        {
            model.Command(x => x.Next).AlwaysEnabled().Execute(_Next);
        }

        private void _Next(object[] obj)
        {
            _Finish();
        }

        public class StepModel: WizStepModel
        {
            public ObservableProperty<string> GatewaySerial { get; protected set; }
        }
    }
}
