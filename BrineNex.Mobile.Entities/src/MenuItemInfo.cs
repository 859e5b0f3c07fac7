/*
 * Describes one menu item of a gateway as an entity. It holds the item's value, limits, step,
 * unit, options and culture. Its key is "gateway|item", rebuilt whenever GatewayId or MenuItem is
 * set. Validate fills in a default culture before checking its invariants, so it can change the
 * object. The explicit Clone copies every field and keeps the source's Key.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using SQLite.Repos;

    using UtilsLite;
    using ICloneable = UtilsLite.ICloneable;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;

    public class MenuItemInfo : IEntity, IValidatable, ICloneable
    {
        private string m_gatewayId;
        private eMenuItem m_menuItem;

        public string NodeId { get; set; }
        public string Text { get; set; }
        public eMenuItem MenuItem
        {
            get { return m_menuItem; }
            set
            {
                m_menuItem = value;
                _UpdateKey();
            }
        }
        public bool ReadOnly { get; set; }
        public bool ContinuousRead { get; set; }
        public bool IsEnum { get; set; }
        public decimal Value { get; set; }
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public string UnitLabel { get; set; }
        public int Decimals { get; set; }
        /// <summary>
        /// Maps option numbers to their labels; Clone copies only the reference, so a clone shares
        /// this dictionary with its source.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, String> Options { get; set; }
        public decimal Step { get; set; }
        public string Key { get; set; }

        /// <summary>
        /// Trims the id and treats null as empty; with id " gw1 ", the result is "gw1|" followed by
        /// the item's enum name.
        /// </summary>
        public static string MakeKey(string gatewayId, eMenuItem menuItem)
        {
            return "{0}|{1}".InvariantFormat((gatewayId ?? String.Empty).Trim(), menuItem);
        }

        public string GatewayId
        {
            get { return m_gatewayId; }
            set
            {
                m_gatewayId = value;
                _UpdateKey();
            }
        }

        public eMeasurementSystem MeasurementSystem { get; set; }
        public string Culture { get; set; }

        object IEntity.PrimaryKey
        {
            get { return Key; }
        }

        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// Has a side effect: a null or whitespace Culture is set to "EN" before the checks, so the
        /// culture check afterwards only fails if that assignment is removed.
        /// </summary>
        public void Validate()
        {
            if(String.IsNullOrWhiteSpace(Culture))
            {                
                Culture = "EN";
            }
            Check.That<Invariant>()
                .WithId("181123120845").IsNotNullOrEmpty(GatewayId)
                .WithId("181123120853").IsTrue(MenuItem.IsValid())
                .WithId("181130153430").IsNotNullOrEmpty(Culture, true);
        }

        /// <summary>
        /// Reads the field instead of the property; both give the same value.
        /// </summary>
        private void _UpdateKey()
        {
            Key = MakeKey(GatewayId, m_menuItem);
        }

        object ICloneable.Clone()
        {
            return _Clone();
        }

        /// <summary>
        /// The initializer sets MenuItem and then GatewayId, each rebuilding Key, and then assigns
        /// Key directly. The clone therefore ends with the source's Key even if that Key was set by
        /// hand.
        /// </summary>
        private MenuItemInfo _Clone()
        {
            return new MenuItemInfo
            {
                MenuItem = MenuItem,
                Decimals = Decimals,
                MeasurementSystem = MeasurementSystem,
                GatewayId = GatewayId,
                Key = Key,
                IsEnum = IsEnum,
                LastUpdate = LastUpdate,
                MaxValue = MaxValue,
                MinValue = MinValue,
                Options = Options,
                ReadOnly = ReadOnly,
                Step = Step,
                UnitLabel = UnitLabel,
                Value = Value,
                NodeId = NodeId,
                Text = Text,
                ContinuousRead = ContinuousRead,
                Culture = Culture
            };
        }
    }
}
