/*
 * Holds the values and unit label for one donut chart, and works out each series' share of the
 * total as a fraction in 0..1. Values and quotas are copied on construction and again on every
 * read. Equals and GetHashCode compare the unit label plus key/value pairs regardless of
 * dictionary order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
    public class DonutData
    {
        private readonly String m_unitLabel;
        private readonly IDictionary<eChartSeries, Decimal> m_quotas;
        private readonly IDictionary<eChartSeries, Decimal> m_values;

        public DonutData(IDictionary<eChartSeries, Decimal> values, String unitLabel)
        {
            m_quotas = new Dictionary<eChartSeries, Decimal>();
            Decimal perc;//PERCENTAGE IN 0..1 e.g. 25% is 0.25

            Check.That<PreCondition>().WithId("191121143823").IsNotNull(values);

            m_unitLabel = unitLabel;
            m_values = values.Clone();

            var sum = values.Select(x => x.Value).Sum();
            var i = 0;
            var l = values.Count;

            // An empty input leaves Quotas empty.
            if (values.Count == 0)
                return;

            // An all-zero total splits evenly instead of dividing by zero: four series get 0.25
            // each.
            if (sum == Decimal.Zero)
            {
                perc = Decimal.One / values.Keys.Count;

                values.Each(x => m_quotas.Add(x.Key, perc));
                return;
            }

            // The last series takes the remainder instead of its own ratio, so the quotas add up
            // to exactly 1 despite decimal rounding. Values 1, 1, 1 give the rounded 1/3 to the
            // first two and 1 minus their sum to the third.
            foreach (var val in values)
            {
                i++;
                if (i == l)
                    perc = Decimal.One - m_quotas.Select(x => x.Value).Sum();
                else
                    perc = val.Value / sum;

                m_quotas.Add(val.Key, perc);
            }
        }

        public IDictionary<eChartSeries, Decimal> Quotas
        {
            get { return m_quotas.Clone(); }
        }

        public IDictionary<eChartSeries, Decimal> Values
        {
            get { return m_values.Clone(); }
        }

        public String UnitLabel
        {
            get { return m_unitLabel; }
        }

        public override Boolean Equals(Object obj)
        {
            var data = obj as DonutData;
            if (data == null)
                return false;

            if (m_unitLabel != data.m_unitLabel)
                return false;

            // Keys are sorted before comparing because dictionary enumeration order isn't defined.
            // Once the key sets match, the lookup below can't miss.
            var thisKeysOrdered = m_values.OrderBy(x => x.Key).Select(x => x.Key);
            var thatKeysOrdered = data.m_values.OrderBy(x => x.Key).Select(x => x.Key);
            if (!thisKeysOrdered.SequenceEqual(thatKeysOrdered))
                return false;

            foreach (var val in m_values)
                if (data.m_values[val.Key] != val.Value)
                    return false;
            return true;
        }

        public override Int32 GetHashCode()
        {
            var hashCode = m_unitLabel.GetHashCode();
            // Sorting by key keeps the hash consistent with Equals for dictionaries filled in
            // different orders.
            foreach (var val in Values.EmptyIfNull().OrderBy(x => x.Key))
            {
                hashCode = (hashCode * 397) ^ val.Key.GetHashCode();
                hashCode = (hashCode * 397) ^ val.Value.GetHashCode();
            }
            return hashCode;
        }
    }
}
