/*
 * Checks WeeklyPlan behaviour: packing a plan and unpacking it gives an equal plan, and a packed
 * day with no slices is refused. It also checks that an overlapping slice merges same-level
 * neighbours and that widening the temperature range keeps the pilot extras.
 */
using System;
using System.Linq;
using BrineNex.Common.TimeProg;
using Xunit;

namespace BrineNex.Tests.P002_TimeProg
{
    public class TimeProgTests
    {
        [Fact]
        public void PackedWeeklyPlanUnpacksToTheSameSwitchPoints()
        {
            // The asserts below show levels as steps of 0.5 above 18: id 8 is 18 + 8 × 0.5 = 22,
            // and the 20 default is id 4, which fills Monday's gaps as T4.
            var plan = new WeeklyPlan(18m, 22m, 0.5m, 20m) { MaxDailySwitches = 6 };
            plan[DayOfWeek.Monday].Add("06:00", "08:00", 8);
            plan[DayOfWeek.Monday].Add("17:00", "22:30", 6);
            plan[DayOfWeek.Saturday].Add("07:00", "00:00", 8);

            var packed = PackedWeeklyPlan.FromWeeklyPlan(plan);
            var unpacked = packed.ToWeeklyPlan();

            // Days with equal plans share one packed entry: Monday, Saturday and the five others.
            Assert.Equal(3, packed.DailyPlans.Count);
            Assert.Equal(plan, unpacked);
            Assert.Equal(new[] { "00:00 - 06:00 T4", "06:00 - 08:00 T8", "08:00 - 17:00 T4", "17:00 - 22:30 T6", "22:30 - 00:00 T4" },
                unpacked[DayOfWeek.Monday].Slices.Select(s => s.ToString()));
            Assert.Equal(22m, unpacked.Convert.FromId(8));
            Assert.Equal(20m, unpacked.DefaultTemperature());
        }

        [Fact]
        public void PackedDayWithoutSlicesIsRefused()
        {
            var packed = PackedWeeklyPlan.FromWeeklyPlan(new WeeklyPlan());
            // Emptying the first packed day leaves a day with no slices, which ToWeeklyPlan must
            // reject with some exception.
            packed.DailyPlans[0].Slices.Clear();

            Assert.ThrowsAny<Exception>(() => packed.ToWeeklyPlan());
        }

        [Fact]
        public void AddingASliceMergesNeighboursOfTheSameLevel()
        {
            var day = new WeeklyPlan()[DayOfWeek.Tuesday];
            day.Add("06:00", "08:00", 1);
            day.Add("10:00", "12:00", 1);
            // The 07:00 to 11:00 slice overlaps both earlier ones, so all three join into 06:00 to
            // 12:00, and the uncovered hours keep level T0.
            day.Add("07:00", "11:00", 1);

            Assert.Equal(new[] { "00:00 - 06:00 T0", "06:00 - 12:00 T1", "12:00 - 00:00 T0" }, day.Slices.Select(s => s.ToString()));
        }

        [Fact]
        public void InflatingTheTemperatureRangeKeepsThePilotExtras()
        {
            var plan = new WeeklyPlan(18m, 22m, 0.5m, 20m) { PilotExtras = new PilotExtras { ProgType = PilotExtras.eProgType.PilotGenerated } };
            plan[DayOfWeek.Monday].Add("06:00", "08:00", 8);

            var inflated = plan.InflateTempRange(5m, 35m);

            Assert.Equal(5m, inflated.TempRange().LowerBound);
            Assert.Equal(PilotExtras.eProgType.PilotGenerated, inflated.PilotExtras?.ProgType);
        }
    }
}
