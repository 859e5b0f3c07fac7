using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Common;
using BrineNex.Common.Communications.Models;


namespace BrineNex.Mobile.Presentation.Heating {
    /// <summary>
    /// Icon shown next to the knob for the current heating or cooling activity.
    /// </summary>
    public enum FanFlameIconEnum {
        None,
        Flame,
        FanHeating,
        FanCooling
    }

    /// <summary>
    /// What the knob handler shows in its centre.
    /// </summary>
    public enum KnobHandlerState { None, Arrow, Text, OffsetText }
}
