/*
 * Supplies the display names of the four weekly program scenarios.
 */
namespace BrineNex.Mobile.Presentation.Heating {
    
    public interface IWeeklyProgTextProvider { 
        string AlwaysOnScenario { get; }
        string FamilyScenario { get; }
        string MiddayScenario { get; }
        string NoLunchScenario { get; }
    }
}
