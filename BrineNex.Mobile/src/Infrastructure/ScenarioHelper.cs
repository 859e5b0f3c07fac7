/*
 * Turns scenarios into display labels and content descriptions. User-defined scenarios keep their
 * own names, while built-in ones are looked up by reserved name.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Infrastructure
{
    public static class ScenarioHelper
    {
        public static string NameAsLabel(this Scenario scenario)
        {
            if (scenario.UserDefined)
                return scenario.Name;

            // A new provider is created on every call, and it reads localized strings from
            // application resources.
            var textProvider = new WeeklyProgTextProvider();

            switch (scenario.Name)
            {
                case "__AlwaysOn__":
                    return textProvider.AlwaysOnScenario;
                case "__Family__":
                    return textProvider.FamilyScenario;
                case "__Midday__":
                    return textProvider.MiddayScenario;
                case "__NoLunch__":
                    return textProvider.NoLunchScenario;
                default:
                    // A built-in scenario with an unknown name falls back to its raw name.
                    return scenario.Name;
            }
        }

        public static string NameAsContentDesc(this Scenario scenario)
        {
            if (scenario.UserDefined)
                return scenario.Name;

            switch (scenario.Name)
            {
                case "__AlwaysOn__":
                    return "scenario-always-active";
                case "__Family__":
                    return "scenario-family";
                case "__Midday__":
                    return "scenario-lunch";
                case "__NoLunch__":
                    return "scenario-no-launch";
                default:
                    // Here, unlike NameAsLabel, an unknown built-in name gives an empty
                    // description.
                    return string.Empty;
            }
        }
    }
}
