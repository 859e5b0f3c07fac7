/*
 * Decides cache expiry purely by presence: each overload reports expired only when the cached
 * value is absent, so stored data never expires because of its age. Collection overloads use the
 * IsNullOrEmpty extension, so an empty list counts as expired just like a null one. Single-object
 * overloads compare against null. The class keeps no state, so one instance can serve every caller
 * of ICacheExpirationPolicy.
 */
using BrineNex.Mobile.Entities;
using System.Collections.Generic;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.Services.CachePolicies
{
    public class MissingCacheExpirationPolicy : ICacheExpirationPolicy
    {
        /// <summary>
        /// An empty error list is treated as expired, so a cached result of zero errors is reported
        /// the same as having nothing cached at all.
        /// </summary>
        public bool IsExpired(IEnumerable<BusError> data)
        {
            return data.IsNullOrEmpty();
        }

        public bool IsExpired(IEnumerable<Sequence> data)
        {
            return data.IsNullOrEmpty();
        }

        public bool IsExpired(IEnumerable<EnergyAccount> data)
        {
            return data.IsNullOrEmpty();
        }

        /// <summary>
        /// Single objects have no notion of emptiness, so any non-null instance counts as fresh,
        /// even one whose fields are all defaults.
        /// </summary>
        public bool IsExpired(CO2Report data)
        {
            return data == null;
        }

        public bool IsExpired(TimeProg data)
        {
            return data == null;
        }

        public bool IsExpired(ZoneData data)
        {
            return data == null;
        }

        public bool IsExpired(BsbPlantData data)
        {
            return data == null;
        }

        public bool IsExpired(BsbZoneData data)
        {
            return data == null;
        }

        public bool IsExpired(IEnumerable<BsbHoliday> data)
        {
            return data.IsNullOrEmpty();
        }
        public bool IsExpired(VmcSynoptic data)
        {
            return data == null;
        }

        public bool IsExpired(IEnumerable<MenuItemInfo> data)
        {
            return data.IsNullOrEmpty();
        }

        public bool IsExpired(PlantFeatures data)
        {
            return data == null;
        }

        public bool IsExpired(DataItem data)
        {
            return data == null;
        }

        public bool IsExpired(ConsumptionSettings data)
        {
            return data == null;
        }

        public bool IsExpired(CatProfile data)
        {
            return data == null;
        }

        public bool IsExpired(RemoteControl data)
        {
            return data == null;
        }
    

        public bool IsExpired(PlantData data, bool useBsd)
        {
            return data == null;
        }

        public bool IsExpired(IEnumerable<BlockingError> data)
        {
            return data.IsNullOrEmpty();
        }

        public bool IsExpired(IEnumerable<TimeProg> data)
        {
            return data.IsNullOrEmpty();
        }
    }
}
