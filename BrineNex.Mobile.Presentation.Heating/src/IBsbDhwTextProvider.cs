/*
 * Supplies on, off and eco mode labels plus temperature validation and hint texts for Bsb Dhw
 * settings.
 */
namespace BrineNex.Mobile.Presentation.Heating {

    public interface IBsbDhwTextProvider {
        string OnMode { get; }
        string OffMode { get; }
        string EcoMode { get; }
        string MsgReducedTempMustBeLowerThanComfortTemp { get; }
        string MsgTempWillBeShownOutsideGreenMode { get; }
    }
}
