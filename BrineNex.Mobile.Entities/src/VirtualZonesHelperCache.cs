/*
 * Wraps another IVirtualZonesHelper and caches KnobDataItem and IsOpModeFlowOffsetTemp results per
 * gateway and zone. EvalueateOperativeMode is a pure mapping, so it is passed straight through.
 * The maps come from the static MapFactory, which must be set before construction. Any data item
 * added or changed for a gateway drops that gateway's cached entries, so the next call recomputes
 * from the database.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Collections;
using UtilsLite.Patterns;
using SQLite.Repos;
using BrineNex.Mobile.Entities.Repos;


namespace BrineNex.Mobile.Entities
{

    public class VirtualZonesHelperCache : IVirtualZonesHelper
    {
        public static readonly SettableOnce<IConcurrentMapFactory> MapFactory = new SettableOnce<IConcurrentMapFactory>();

        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        
        readonly IVirtualZonesHelper m_decoratedObj;

        /// <summary>
        /// Keyed by gateway id and zone number exactly as passed, so zone 0 and an explicit zone
        /// number are cached separately.
        /// </summary>
        readonly IConcurrentMap<Tuple<string, int>, eDataItemId> m_knobDataItems;

        readonly IConcurrentMap<Tuple<string, int>, bool> m_isNrsItems;
  
        public VirtualZonesHelperCache(IVirtualZonesHelper decoratedObj)
        {
            Check.That<PreCondition>()
                 .WithId("191219132918").IsNotNull(decoratedObj);
            m_decoratedObj = decoratedObj;
            m_knobDataItems = MapFactory._.Create<Tuple<string, int>, eDataItemId>();
            m_isNrsItems = MapFactory._.Create<Tuple<string, int>, bool>();
            // Both events share one handler; only DataItem entities cause invalidation.
            Database._.EntityAdded += _Handle_Database_EntityAddedOrChanged;
            Database._.EntityChanged += _Handle_Database_EntityAddedOrChanged;
        }

        void _Handle_Database_EntityAddedOrChanged(object sender, EventArgs<IEntity> e)
        {
            var dataItem = e.Value as DataItem;
            if (dataItem != null)
            {
                // Clears zones 0..3: 0 is the default-zone key IsOpModeFlowOffsetTemp accepts, and
                // 1..3 are the zones KnobDataItem allows.
                for (int zoneNum = 0; zoneNum <= 3; zoneNum++)
                {
                    m_knobDataItems.TryRemove(Tuple.Create(dataItem.GatewayId, zoneNum));
                    m_isNrsItems.TryRemove(Tuple.Create(dataItem.GatewayId, zoneNum));
                }
            }
        }

        public eDataItemId KnobDataItem(string gatewayId, int zoneNumber)
        {
            // On a hit the stored value is returned. On a miss the decorated helper is asked and
            // its result is stored, Invalid included.
            var opt = m_knobDataItems.Get(Tuple.Create(gatewayId, zoneNumber));
            if (opt.IsDefined)
            {
                return opt.Value;
            }
            var value = m_decoratedObj.KnobDataItem(gatewayId, zoneNumber);
            m_knobDataItems.AddOrUpdate(Tuple.Create(gatewayId, zoneNumber), value);
            return value;
        }

        public eVirtOperativeMode EvalueateOperativeMode(eDataItemId knobDataItemId)
        {
            return m_decoratedObj.EvalueateOperativeMode(knobDataItemId);
        }

        public bool IsOpModeFlowOffsetTemp(string gatewayId, int zoneNumber = 0)
        {   
            // Same lookup pattern as KnobDataItem, kept in its own map.
            var opt = m_isNrsItems.Get(Tuple.Create(gatewayId, zoneNumber));
            if (opt.IsDefined)
            {
                return opt.Value;
            }
            var value = m_decoratedObj.IsOpModeFlowOffsetTemp(gatewayId, zoneNumber);
            m_isNrsItems.AddOrUpdate(Tuple.Create(gatewayId, zoneNumber), value);
            return value;
        }
        
    }
}
