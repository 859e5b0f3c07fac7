/*
 * Declares the byte-backed enums the consumption charts use for view mode, period, energy kind and
 * series. Members after the first few carry explicit values that continue the implicit count, and
 * byte limits every value to 255.
 */
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions {
    /// <summary>
    /// Energy is 0 and Currency is 1 implicitly, so AsPrice = 2 follows on without a gap.
    /// </summary>
    public enum eViewMode : byte { Energy, Currency, AsPrice = 2, Cost = 3, Horizontal = 4, KWh = 5, PageSlider = 6, Vertical = 7, }
    /// <summary>
    /// Year, Month and Day take 0 to 2, and AMonth continues the numbering explicitly at 3.
    /// </summary>
    public enum eChartPeriod : byte { Year, Month, Day, AMonth = 3, AYear = 4, DayOfWeek = 5, FullWeek = 6, LastYear = 7, Monthly = 8, SevenDays = 9, Yearly = 10, }
    /// <summary>
    /// Values start at 1, so the default 0 matches no member.
    /// </summary>
    public enum eEnergy : byte { ConsumedGas = 1, ConsumedElectricity, ProducedSolar, VmcElectricity, All = 5, Ch = 6, Dhw = 7, Distance = 8, Elec = 9, Electric = 10, ElectricHp = 11, Electricity = 12, EnergyTotal = 13, EnergyTotalCheckBox = 14, GAS = 15, Gas = 16, Oil = 17, Pellet = 18, Recovery = 19, SOLAR = 20, Solar = 21, ThermalCH = 22, ThermalDHW = 23, VMC = 24, WATER = 25, Water = 26, }
    /// <summary>
    /// Series shown in the consumption chart.
    /// </summary>
    public enum eChartSeries : byte { Ch, Dhw, Cool, Solar, RoomTemp, Appliances = 5, CH2 = 6, Day = 7, Month = 8, OutdoorElectricity = 9, OutdoorGas = 10, Produced = 11, Setpoint = 12, Week_0 = 13, Week_1 = 14, Week_2 = 15, Week_3 = 16, }
}
