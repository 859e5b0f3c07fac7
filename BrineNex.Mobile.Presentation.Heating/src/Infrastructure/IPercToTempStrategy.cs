/*
 * Defines a two-way conversion between a temperature and a percentage. The context supplies the
 * temperature range, whether virtual zones exist, heating or cooling mode, and whether Celsius is
 * in use.
 */
using System;
using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Presentation.Heating.Infrastructure {
    public interface IPercToTempStrategyContext {
        Range<Decimal> Range { get; }
        Boolean HasVirtualZones { get; }
        Boolean IsCooling { get; }
        Boolean IsHeating { get; }
        Boolean IsCelsius { get; }
    }

    public interface IPercToTempStrategy {
        Double ToPerc(Double temp, IPercToTempStrategyContext context);
        Double ToTemp(Double perc, IPercToTempStrategyContext context);
    }
}
