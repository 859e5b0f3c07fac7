/*
 * A cache expiration policy that treats all cached data as expired. Each overload of
 * _DoCheckIfEspired ignores the data and the plant it is given and returns true, so this policy
 * always reports the cached entry as stale.
 */
using System.Collections.Generic;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Services.CachePolicies {

    public class AlwaysExpiredCacheExpirationPolicy : CacheExpirationPolicy {


        /// <summary>
        /// The constructor is internal, so only code inside this assembly can create this policy.
        /// </summary>
        internal AlwaysExpiredCacheExpirationPolicy() { }


        protected override bool _DoCheckIfEspired( ZoneData data, Plant plant ) {
            return true;
        }

        protected override bool _DoCheckIfEspired( IEnumerable<TimeProg> data, Plant plant ) {
            return true;
        }

        protected override bool _DoCheckIfEspired( CO2Report data, Plant plant ) {
            return true;
        }

        protected override bool _DoCheckIfEspired( IEnumerable<EnergyAccount> data, Plant plant ) {
            return true;
        }

        protected override bool _DoCheckIfEspired( IEnumerable<Sequence> data, Plant plant ) {
            return true;
        }

        protected override bool _DoCheckIfEspired( IEnumerable<BlockingError> data, Plant plant ) {
            return true;
        }

        /// <summary>
        /// This overload also receives the useBsd flag, and it ignores that flag along with the
        /// other arguments.
        /// </summary>
        protected override bool _DoCheckIfEspired( PlantData data, Plant plant, bool useBsd ) {
            return true;
        }
    

        protected override bool _DoCheckIfEspired( SQLite.Repos.IEntity data, Plant plant ) {
            return true;
        }
    }
}
