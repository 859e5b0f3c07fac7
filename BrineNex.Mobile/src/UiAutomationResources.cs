namespace BrineNex.Mobile
{
    /// <summary>
    /// Content descriptions that UI automation finds the home views by (a resource table of
    /// strings; as with the app's other resources here, each text is its resource name).
    /// </summary>
    public static class UiAutomationResources
    {
        public static string Home_fan_icon => nameof(Home_fan_icon);
        public static string Home_flame_icon => nameof(Home_flame_icon);
        public static string Home_knob_cooling_text => nameof(Home_knob_cooling_text);
        public static string Home_knob_heating_text => nameof(Home_knob_heating_text);
        public static string Home_knob_radiator_icon => nameof(Home_knob_radiator_icon);
        public static string Home_knob_snowflakes_icon => nameof(Home_knob_snowflakes_icon);
    }
}
