using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions {
    public enum eViewMode : byte { Energy, Currency }
    public enum eChartPeriod : byte { Year, Month, Day }
    /// <summary>
    /// Values start at 1, so the default 0 matches no member.
    /// </summary>
    public enum eEnergy : byte { ConsumedGas = 1, ConsumedElectricity, ProducedSolar, VmcElectricity }
    /// <summary>
    /// Series shown in the consumption chart.
    /// </summary>
    public enum eChartSeries : byte { Ch, Dhw, Cool, Solar, RoomTemp }
}
