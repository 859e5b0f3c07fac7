/*
 * Decides whether a cached piece of plant data is stale and must be reloaded, with one override
 * for each kind of data. Each override returns true once the data's age is over its window. The
 * window is read from AppState on every call, so switching QuickCacheExpiration applies at the
 * next check. List kinds expire when any item is too old. Plant data also expires when it came
 * from BSD and the caller passes useBsd false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Entities;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core.Services.CachePolicies
{
    /// <summary>
    /// Each check compares the item's LastUpdate against Clock.UtcNow; QuickCacheExpiration
    /// shortens every window to 2 minutes.
    /// </summary>
    public class SlowCacheExpirationPolicy : CacheExpirationPolicy
    {
        //Types
        //Members
        //(De)Constructors
        //Properties

        //Methods
        internal SlowCacheExpirationPolicy()
        {
        }

        protected override bool _DoCheckIfEspired(ZoneData data, Plant plant)
        {
            var diffLimit = AppState.AppOptions.QuickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(15);
            // The test is strictly greater-than: zone data updated exactly 15 minutes ago is still
            // fresh, and it expires one tick later.
            return Clock.UtcNow.Subtract(data.LastUpdate) > diffLimit;
        }

        protected override bool _DoCheckIfEspired(IEnumerable<TimeProg> data, Plant plant)
        {
            var diffLimit = AppState.AppOptions.QuickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(15);
            // One stale item is enough to reload the whole list; an empty list is never expired.
            return data.Any(item => Clock.UtcNow.Subtract(item.LastUpdate) > diffLimit);
        }

        protected override bool _DoCheckIfEspired(CO2Report data, Plant plant)
        {
            // CO2 reports, energy accounts and sequences keep 2 hours; zone, program, error and
            // plant data keep 15 minutes.
            var diffLimit = AppState.AppOptions.QuickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromHours(2);
            return Clock.UtcNow.Subtract(data.LastUpdate) > diffLimit;
        }

        protected override bool _DoCheckIfEspired(IEnumerable<EnergyAccount> data, Plant plant)
        {
            var diffLimit = AppState.AppOptions.QuickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromHours(2);
            // With the quick option off, a list that holds one account updated 2 h 1 min ago
            // expires even if every other account is fresh.
            return data.Any(item => Clock.UtcNow.Subtract(item.LastUpdate) > diffLimit);
        }

        protected override bool _DoCheckIfEspired(IEnumerable<Sequence> data, Plant plant)
        {
            var diffLimit = AppState.AppOptions.QuickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromHours(2);
            return data.Any(item => Clock.UtcNow.Subtract(item.LastUpdate) > diffLimit);
        }

        protected override bool _DoCheckIfEspired(IEnumerable<BlockingError> data, Plant plant)
        {
            var diffLimit = AppState.AppOptions.QuickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(15);
            // Blocking errors use the 15-minute window, unlike the 2-hour energy and sequence
            // lists above.
            return data.Any(item => Clock.UtcNow.Subtract(item.LastUpdate) > diffLimit);
        }

        protected override bool _DoCheckIfEspired(PlantData data, Plant plant, bool useBsd)
        {
            // BSD-sourced data is rejected whatever its age when BSD must not be used; with useBsd
            // true, it is judged by age like any other data.
            if (!useBsd && data.FromBsd)
                return true;

            var diffLimit = AppState.AppOptions.QuickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(15);
            return Clock.UtcNow.Subtract(data.LastUpdate) > diffLimit;
        }
    

        protected override bool _DoCheckIfEspired(SQLite.Repos.IEntity data, Plant plant)
        {
            // Generic repository entities get the same 15-minute window as zone and plant data.
            var diffLimit = AppState.AppOptions.QuickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(15);
            return Clock.UtcNow.Subtract(data.LastUpdate) > diffLimit;
        }
    }
}
