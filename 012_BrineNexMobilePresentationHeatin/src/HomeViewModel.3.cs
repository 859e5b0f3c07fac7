using BrineNex.Common.Communications;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Communications.Dtos;
using BrineNex.Mobile.Core.Core.Translations;
using BrineNex.Mobile.Core.Heating;
using BrineNex.Mobile.Domain.Syvono;
using BrineNex.Mobile.Domain.Notifications;
using BrineNex.Mobile.Interface;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.ModelBrowser;
using BrineNex.Mobile.Presentation.Notifications;
using BrineNex.Mobile.Presentation.Settings;
using BrineNex.Mobile.Presentation.Tutorials;
using BrineNex.Mobile.Presentation.Utilities;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using UtilsLite;
using UtilsLite.ExtensionMethods;

namespace BrineNex.Mobile.Presentation.Heating
{
    public partial class HomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
    {
        /// <summary>
        /// Handler for changes to the screen's active flag; it reacts only when the screen turns
        /// active, so deactivation never triggers a load.
        /// </summary>
        private void _OnIsActiveChanged(object sender, Observable<bool>.ChangedEventArgs e)
        {
            if (e.NewValue)
            {
                // Reloads only when the held data has expired, so a quick return to the screen
                // reuses current data instead of fetching again.
                _LoadDataIfExpired();
            }
        }
    }
}
