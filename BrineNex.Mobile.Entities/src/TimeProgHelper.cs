using System;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities.Repos;


namespace BrineNex.Mobile.Entities
{

    public static class TimeProgHelper
    {

        /// <summary>
        /// If needed, adapts itself for a plant having remote sensors.
        /// We need to do it because android devices store temp bounds
        /// as boundaries of a [0..51] scale, while iphone works with temp bounds
        /// as boundaries of a [10..31] scale, so, temprange mismatch
        /// must be fixed otherwise would generate false timeprog-changed events.
        /// </summary>
        public static TimeProg FixExtendedWeeklyPlanIfNeeded(this TimeProg self, IDatabase database)
        {
            Check.That<PreCondition>()
                 .WithId("171127092357").IsNotNull(self)
                 .WithId("171128121235").IsNotNull(database);

            // Only extended weekly plans carry a temperature range that needs inflating; any other
            // plan is returned unchanged.
            if (!self.WeeklyPlan.IsExtended)
            {
                return self;
            }
            if (self.ProgId == eProgId.Dhw)
            {
                return self;
            }
            // A prog id with no zone number has no zone comfort range to fit, so the plan is left
            // as it is.
            var zoneNumber = self.ProgId.Zone();
            if (!zoneNumber.HasValue)
            {
                return self;
            }
            var zoneData = database.ZoneData.TryGet(self.GatewayId, zoneNumber.Value);
            if (zoneData == null)
            {
                return self;
            }
            // With no plant record the bounds fall back to metric.
            var plant = database.Plants.TryGet(self.GatewayId);
            var unit = eMeasurementSystem.Metric;
            if (plant != null)
            {
                unit = plant.MeasurementSystem;
            }
            // Clamps the zone's comfort range to the plant's unit limits: 5..35 in metric, 41..95
            // otherwise. For example, a metric comfort range of 3..40 becomes 5..35.
            var lowerBound = (decimal)Math.Max(zoneData.ComfortTemp.Min, (byte)unit == (byte)eMeasurementSystem.Metric ? 5 : 41);
            var upperBound = (decimal)Math.Min(zoneData.ComfortTemp.Max, (byte)unit == (byte)eMeasurementSystem.Metric ? 35 : 95);
            var adequateWeeklyPlan = self.WeeklyPlan.InflateTempRange(lowerBound, upperBound);
            // The plan is replaced on the same instance, and that instance is returned so calls
            // can be chained.
            self.WeeklyPlan = adequateWeeklyPlan;
            return self;
        }
    }
}
