/*
 * Wizard step that declares no successor targets and binds nothing in its empty model during
 * initialisation.
 */
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class NotInListStep : WizStepBase<NotInListStep.StepModel>
    {
        protected override void _AddTargets(WizStepBase<StepModel>.TargetsBuilder targets)
        {
        }

        protected override void _Initialize(StepModel model)
        {
        }

        public class StepModel : WizStepModel
        {
        }
    }
}
