/*
 * Checks that the bus-value converters round-trip temperature and pressure tenths between metric
 * and US customary, that measurement-system text is read despite padding and capitals, and that
 * unknown text gives no value.
 */
using BrineNex.Common.UnitOfMeasures;
using Xunit;

namespace BrineNex.Tests.P004_UnitOfMeasures
{
    public class UnitOfMeasuresTests
    {
        // Bus values are in tenths: 20.0 °C is 68.0 °F, 1.5 bar is 21.8 psi.
        [Theory]
        [InlineData("temperature", 200, 680)]
        [InlineData("pressure", 15, 218)]
        public void ValueConvertedToTheUsersSystemAndBack(string kind, int metric, int usCustomary)
        {
            var converter = kind == "temperature" ? BusValueConverter.Temperature : BusValueConverter.Pressure;
            // The text " US ", with padding and capitals, still parses to US customary, and its
            // short string back is "us".
            var system = MeasurementSystemHelper.FromShortString(" US ").Value;

            var shown = converter.ToMeasurementSystem(metric, system, false, null);

            Assert.Equal(eMeasurementSystem.UsCustomary, system);
            Assert.Equal(usCustomary, shown);
            Assert.Equal(metric, converter.FromMeasurementSystem(shown, system, false, null));
            Assert.Equal("us", system.ToShortString());
        }

        [Fact]
        public void UnknownSystemTextGivesNoneAndSentinelsPassUnconverted()
        {
            Assert.False(MeasurementSystemHelper.FromShortString("imperial").IsDefined);
            // With the third argument true, int.MaxValue comes back unchanged instead of scaled.
            Assert.Equal(int.MaxValue, BusValueConverter.Temperature.ToMeasurementSystem(int.MaxValue, eMeasurementSystem.UsCustomary, true, null));
        }
    }
}
