/*
 * Supplies Slp Dhw texts checking reduced against comfort temperature, and hints about
 * temperatures shown outside green mode.
 */
namespace BrineNex.Mobile.Presentation.Heating {
    
    public interface ISlpDhwTextProvider { 
        string MsgReducedTempMustBeLowerThanComfortTemp { get; }
        string MsgComfortTempMustBeHigherThanReducedTemp { get; }
        string MsgTempWillBeShownOutsideGreenMode { get; }
        string MsgDoubleTempWillBeShownOutsideGreenMode { get; }
    }
}
