/*
 * Builds two fixed weekly plans with the same pair of temperature-1 slices on every weekday,
 * 07:00-10:00 and 18:00-21:00 for Daily, or 23:00-00:00 and 00:00-07:00 for Night. Create picks
 * one by scenario id.
 */
using System;
using System.Collections.Generic;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Globalization;

namespace BrineNex.Common.TimeProg {
    public class SlpStandardScenarioFactory {
        public static WeeklyPlan CreateDaily() {
            // The time strings are handled under the invariant culture; the scope is disposed only
            // after the plan is built and returned.
            using (new CultureScope(System.Globalization.CultureInfo.InvariantCulture)) {
                var w = new WeeklyPlan((IEnumerable<int>)null, 0, decimal.Zero, decimal.Zero);

                foreach (var day in EnumHelper<DayOfWeek>.Values) {
                    w[day].Add("07:00", "10:00", 1);
                    w[day].Add("18:00", "21:00", 1);
                }

                return w;
            }
        }

        public static WeeklyPlan CreateNight() {
            using (new CultureScope(System.Globalization.CultureInfo.InvariantCulture)) {
                var w = new WeeklyPlan((IEnumerable<int>)null, 0, decimal.Zero, decimal.Zero);

                foreach (var day in EnumHelper<DayOfWeek>.Values) {
                    // The night spans midnight, so it is written as two adds, one ending at 00:00
                    // and one starting there.
                    w[day].Add("23:00", "00:00", 1);
                    w[day].Add("00:00", "07:00", 1);
                }

                return w;
            }
        }

        public static WeeklyPlan Create(eSlpScenarioId scenarioId) {
            switch (scenarioId) {
                case eSlpScenarioId.Daily:
                    return CreateDaily();
                case eSlpScenarioId.Night:
                    return CreateNight();
                default:
                    // Any id other than Daily or Night throws, rather than returning a null or
                    // empty plan.
                    throw new ArgumentOutOfRangeException(nameof(scenarioId));
            }
        }
    }
}
