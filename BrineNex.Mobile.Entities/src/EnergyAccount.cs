/*
 * Stores gas and electric totals for one gateway, period and usage combination. Its primary key is
 * a composite string built by MakeKey. The setters of the three parts rebuild that key whenever
 * any of them changes, so Key stays in step with them. Validation checks the id and that both
 * enums hold defined members.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using SQLite.Repos;

    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;

    public class EnergyAccount : IEntity, IValidatable
    {
        private string m_gatewayId;
        private eEnergyAccountPeriod m_period;
        private eEnergyUsage m_usage;

        /// <summary>
        /// Trims the id and treats null as empty, so " gw1 " and "gw1" give the same key; a null id
        /// yields a key starting with "|", such as "|" followed by period and usage names.
        /// </summary>
        public static string MakeKey(string gatewayId, eEnergyAccountPeriod period, eEnergyUsage usage)
        {
            return "{0}|{1}|{2}".InvariantFormat((gatewayId ?? String.Empty).Trim(), period, usage);
        }

        /// <summary>
        /// Runs on every part change, so while an object is being filled in, Key reflects whichever
        /// parts have been set so far.
        /// </summary>
        private void _UpdateKey()
        {
            Key = MakeKey(GatewayId, Period, Usage);
        }

        #region Properties

        object IEntity.PrimaryKey
        {
            get { return Key; }
        }

        /// <summary>
        /// Publicly settable so a loaded value can be assigned, but any later change to GatewayId,
        /// Period or Usage overwrites it.
        /// </summary>
        public string Key { get; set; }

        public string GatewayId
        {
            get { return m_gatewayId; }
            set
            {
                m_gatewayId = value;
                _UpdateKey();
            }
        }

        public eEnergyAccountPeriod Period
        {
            get { return m_period; }
            set
            {
                m_period = value;
                _UpdateKey();
            }
        }

        public eEnergyUsage Usage
        {
            get { return m_usage; }
            set
            {
                m_usage = value;
                _UpdateKey();
            }
        }

        public DateTime LastUpdate { get; set; }
        public decimal Gas { get; set; }
        public decimal Electric { get; set; }

        #endregion Properties

        #region IValidatable impl

        public void Validate()
        {
            // The enum checks catch cast integers that are not members, which would otherwise
            // produce a key containing a bare number.
            Check.That<Invariant>()
                .WithId("150116144739").IsNotNullOrEmpty(GatewayId)
                .WithId("150116144800").IsTrue(EnumHelper<eEnergyAccountPeriod>.Contains(Period))
                .WithId("150116144805").IsTrue(EnumHelper<eEnergyUsage>.Contains(Usage));
        }

        #endregion IValidatable impl
    }
}
