/*
 * Year-period variant of the stacked-column consumption chart model: it fixes the period to a year
 * and passes the chosen energy type through to the base class.
 */
using BrineNex.Common.Communications;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
    public class YearOverviewViewModel : StackedColumnsViewModel
    {
        public YearOverviewViewModel(eEnergy energy)
            : base(energy, eChartPeriod.Year)
        {
        }
    }
}
