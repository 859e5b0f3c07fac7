/*
 * Supplies the localized names of the four built-in weekly-programme scenarios from application
 * string resources, reading them again on every property access.
 */
using Android.App;
using BrineNex.Mobile.Presentation.Heating;

namespace BrineNex.Mobile.Infrastructure
{
    public class WeeklyProgTextProvider : IWeeklyProgTextProvider
    {
        public string AlwaysOnScenario => Application.Context.Resources.GetString(Resource.String.const_AlwaysOnScenario);
        public string FamilyScenario => Application.Context.Resources.GetString(Resource.String.const_FamilyScenario);
        public string MiddayScenario => Application.Context.Resources.GetString(Resource.String.const_MiddayScenario);
        public string NoLunchScenario => Application.Context.Resources.GetString(Resource.String.const_NoLunchScenario);
    }
}
