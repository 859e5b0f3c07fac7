/*
 * Gives an extension method that lists the other daily plans relative to a given one. It removes
 * duplicates, reverses the order, and unrolls the list as a circular queue from the item's
 * position with the item itself left out.
 */
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Common.TimeProg {
    public static class SwitchListHelper {
        public static IEnumerable<ExtendedWeeklyPlan.DailyPlan> PreviousDays(this IEnumerable<ExtendedWeeklyPlan.DailyPlan> self, ExtendedWeeklyPlan.DailyPlan item)
        {
            Check.That<PreCondition>()
                .WithId("171110141407").IsNotNull(self)
                .WithId("171110141419").IsNotNull(item);

            // An item that is not in the sequence gives the shared empty list instead of failing.
            if (!self.Contains(item)) {
                return EmptyList<ExtendedWeeklyPlan.DailyPlan>.Instance;
            }

            var list = new List<ExtendedWeeklyPlan.DailyPlan>(self.Count());
            // Keeps the first occurrence of each plan, so a repeated entry does not appear twice
            // in the result.
            foreach (var i in self) {
                if (!list.Contains(i))
                {
                    list.Add(i);
                }
            }

            // Reversed so that the unrolling starts from the item's position and runs in the
            // opposite order to the input: for A, B, C, D with item C, the list becomes D, C, B, A
            // and the index is 1.
            list.Reverse();

            var index = list.IndexOf(item);
            if (index == -1) {
                return EmptyList<ExtendedWeeklyPlan.DailyPlan>.Instance;
            }

            var rc = list.UnrollCircularQueue(index).ToList();
            // Removes only the first match, which after deduplication is the item's single entry.
            rc.Remove(item);
            return rc;
        }
    }
}
