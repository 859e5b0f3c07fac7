/*
 * Offers two ways forward before the access-point search. Next always opens a new
 * ScanningForApStep for the automatic scan, and ManualConnection always opens ManualConnectAPStep.
 * The step does no background work of its own, and these two destinations are exactly the targets
 * it registers.
 */
using System.Threading.Tasks;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class StartScanForApStep : WorkerWizStepBase<StartScanForApStep.StepModel>
    {
        public class StepModel : WizStepModel
        {
            public IMvvmCommand ManualConnection { get; set; }
        }

        public StartScanForApStep()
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
            targets.Add<ScanningForApStep>();
            targets.Add<ManualConnectAPStep>();
        }

        protected override void _Initialize(StepModel model)
        {
            model.Command(x => x.Next)
                .AlwaysEnabled()
                .Execute(x => _GoTo(new ScanningForApStep()));
            // Both commands are always enabled, so neither choice waits on any condition.
            model.Command(x=>x.ManualConnection)
                .AlwaysEnabled()
                .Execute(x => _GoTo(new ManualConnectAPStep()));
        }
    }
}
