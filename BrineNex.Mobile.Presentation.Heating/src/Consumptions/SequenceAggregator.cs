/*
 * Merges several timestamped value sequences into one by adding together all values that share the
 * same timestamp.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

#endregion

namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
    public static class SequenceAggregator
    {
        public static List<UtilsLite.HistoricValue<decimal>> Sum(IEnumerable<IList<UtilsLite.HistoricValue<decimal>>> seqList)
        {
            // Rejects a null or empty outer collection. An empty inner list adds nothing to the
            // result.
            Check.That<PreCondition>().WithId("200227081920").IsNotNullOrEmpty(seqList);

            var dic = new Dictionary<System.DateTime, List<decimal>>();

            foreach (var item in seqList.SelectMany(x => x))
            {
                dic.GetValueOrAdd(item.Timestamp, () => new List<decimal>())
                    .Add(item.Value);
            }

            // For example, [(t1,2),(t2,3)] and [(t1,5)] give (t1,7) and (t2,3). No sorting is
            // applied, so the output order follows the dictionary's enumeration.
            return dic.Select(x => new UtilsLite.HistoricValue<decimal>(x.Key, x.Value.Sum()))
                .ToList();
        }
    }
}
