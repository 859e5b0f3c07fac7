/*
 * Builds fixed weekly plans that use only temperature id 1: AlwaysOn adds one 00:00-00:00 entry
 * per day, and the others give Sunday, Monday to Thursday, Friday and Saturday separate times.
 * Each builder creates the WeeklyPlan and fills it day by day through the indexer, all under an
 * invariant-culture scope. Create maps a scenario id to its builder.
 */
using System;
using System.Collections.Generic;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Globalization;

namespace BrineNex.Common.TimeProg {
    public class StandardScenarioFactory {
        public static WeeklyPlan CreateAlwaysOn() {
            using (new CultureScope(System.Globalization.CultureInfo.InvariantCulture)) {
                var w = new WeeklyPlan((IEnumerable<int>)null, 0, decimal.Zero, decimal.Zero);

                foreach (var day in EnumHelper<DayOfWeek>.Values) {
                    w[day].Add("00:00", "00:00", 1);
                }

                return w;
            }
        }

        public static WeeklyPlan CreateNoLunch() {
            using (new CultureScope(System.Globalization.CultureInfo.InvariantCulture)) {
                var w = new WeeklyPlan((IEnumerable<int>)null, 0, decimal.Zero, decimal.Zero);

                w[DayOfWeek.Sunday].Add("08:00", "22:00", 1);
                // DayOfWeek runs from Sunday = 0 to Saturday = 6, so this loop covers Monday to
                // Thursday, and Friday and Saturday are added separately below.
                for (var day = DayOfWeek.Monday; day < DayOfWeek.Friday; day++) {
                    w[day].Add("06:00", "08:00", 1);
                    w[day].Add("16:00", "22:00", 1);
                }
                // Friday's evening slice runs to 23:00, later than the 22:00 used Monday to
                // Thursday.
                w[DayOfWeek.Friday].Add("06:00", "08:00", 1);
                w[DayOfWeek.Friday].Add("15:00", "23:00", 1);
                w[DayOfWeek.Saturday].Add("07:00", "23:30", 1);

                return w;
            }
        }

        public static WeeklyPlan CreateMidday() {
            using (new CultureScope(System.Globalization.CultureInfo.InvariantCulture)) {
                var w = new WeeklyPlan((IEnumerable<int>)null, 0, decimal.Zero, decimal.Zero);

                w[DayOfWeek.Sunday].Add("07:00", "22:00", 1);
                for (var day = DayOfWeek.Monday; day < DayOfWeek.Friday; day++) {
                    w[day].Add("06:00", "08:00", 1);
                    // Monday to Thursday get three slices here: morning, midday and evening.
                    w[day].Add("11:30", "13:00", 1);
                    w[day].Add("17:00", "22:00", 1);
                }
                w[DayOfWeek.Friday].Add("06:00", "08:00", 1);
                // On Friday the midday slice runs on through the evening, from 11:30 to 23:00,
                // with no gap.
                w[DayOfWeek.Friday].Add("11:30", "23:00", 1);
                w[DayOfWeek.Saturday].Add("06:00", "23:00", 1);

                return w;
            }
        }

        public static WeeklyPlan CreateFamily() {
            using (new CultureScope(System.Globalization.CultureInfo.InvariantCulture)) {
                var w = new WeeklyPlan((IEnumerable<int>)null, 0, decimal.Zero, decimal.Zero);

                w[DayOfWeek.Sunday].Add("07:00", "22:00", 1);
                for (var day = DayOfWeek.Monday; day < DayOfWeek.Friday; day++) {
                    // Weekdays get one continuous slice rather than separate morning and evening
                    // ones.
                    w[day].Add("05:30", "22:00", 1);
                }
                w[DayOfWeek.Friday].Add("05:30", "23:00", 1);
                w[DayOfWeek.Saturday].Add("06:30", "23:00", 1);

                return w;
            }
        }

        public static WeeklyPlan Create(eScenarioId scenarioId) {
            switch (scenarioId) {
                case eScenarioId.Family:
                    return CreateFamily();
                case eScenarioId.NoLunch:
                    return CreateNoLunch();
                case eScenarioId.Midday:
                    return CreateMidday();
                case eScenarioId.AlwaysOn:
                    return CreateAlwaysOn();
                default:
                    // Ids not listed in this switch throw instead of falling back to a default
                    // plan.
                    throw new ArgumentOutOfRangeException(nameof(scenarioId));
            }
        }
    }
}
