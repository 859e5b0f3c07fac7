/*
 * Supplies home-screen texts: temperature limit messages, mode-activation notices, a set-point
 * prompt, and notices that the power option was switched on or off.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Presentation.Heating {

    /// <summary>
    /// The Obsolete attribute makes the compiler warn at each use of this interface without
    /// stopping the build.
    /// </summary>
    [System.Obsolete("Should be removed")]
    public interface IHomeTextProvider {
        string MsgTemperatureCannotBeLessThanFormatted { get; }
        string MsgTemperatureCannotBeGreaterThanFormatted { get; }
        string MsgTemperatureMustBeChangedInTimeProgScreen { get; }
        string MsgProgramModeActivated { get; }
        string MsgEcoModeActivated { get; }
        string MsgManualModeActivated { get; }
        string MsgSetTheSetPoints { get; }
        string MsgPowerOptionActivated { get; }
        string MsgPowerOptionDeactivated { get; }
    }
}
