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
        public static readonly ICacheExpirationPolicy AlwaysExpired = new AlwaysExpiredCacheExpirationPolicy();
        public static readonly ICacheExpirationPolicy Default = new DefaultCacheExpirationPolicy();
        public static readonly ICacheExpirationPolicy Slow = new SlowCacheExpirationPolicy();


        protected abstract bool _DoCheckIfEspired(ZoneData data, Plant plant);
        protected abstract bool _DoCheckIfEspired(IEnumerable<TimeProg> data, Plant plant);
        protected abstract bool _DoCheckIfEspired(CO2Report data, Plant plant);
        protected abstract bool _DoCheckIfEspired(IEnumerable<EnergyAccount> data, Plant plant);
        protected abstract bool _DoCheckIfEspired(IEnumerable<Sequence> data, Plant plant);
        protected abstract bool _DoCheckIfEspired(IEnumerable<BlockingError> data, Plant plant);
        protected abstract bool _DoCheckIfEspired(PlantData data, Plant plant, bool useBsd);


        [Inject] public ReadOnlyAppState AppState { get; set; }
        [Inject] public IDatabase Database { get; set; }
        [Inject] public IClock Clock { get; set; }


        public bool IsExpired(PlantData data, bool useBsd)
        {
            if (data == null)
                return true;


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
    }
}
