namespace BrineNex.Mobile.Presentation.Heating.JsModels
{
    /// <summary>
    /// Values start at 1, so a default of zero matches neither mode.
    /// </summary>
    public enum eMode {
        TempRange = 1,
        ComfortOrReduced = 2
    }
}
