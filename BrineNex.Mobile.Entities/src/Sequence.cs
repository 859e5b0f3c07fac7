/*
 * Holds one chart series of decimal values for a gateway, kind and period. It is stored under a
 * composite key that the setters keep current. It turns its Y values into timestamped points
 * spaced by period and API version, sums them over a range, scales them and copies itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Entities
{
    public class Sequence : IValidatable, IEntity, ICloneable
    {
        string m_gatewayId;
        eSequenceKind m_kind;
        eSequencePeriod m_period;

        public Sequence()
        {
            YValues = new List<decimal>();
        }


        /// <summary>
        /// Derived from GatewayId, Period and Kind by their setters. A value assigned directly is
        /// replaced as soon as any of them changes.
        /// </summary>
        public string Key { get; set; }

        void _UpdateKey()
        {
            Key = MakeKey(GatewayId, Period, Kind);
        }

        public static string MakeKey(string gatewayId, eSequencePeriod period, eSequenceKind kind)
        {
            // A null gateway becomes empty and whitespace is trimmed. For example, " gw1 " with
            // Last7Days gives "gw1|Last7Days|" followed by the kind name.
            return (gatewayId??string.Empty).Trim()+"|"+period.ToString()+"|"+kind.ToString();
        }
        
        
        public void Validate()
        {
            Check.That<Invariant>()
                .WithId("150112092850").IsNotNullOrEmpty(GatewayId)
                .WithId("150112092908").IsTrue(EnumHelper<eSequenceKind>.Contains(Kind))
                .WithId("150112092937").IsTrue(EnumHelper<eSequencePeriod>.Contains(Period));
        }

        object IEntity.PrimaryKey
        {
            get { return Key; }
        }

        public DateTime LastUpdate { get; set; }
        
        public string GatewayId
        {
            get { return m_gatewayId; }
            set
            {
                m_gatewayId = value; _UpdateKey();
            }
        }

        public eSequenceKind Kind
        {
            get { return m_kind; }
            set
            {
                m_kind = value; _UpdateKey();
            }
        }

        public eSequencePeriod Period
        {
            get { return m_period; }
            set
            {
                m_period = value; _UpdateKey();
            }
        }

        public IList<decimal> YValues { get; set; }
        public DateTime FirstXValue { get; set; }

        public void Transform(decimal conversionFactor)
        {
            // Scales every value in place; for example, a factor of 0.5 turns 4 into 2.
            for (var idxY = 0; idxY < YValues.Count; idxY++)
                YValues[idxY] = YValues[idxY] * conversionFactor;
        }

        /// <summary>
        /// Returns a collection of Historic values, where X are timestamps and Y are the sequence values
        /// </summary>
        public IEnumerable<HistoricValue<decimal>> HistoricValues(int mqttApiVersion)
        {
            // Points are produced lazily, so they reflect YValues and FirstXValue at the time they
            // are enumerated.
            switch (Period)
            {
                case eSequencePeriod.Last24Hours:
                    // Points are two hours apart, so index 3 lands at FirstXValue plus 6 hours.
                    return YValues.Select((val, idx) => new HistoricValue<decimal>(FirstXValue.AddHours(2*idx), val));
                case eSequencePeriod.Last7Days:
                    return YValues.Select((val, idx) => new HistoricValue<decimal>(FirstXValue.AddDays(idx), val));
                case eSequencePeriod.Last30Days:
                    // Before API version 8 the points are two days apart; from version 8 on they
                    // are one day apart. For example, version 7 and index 3 give FirstXValue plus
                    // 6 days.
                    var days = mqttApiVersion < 8 ? 2 : 1;
                    return YValues.Select((val, idx) => new HistoricValue<decimal>(FirstXValue.AddDays(days*idx), val));
                case eSequencePeriod.Last12Months:
                    return YValues.Select((val, idx) => new HistoricValue<decimal>(FirstXValue.AddMonths(idx), val));
                default:
                    // Any other period, including an undefined value, throws as soon as
                    // HistoricValues is called, not when the result is enumerated.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A collection of the historic values, or a collection with one historic value in case the Sequence is empty.
        /// This is to have a flat chart in case there are no values since there are issues in SciChart with empty charts.
        /// </summary>
        public IEnumerable<HistoricValue<decimal>> HistoricValuesOrFictitious(int mqttApiVersion)
        {
            var historicValues = HistoricValues(mqttApiVersion);
            // IsEmpty enumerates the lazy sequence, so an empty YValues list yields a single zero
            // point at FirstXValue.
            if (historicValues.IsEmpty())
                return new HistoricValue<decimal>(FirstXValue, 0.0m).Enumerate();
            return historicValues;
        }

        public decimal SumYValues(int apiVersion, Range<DateTime> period)
        {
            Check.That<PreCondition>().WithId("200303095631").IsNotNull(period);
            // Only points whose timestamp period.Contains accepts are summed; if there are none,
            // the sum is 0.
            return HistoricValues(apiVersion).Where(x => period.Contains(x.Timestamp)).Select(x => x.Value).Sum();
        }

        public override string ToString()
        {
            var buf = new StringBuilder();
            buf.Append("(");
            buf.Append(Kind);
            buf.Append(",");
            buf.Append(Period);
            buf.Append(") = ");
            // Output is "(", the kind and period names separated by a comma, ") = ", and then the
            // values passed through ToCommaSeparatedString.
            buf.Append(YValues.ToCommaSeparatedString("; "));
            return buf.ToString();
        }

        #region ICloneable

        public object Clone()
        {
            // The Key set here is recomputed by the later Kind and Period setters, so it ends up
            // matching the copied fields. YValues gets a new list, and a null list stays null.
            return new Sequence
            {
                FirstXValue = FirstXValue,
                GatewayId = GatewayId,
                Key = Key,
                Kind = Kind,
                LastUpdate = LastUpdate,
                Period = Period,
                YValues = YValues?.ToList()
            };
        }

        public Sequence WithKind(eSequenceKind value)
        {
            // Changes this instance and refreshes Key through the setter; it does not make a copy.
            Kind = value;
            return this;
        }

        #endregion

    }
}
