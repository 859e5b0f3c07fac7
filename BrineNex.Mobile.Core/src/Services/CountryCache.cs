/*
 * Keeps a list of countries fetched through the geoname proxy for the current system culture,
 * sorted by display name and guarded by a lock on the list itself. EnsureReadyAsync starts a fill
 * without a caller token, while Countries refreshes on demand and then hands back a new list. Both
 * reload when the cache is empty or the system culture name differs from the one it was last
 * filled for, and both skip the fetch in demo mode. A fetch that fails, returns nothing, is
 * cancelled or finds no internet leaves the previous contents in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
    public class CountryCache : Singleton<CountryCache>
    {
        #region Factory

        protected class Factory : IFactory
        {
            public CountryCache Create()
            {
                return new CountryCache();
            }
        }
        #endregion // Factory


        #region Singleton
        /// <summary>
        /// The constructor is private, so instances come only from the nested Factory.
        /// </summary>
        private CountryCache()
        {

        }
        #endregion // Singleton


        #region Constructing
        //starts filling in cache (when needed)
        public async void EnsureReadyAsync()
        {
            // In demo mode no fetch happens and the cache stays as it is.
            if (AppState._.DemoMode)
                return;

            bool isEmpty;
            lock (this.m_cache)
            {
                isEmpty = this.m_cache.IsEmpty();
            }
            var culture = AppEnvironment._.SystemCulture;
            // A cache filled under "en-US" is reloaded once the system culture becomes "fr-FR",
            // even when it is not empty.
            var needReload = isEmpty ||
                             (culture.Name != this.m_culture);

            if (needReload)
            {
                try
                {
                    // CancellationToken.None means this warm-up cannot be cancelled by a caller.
                    var countriesResult = await GeonameProxy._.Countries(AppState._.AuthToken, culture, CancellationToken.None);
                    // Only a successful, non-empty result replaces the cache, so a failed call
                    // keeps the older countries.
                    if (countriesResult.Success &&
                        countriesResult.Result.Any())
                    {
                        lock (this.m_cache)
                        {
                            // Clearing and refilling under one lock means readers never see a
                            // half-filled list.
                            this.m_cache.Clear();
                            this.m_cache.AddRange(countriesResult.Result.OrderBy(x => x.DisplayName));
                            // The culture is recorded only after a fill, so after a failure the
                            // next call tries again.
                            this.m_culture = culture.Name;
                        }
                    }
                }
                catch (TaskCanceledException) { }
                catch (InternetUnreachableException) { }
                catch (Exception ex)
                {
                    this.ExceptionManager.Manage(ex);
                }
            }
        }

        #endregion // Constructing


        #region Public services
        public async Task<List<CountryDTO>> Countries(CancellationToken token)
        {
            bool isEmpty;
            lock (this.m_cache)
            {
                isEmpty = this.m_cache.IsEmpty();
            }
            var culture = AppEnvironment._.SystemCulture;
            var needReload = isEmpty ||
                             (culture.Name != this.m_culture);

            // In demo mode the result comes from whatever is cached, or from the fallback below.
            if (!AppState._.DemoMode && needReload)
            {
                try
                {
                    var countriesResult = await GeonameProxy._.Countries(AppState._.AuthToken,culture,token);
                    if (countriesResult.Success &&
                        countriesResult.Result.Any())
                    {
                        lock (this.m_cache)
                        {
                            this.m_cache.Clear();
                            this.m_cache.AddRange(countriesResult.Result.OrderBy(x => x.DisplayName));
                            this.m_culture = culture.Name;
                        }
                    }
                }
                catch (TaskCanceledException) { }
                catch (InternetUnreachableException) { }
                catch (Exception ex)
                {
                    this.ExceptionManager.Manage(ex);
                }
            }

            lock (this.m_cache)
            {
                // An empty cache falls back to the enabled countries from CountryHelper, built and
                // sorted the same way.
                if (this.m_cache.IsEmpty())
                {
                    return
                        CountryHelper.EnabledCountries()
                                     .Select(x => new CountryDTO() { EnteringAddressEnabled = CountryHelper.IsAddressRequired(x), EnteringCityEnabled = CountryHelper.IsCityRequired(x), Code = CountryHelper.TwoLettersCode(x), DisplayName = x.ToString() })
                                     .OrderBy(x => x.DisplayName)
                                     .ToList()
                        ;
                }
                else
                {
                    // Callers get CloneMe results rather than the cached instances.
                    return
                        this.m_cache
                            .Select(x => x.CloneMe())
                            .ToList()
                        ;
                }
            }
        }
        #endregion // Public services


        #region Public resources
        public readonly Injectable<IGeonameProxy> GeonameProxy = new Injectable<IGeonameProxy>();
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<Infrastructure.IAppEnvironment> AppEnvironment = new Injectable<Infrastructure.IAppEnvironment>();
        #endregion // Public resources


        #region Private fields
        /// <summary>
        /// Starts empty; the empty cache forces the first load anyway.
        /// </summary>
        private string m_culture = String.Empty;
        /// <summary>
        /// The list is also the lock object for every read and write of the cache.
        /// </summary>
        private readonly List<CountryDTO> m_cache = new List<CountryDTO>();
        #endregion // Private fields
    }
}
