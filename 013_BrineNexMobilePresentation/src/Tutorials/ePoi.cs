namespace BrineNex.Mobile.Presentation.Tutorials
{
    /// <summary>
    /// Members have implicit values by order, so inserting one in the middle shifts the values of
    /// all later ones.
    /// </summary>
    public enum ePoi
    {
        ZoneNumber,
        BurgerMenu,
        SetZoneOff,
        Knob,
        ZoneTabs,
        Scenario,
        Temperature,
        SmartProg,
        CopyTimeProg,
        Add,
        Remove,
        Fireplace,
        KnobCircle,
        TrendsCenter,
        TrendsLabel,
        TrendsLeftArrow,
        TrendsRightArrow,
        TrendsSwitchEnd,
        TrendsSwitchStart,
        TrendsSpinnerStart,
        TrendsSpinnerEnd,
        TrendsSpinnerButton
    }
}
