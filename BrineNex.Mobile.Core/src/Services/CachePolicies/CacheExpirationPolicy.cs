/*
 * Decides whether cached controller data is stale and must be fetched again. Each public IsExpired
 * overload first treats null or empty data as expired, then loads the Plant for the data's gateway
 * from the injected Database. It then hands both to the matching abstract _DoCheckIfEspired, where
 * a subclass applies its own time window. Single entities without a dedicated hook go through
 * _IsExpired into the IEntity overload. The last three collection kinds are checked item by item
 * instead of as a whole.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;


namespace BrineNex.Mobile.Core.Services.CachePolicies
{
    /// <summary>
    /// Shared single instances are exposed as static fields; subclasses only decide freshness,
    /// while null or empty data is always treated as expired here.
    /// </summary>
    public abstract class CacheExpirationPolicy : InjectableBase, ICacheExpirationPolicy
    {
        /// <summary>
        /// Each instance is created once, when the class is first used, and shared by every caller.
        /// SynchronizePlantDataAsyncOperation passes AlwaysExpired to force a fresh read.
        /// </summary>
        public static readonly ICacheExpirationPolicy AlwaysExpired = new AlwaysExpiredCacheExpirationPolicy();
        public static readonly ICacheExpirationPolicy Default = new DefaultCacheExpirationPolicy();
        public static readonly ICacheExpirationPolicy Slow = new SlowCacheExpirationPolicy();
        public static readonly ICacheExpirationPolicy Missing = new MissingCacheExpirationPolicy();


        protected abstract bool _DoCheckIfEspired(ZoneData data, Plant plant);
        protected abstract bool _DoCheckIfEspired(IEnumerable<TimeProg> data, Plant plant);
        protected abstract bool _DoCheckIfEspired(CO2Report data, Plant plant);
        protected abstract bool _DoCheckIfEspired(IEnumerable<EnergyAccount> data, Plant plant);
        protected abstract bool _DoCheckIfEspired(IEnumerable<Sequence> data, Plant plant);
        protected abstract bool _DoCheckIfEspired(IEnumerable<BlockingError> data, Plant plant);
        /// <summary>
        /// useBsd is passed straight through, so the subclass decides how data taken from BSD is
        /// treated. DefaultCacheExpirationPolicy expires such data whatever its age when useBsd is
        /// false.
        /// </summary>
        protected abstract bool _DoCheckIfEspired(PlantData data, Plant plant, bool useBsd);
        /// <summary>
        /// The rule for the other cached kinds, judged on their LastUpdate alone.
        /// </summary>
        protected abstract bool _DoCheckIfEspired(SQLite.Repos.IEntity data, Plant plant);


        /// <summary>
        /// These are filled by injection, not by the constructor. Subclasses read the current
        /// gateway and app options from AppState and the current time from Clock.
        /// </summary>
        [Inject] public ReadOnlyAppState AppState { get; set; }
        [Inject] public IDatabase Database { get; set; }
        [Inject] public IClock Clock { get; set; }


        public bool IsExpired(PlantData data, bool useBsd)
        {
            if (data == null)
                return true;


            // The plant is found by the gateway id stored in the data itself. A subclass can then
            // compare that plant's link type and gateway with the current app state.
            var plant = Database.Plants.Get(data.GatewayId);
            return _DoCheckIfEspired(data, plant, useBsd);
        }


        public bool IsExpired(IEnumerable<BlockingError> data)
        {
            // Empty data counts as expired, which forces a fetch even when the controller really
            // has no items.
            if (data.IsNullOrEmpty())
                return true;


            // The plant is looked up from the first item only, so every item is assumed to belong
            // to the same gateway.
            var plant = Database.Plants.Get(data.First().GatewayId);
            return _DoCheckIfEspired(data, plant);
        }


        public bool IsExpired(IEnumerable<Sequence> data)
        {
            if (data.IsNullOrEmpty())
                return true;


            var plant = Database.Plants.Get(data.First().GatewayId);
            return _DoCheckIfEspired(data, plant);
        }


        public bool IsExpired(IEnumerable<EnergyAccount> data)
        {
            if (data.IsNullOrEmpty())
                return true;


            var plant = Database.Plants.Get(data.First().GatewayId);
            return _DoCheckIfEspired(data, plant);
        }


        public bool IsExpired(CO2Report data)
        {
            if (data == null)
                return true;


            var plant = Database.Plants.Get(data.GatewayId);
            return _DoCheckIfEspired(data, plant);
        }


        public bool IsExpired(IEnumerable<TimeProg> data)
        {
            if (data.IsNullOrEmpty())
                return true;


            var plant = Database.Plants.Get(data.First().GatewayId);
            return _DoCheckIfEspired(data, plant);
        }


        public bool IsExpired(ZoneData data)
        {
            if (data == null)
                return true;


            var plant = Database.Plants.Get(data.GatewayId);
            return _DoCheckIfEspired(data, plant);
        }
    

        /// <summary>
        /// The gateway id is passed separately because the IEntity view of the item does not carry
        /// it. Each caller reads it from its own concrete type.
        /// </summary>
        private bool _IsExpired(SQLite.Repos.IEntity data, string gatewayId)
        {
            if (data == null)
                return true;

            var plant = Database.Plants.Get(gatewayId);
            return _DoCheckIfEspired(data, plant);
        }

        public bool IsExpired(TimeProg data)
        {
            // The null check comes before data.GatewayId is read, which would otherwise throw on
            // null. _IsExpired repeats the check only for its own sake.
            return data == null || _IsExpired(data, data.GatewayId);
        }

        public bool IsExpired(BsbPlantData data)
        {
            return data == null || _IsExpired(data, data.GatewayId);
        }

        public bool IsExpired(BsbZoneData data)
        {
            return data == null || _IsExpired(data, data.GatewayId);
        }

        public bool IsExpired(VmcSynoptic data)
        {
            return data == null || _IsExpired(data, data.GatewayId);
        }

        public bool IsExpired(PlantFeatures data)
        {
            return data == null || _IsExpired(data, data.GatewayId);
        }

        public bool IsExpired(DataItem data)
        {
            return data == null || _IsExpired(data, data.GatewayId);
        }

        public bool IsExpired(ConsumptionSettings data)
        {
            return data == null || _IsExpired(data, data.GatewayId);
        }

        public bool IsExpired(CatProfile data)
        {
            return data == null || _IsExpired(data, data.GatewayId);
        }

        public bool IsExpired(RemoteControl data)
        {
            return data == null || _IsExpired(data, data.GatewayId);
        }

        public bool IsExpired(IEnumerable<BusError> data)
        {
            // Each item is judged on its own and looks up its own plant, so items from different
            // gateways are each checked against their own plant. Any stops at the first expired
            // item. For example, with three items where the second is stale, only two checks run
            // and the result is true.
            return data.IsNullOrEmpty() || data.Any(item => _IsExpired(item, item.GatewayId));
        }

        public bool IsExpired(IEnumerable<BsbHoliday> data)
        {
            return data.IsNullOrEmpty() || data.Any(item => _IsExpired(item, item.GatewayId));
        }

        public bool IsExpired(IEnumerable<MenuItemInfo> data)
        {
            return data.IsNullOrEmpty() || data.Any(item => _IsExpired(item, item.GatewayId));
        }
    }
}
