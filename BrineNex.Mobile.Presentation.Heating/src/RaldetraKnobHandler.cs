/*
 * Declares icon and knob-state enums. In both, the values run upward from 0 without gaps, so the
 * explicit numbers only repeat the implicit sequence.
 */
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Common;
using BrineNex.Common.Communications.Models;


namespace BrineNex.Mobile.Presentation.Heating {
    public enum FanFlameIconEnum {
        None,
        Flame,
        FanHeating,
        FanCooling,
        /// <summary>
        /// FanCooling is implicitly 3, so Cooling = 4 continues the sequence.
        /// </summary>
        Cooling = 4,
        Fan = 5,
        FanIcon = 6,
        FlameHeating = 7,
        FlameIcon = 8,
        HeatingCoolingIcon = 9,
        Hidden = 10,
        HotWater = 11,
        OffButton = 12,
    }

    public enum KnobHandlerState { None, Arrow, Text, OffsetText, Center = 4, Disabled = 5, Squared = 6, CoolTemperature = 7, Temperature = 8, }
}
