/*
 * Triggers a data load through _LoadDataIfExpired each time the view model's active flag changes
 * to true.
 */
using BrineNex.Common.Communications;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using UtilsLite;

namespace BrineNex.Mobile.Presentation.Heating
{
    public partial class HomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
    {
        private void _OnIsActiveChanged(object sender, Observable<bool>.ChangedEventArgs e)
        {
            // A change to false does nothing, so going inactive never starts or cancels a load.
            if (e.NewValue)
            {
                _LoadDataIfExpired();
            }
        }
    }
}
