/*
 * Holds the data for a stacked column chart: a primary and a secondary y range, the x labels, and
 * one value list per chart series, each wrapped in a read-only view. RoomTemp is the only series
 * drawn as a line and placed on the secondary axis, and it is left out of YTotal. Equals and
 * GetHashCode compare all of these parts by value, with series sorted by key so dictionary order
 * does not matter.
 */
#region using

using UtilsLite.Collections;
using UtilsLite.Diagnostics;

#endregion

// ReSharper disable once CheckNamespace
namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UtilsLite.Extensions;

    public class StackedColumnsData
    {
        /// <summary>
        /// Read-only view over a caller's list: every mutating member throws
        /// InvalidOperationException, and reads are passed through to the inner list.
        /// </summary>
        public class SafeReadOnlyList : IList<decimal>
        {
            #region Fields

            readonly IList<decimal> m_innerList;
            /// <summary>
            /// Taken once at construction, so Count and the indexer bound stay fixed even if the
            /// inner list later grows or shrinks. Enumeration still walks the inner list as it is
            /// now.
            /// </summary>
            readonly int m_count;

            #endregion

            #region C'Tors

            public SafeReadOnlyList(IList<decimal> list)
            {
                Check.That<PreCondition>().WithId("200505185934").IsNotNull(list);

                m_count = list.Count;
                m_innerList = list;
            }

            #endregion

            #region Implementation of IEnumerable

            public IEnumerator<decimal> GetEnumerator()
            {
                return m_innerList.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion

            #region Implementation of ICollection<T>

            public void Add(decimal item)
            {
                throw _InvalidOperationException();
            }

            public void Clear()
            {
                throw _InvalidOperationException();
            }

            public bool Contains(decimal item)
            {
                return m_innerList.Contains(item);
            }

            public void CopyTo(decimal[] array, int arrayIndex)
            {
                m_innerList.CopyTo(array, arrayIndex);
            }

            public bool Remove(decimal item)
            {
                throw _InvalidOperationException();
            }

            public int Count
            {
                get { return m_count; }
            }
            public bool IsReadOnly
            {
                get { return true; }
            }

            #endregion

            #region Implementation of IList<T>

            public int IndexOf(decimal item)
            {
                return m_innerList.IndexOf(item);
            }

            public void Insert(int index, decimal item)
            {
                throw _InvalidOperationException();
            }

            public void RemoveAt(int index)
            {
                throw _InvalidOperationException();
            }

            public decimal this[int index]
            {
                get
                {
                    // Indexes past the captured count read as 0 instead of throwing. With a count
                    // of 3, index 5 gives 0. A negative index is passed to the inner list
                    // unchanged.
                    return index <= (m_count - 1) ? m_innerList[index] : 0;
                }
                set
                {
                    throw _InvalidOperationException();
                }
            }

            #endregion

            #region Methods

            static System.InvalidOperationException _InvalidOperationException()
            {
                return new System.InvalidOperationException("This list is readonly");
            }
            #endregion
        }

        readonly UtilsLite.Range<decimal> m_yRange;
        readonly UtilsLite.Range<decimal> m_yRange2;
        readonly IList<string> m_xLabels;
        readonly IDictionary<eChartSeries, IList<decimal>> m_yValues;

        public StackedColumnsData(UtilsLite.Range<decimal> yRange,
            UtilsLite.Range<decimal> yRange2,
            IEnumerable<string> xLabels,
            IDictionary<eChartSeries, IList<decimal>> yValues)
        {
            m_yRange = yRange;
            m_yRange2 = yRange2;
            // A null label sequence becomes an empty array, so XLabels never depends on the
            // caller's collection.
            m_xLabels = xLabels.EmptyIfNull().ToArray();
            m_yValues = new Dictionary<eChartSeries, IList<decimal>>();

            // Each series list is wrapped in its own read-only view, so the chart's values cannot
            // be changed through YValues.
            foreach (var kVp in yValues)
            {
                m_yValues.Add(kVp.Key, new SafeReadOnlyList(kVp.Value));
            }
        }

        /// <summary>
        /// Sums every value of every series that is not on the secondary axis. With two such series
        /// [1,2] and [3] plus RoomTemp [20], the result is 6.
        /// </summary>
        public decimal YTotal()
        {
            return YValues.Where(x => !UseSecondaryYaxis(x.Key)).Select(x => x.Value.Sum()).Sum();
        }

        public UtilsLite.Range<decimal> YRange
        {
            get { return m_yRange; }
        }

        public UtilsLite.Range<decimal> YRange2
        {
            get { return m_yRange2; }
        }

        public bool UseLineChart(eChartSeries series)
        {
            return series == eChartSeries.RoomTemp;
        }

        public bool UseSecondaryYaxis(eChartSeries series)
        {
            return series == eChartSeries.RoomTemp;
        }

        public IList<string> XLabels
        {
            get { return m_xLabels ?? EmptyList<string>.Instance; }
        }

        public IDictionary<eChartSeries, IList<decimal>> YValues
        {
            get { return m_yValues ?? new Dictionary<eChartSeries, IList<decimal>>(0); }
        }

        public override bool Equals(object obj)
        {
            var other = obj as StackedColumnsData;
            if (other == null)
            {
                return false;
            }

            if (YRange != other.YRange)
            {
                return false;
            }

            if (YRange2 != other.YRange2)
            {
                return false;
            }

            // Labels must match in the same order, not only as a set.
            if (!XLabels.EmptyIfNull().SequenceEqual(other.XLabels.EmptyIfNull()))
            {
                return false;
            }

            var nullCount = new List<object> { YValues, other.YValues }.Count(x => x == null);
            if (nullCount >= 2)
            {
                return true;
            }

            if (nullCount == 1)
            {
                return false;
            }

            // Keys are sorted before comparing, so two dictionaries filled in different orders can
            // still be equal.
            var keys1 = YValues.Select(x => x.Key).OrderBy(x => x);
            var keys2 = other.YValues.Select(x => x.Key).OrderBy(x => x);

            if (!keys1.SequenceEqual(keys2))
            {
                return false;
            }

            foreach (var kVp in YValues)
            {
                // Safe to index directly, because the sorted key lists were already checked to be
                // identical.
                var kValues = other.YValues[kVp.Key].EmptyIfNull();

                if (!kVp.Value.EmptyIfNull().SequenceEqual(kValues))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Folds each part in with multiply-by-397-and-xor. Series are visited in key order,
        /// matching Equals, so equal objects hash the same whatever their insertion order.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = YRange.GetHashCode();
            hashCode = (hashCode * 397) ^ YRange2.GetHashCode();

            foreach (var x in XLabels.EmptyIfNull())
            {
                hashCode = (hashCode * 397) ^ x.GetHashCode();
            }

            foreach (var kvp in YValues.EmptyIfNull().OrderBy(x => x.Key))
            {
                hashCode = (hashCode * 397) ^ kvp.Key.GetHashCode();

                // Walks the series values in sequence order, so the same values in a different
                // order give a different hash, just as Equals treats them as unequal.
                foreach (var y in kvp.Value)
                {
                    hashCode = (hashCode * 397) ^ y.GetHashCode();
                }
            }

            return hashCode;
        }
    }
}
