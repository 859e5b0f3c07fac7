/*
 * Decides whether cached entries are stale by comparing their LastUpdate with the clock's UTC
 * time. Each entity kind gets a maximum age. With QuickCacheExpiration on, every kind uses 2
 * minutes. Otherwise zone data, time programs, blocking errors, plant data and generic entities
 * use 5 minutes, and CO2 reports, energy accounts and sequences use 2 hours. For a GPRS-linked
 * gateway that is the current one, the 5-minute kinds drop to 1 minute. The comparison is strict,
 * so data exactly at the limit is still fresh.
 */
using System;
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
    public class DefaultCacheExpirationPolicy : CacheExpirationPolicy
    {
        internal DefaultCacheExpirationPolicy() { }


        protected override bool _DoCheckIfEspired(ZoneData data, Plant plant)
        {
            var quickCacheExpiration = AppState.AppOptions.QuickCacheExpiration;

            // Example: data updated 3 minutes ago, quick option off: 3 > 5 is false, so it is
            // fresh. On the current GPRS gateway, 3 > 1, so it has expired.
            var timeSpan = (quickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(5));

            // Checked after the quick option, so the current GPRS gateway gets 1 minute even when
            // quick expiration would give 2. Here the gateway id comes from the zone data, while
            // the other overloads use the plant's.
            if (plant.LinkType == eGwLinkType.Gprs && AppState.CurrentGatewayId == data.GatewayId)
            {
                    // se pilota via GPRS e la centralina è quella attuale: ottimizzo polling
                timeSpan = TimeSpan.FromMinutes(1);
            }

            return Clock.UtcNow.Subtract(data.LastUpdate) > timeSpan;
        }


        protected override bool _DoCheckIfEspired(IEnumerable<TimeProg> data, Plant plant)
        {
            var quickCacheExpiration = AppState.AppOptions.QuickCacheExpiration;

            var timeSpan = (quickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(5));

            if (plant.LinkType == eGwLinkType.Gprs && AppState.CurrentGatewayId == plant.GatewayId)
            {
                    // se pilota via GPRS e la centralina è quella attuale: ottimizzo polling
                timeSpan = TimeSpan.FromMinutes(1);
            }

            // One stale program makes the whole set expired. An empty set never counts as expired,
            // because Any returns false.
            return data.Any(item => Clock.UtcNow.Subtract(item.LastUpdate) > timeSpan);
        }


        protected override bool _DoCheckIfEspired(CO2Report data, Plant plant)
        {
            var quickCacheExpiration = AppState.AppOptions.QuickCacheExpiration;
            // Report-type data has no GPRS shortcut; it keeps 2 hours unless quick expiration is
            // on.
            var timeSpan = (quickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromHours(2));
            return Clock.UtcNow.Subtract(data.LastUpdate) > timeSpan;
        }


        protected override bool _DoCheckIfEspired(IEnumerable<EnergyAccount> data, Plant plant)
        {
            var quickCacheExpiration = AppState.AppOptions.QuickCacheExpiration;
            var timeSpan = (quickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromHours(2));
            return data.Any(item => Clock.UtcNow.Subtract(item.LastUpdate) > timeSpan);
        }


        protected override bool _DoCheckIfEspired(IEnumerable<Sequence> data, Plant plant)
        {
            var quickCacheExpiration = AppState.AppOptions.QuickCacheExpiration;
            var timeSpan = (quickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromHours(2));
            return data.Any(item => Clock.UtcNow.Subtract(item.LastUpdate) > timeSpan);
        }


        protected override bool _DoCheckIfEspired(IEnumerable<BlockingError> data, Plant plant)
        {
            var quickCacheExpiration = AppState.AppOptions.QuickCacheExpiration;

            var timeSpan = (quickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(5));

            if (plant.LinkType == eGwLinkType.Gprs && AppState.CurrentGatewayId == plant.GatewayId)
            {
                    // se pilota via GPRS e la centralina è quella attuale: ottimizzo polling
                timeSpan = TimeSpan.FromMinutes(1);
            }

            return data.Any(item => Clock.UtcNow.Subtract(item.LastUpdate) > timeSpan);
        }


        protected override bool _DoCheckIfEspired(PlantData data, Plant plant, bool useBsd)
        {
            // Data that came from Bsd is always treated as expired when the caller does not accept
            // Bsd data, whatever its age. This forces a normal fetch.
            if (!useBsd && data.FromBsd)
                return true;


            var quickCacheExpiration = AppState.AppOptions.QuickCacheExpiration;

            var timeSpan = (quickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(5));

            if (plant.LinkType == eGwLinkType.Gprs && AppState.CurrentGatewayId == data.GatewayId)
            {
                    // se pilota via GPRS e la centralina è quella attuale: ottimizzo polling
                timeSpan = TimeSpan.FromMinutes(1);
            }

            return Clock.UtcNow.Subtract(data.LastUpdate) > timeSpan;
        }
    

        /// <summary>
        /// Fallback for any other stored entity. It uses the same 5, 2 and 1 minute rules, keyed on
        /// the plant's gateway id.
        /// </summary>
        protected override bool _DoCheckIfEspired(SQLite.Repos.IEntity data, Plant plant)
        {
            var quickCacheExpiration = AppState.AppOptions.QuickCacheExpiration;

            var timeSpan = (quickCacheExpiration ? TimeSpan.FromMinutes(2) : TimeSpan.FromMinutes(5));

            if (plant.LinkType == eGwLinkType.Gprs && AppState.CurrentGatewayId == plant.GatewayId)
            {
                timeSpan = TimeSpan.FromMinutes(1);
            }

            return Clock.UtcNow.Subtract(data.LastUpdate) > timeSpan;
        }
    }
}
