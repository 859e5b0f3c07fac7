/*
 * A wizard step whose only action is moving forward. Its Next command is always enabled and
 * navigates to a new StartScanForApStep, which is also the single target it registers.
 */
using System.Threading.Tasks;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class ReadInstructionsStep : WorkerWizStepBase<ReadInstructionsStep.StepModel>
    {
        public class StepModel : WizStepModel
        {
        }

        public ReadInstructionsStep()
            : base(0)
        {
        }

        protected override void _OnTimeout()
        {
        }

        protected override async Task _PerformWork()
        {
        }

        protected override void _AddTargets(TargetsBuilder targets)
        {
            targets.Add<StartScanForApStep>();
        }

        protected override void _Initialize(StepModel model)
        {
            // A fresh StartScanForApStep is constructed on every Next press, so no state carries
            // over from an earlier visit.
            model.Command(x => x.Next)
                .AlwaysEnabled()
                .Execute(x => _GoTo(new StartScanForApStep()));
        }
    }
}
