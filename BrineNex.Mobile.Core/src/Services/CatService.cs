/*
 * Fetches per-gateway cat profiles from the proxy, mirrors them into the local database, and
 * forwards read-only telemanagement switches. GetMyProfiles asks the proxy for the profile of
 * every stored plant's gateway, one call at a time. It stops at the first failed call. Only if
 * every call succeeds does it replace the whole cached profile table inside one transaction.
 * GetProfile and SetTelemanagement act on a single gateway and write their outcome straight to the
 * same table. DTOs become entities through ObjMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.Services
{
    public class CatService : DiagnosableObject, ICatService
    {
        private readonly ICatProxy                m_catProxy;
        private readonly IDatabase                m_database;
        private readonly IAppSettings             m_appSettings;
        private readonly IClock                   m_clock;

        public CatService(ICatProxy catProxy, IDatabase database, IAppSettings appSettings, IClock clock)
        {
            Check.That<PreCondition>().WithId("710201000739").IsNotNull(catProxy);
            Check.That<PreCondition>().WithId("710201000740").IsNotNull(database);
            Check.That<PreCondition>().WithId("710201000741").IsNotNull(appSettings);
            Check.That<PreCondition>().WithId("710201000742").IsNotNull(clock);

            m_catProxy = catProxy;
            m_database = database;
            m_appSettings = appSettings;
            m_clock = clock;
            ObjMapper = new ObjMapper();
        }

        /// <summary>
        /// Set to a new ObjMapper by the constructor; the internal setter lets code in the same
        /// assembly swap the mapper used by GetProfile and Convert.
        /// </summary>
        internal IObjMapper ObjMapper { get; set; }

        public async Task<IResultInfo<IList<CatProfile>>> GetMyProfiles(AuthToken authToken, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000743").IsNotNull(authToken);
            Check.That<PreCondition>().WithId("710201000744").IsTrue(authToken.Authenticated);

            // The proxy serves one gateway's profile at a time, so the user's profiles are the
            // profiles of the plants stored for the user.
            var result = new ProxyResult<List<CatProfileDTO>>(true, 200, new List<CatProfileDTO>());
            // With no stored plants the accumulator stays successful and empty, so the cache is
            // purged and an empty list is returned.
            foreach (var plant in m_database.Plants.All())
            {
                var profileResult = await m_catProxy.GetProfile(authToken, plant.GatewayId, cancellationToken);
                if (!profileResult.Success)
                {
                    // The first failed call replaces the accumulator with a failure carrying its
                    // status code, and break skips the remaining plants, so profiles already
                    // collected are dropped.
                    result = new ProxyResult<List<CatProfileDTO>>(false, profileResult.StatusCode, null);
                    break;
                }
                // A successful call that returns no profile adds nothing, so that gateway ends up
                // with no cached profile after the purge.
                if (profileResult.Result != null)
                    result.Result.Add(profileResult.Result);
            }

            if (!result.Success)
            {
                // Returning here, before the transaction, leaves the previously cached profiles
                // untouched.
                return ResultInfo.Failure<IList<CatProfile>>();
            }

            // empty by default
            IList<CatProfile> catProfiles = UtilsLite.Collections.EmptyList<CatProfile>.Instance;

            //update db with received data atomically
            using (var transaction = m_database.BeginTransaction())
            {
                //no need to store all past profiles; purge sqliteDb fully each time a service call adds all needed profiles
                m_database.CatProfiles.All().Each(Purge);

                if (!result.Result.IsNullOrEmpty())
                {
                    // ToArray makes the returned entities the same instances that get cached. For
                    // example, three plants where one returns no profile yield two cached and
                    // returned profiles.
                    catProfiles = result.Result.Select(Convert).ToArray();
                    catProfiles.Each(ConvertAndCache);
                }

                // Purge and inserts are committed together, so readers see either the old set or
                // the new one.
                transaction.Commit();
            }

            return ResultInfo.Success<IList<CatProfile>>(catProfiles);
        }

        public async Task<IResultInfo<CatProfile>> GetProfile(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000745").IsNotNull(authToken);
            Check.That<PreCondition>().WithId("710201000746").IsTrue(authToken.Authenticated);
            Check.That<PreCondition>().WithId("710201000747").IsNotNullOrEmpty(gatewayId);

            var result = await m_catProxy.GetProfile(authToken, gatewayId, cancellationToken);

            if (!result.Success)
            {
                return ResultInfo.Failure<CatProfile>();
            }
            
            // A successful call with no profile means the gateway has none, so its cached entry is
            // removed by gateway id.
            if (result.Result == null)
            {
                // Must remove current profile from SQlite
                m_database.CatProfiles.Remove(gatewayId);
                return ResultInfo.Success<CatProfile>(null);
            }

            var catProfile = ObjMapper.Map(result.Result, new CatProfile());

            // Unlike GetMyProfiles, this single write runs without a transaction.
            m_database.CatProfiles.AddOrUpdate(catProfile);
            return ResultInfo.Success(catProfile);
        }

        public async Task<IResultInfo<Null>> SetTelemanagement(AuthToken authToken, string gatewayId, bool readOnly, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000748").IsNotNull(authToken);
            Check.That<PreCondition>().WithId("710201000749").IsTrue(authToken.Authenticated);
            Check.That<PreCondition>().WithId("710201000750").IsNotNullOrEmpty(gatewayId);

            var result = await m_catProxy.SetTelemanagement(authToken, gatewayId, readOnly, cancellationToken);

            if (!result.Success)
            {
                return ResultInfo.Failure();
            }
            
            // The remote change has already succeeded at this point, so a missing cached profile
            // yields a failure even though the server applied the setting.
            var catProfile = m_database.CatProfiles.TryGet(gatewayId);
            if (catProfile == null)
            {
                return ResultInfo.Failure("CatProfile not found");
            }

            // The row is written only when the flag actually changes.
            if (catProfile.ReadOnly != readOnly)
            {
                catProfile.ReadOnly = readOnly;
                m_database.CatProfiles.AddOrUpdate(catProfile);
            }

            return ResultInfo.Success();
        }

        private void Purge(CatProfile x)
        {
            m_database.CatProfiles.Remove(x);
        }

        private CatProfile Convert(CatProfileDTO x)
        {
            return ObjMapper.Map(x, new CatProfile());
        }

        private void ConvertAndCache(CatProfile x)
        {
            m_database.CatProfiles.AddOrUpdate(x);
        }
    }
}
