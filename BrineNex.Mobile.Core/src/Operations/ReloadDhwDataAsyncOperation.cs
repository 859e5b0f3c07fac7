/*
 * Builds and runs a reload of domestic hot water data for the snapshot's current gateway. Create
 * works out the item list and whether to fetch the DHW time program from PlantFeatures. The
 * constructor checks every item against a fixed allowed set and keeps an array copy. When run, the
 * time-program request is started first, then the data items are awaited, then the time program.
 * The operation succeeds only if every request it made succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Core.Services;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Net;
using UtilsLite.Diagnostics;
using UtilsLite.Collections;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    public class ReloadDhwDataAsyncOperation : AsyncOperationBase
    {
        /// <summary>
        /// Cache policy shared by the item request and the time-program request.
        /// </summary>
        private readonly ICacheExpirationPolicy m_policy;
        private readonly bool m_explicitlyRequestedByUser;
        private readonly bool m_requestDhwTimeProg;
        /// <summary>
        /// Array copy taken once in the constructor, so each run iterates a fixed list instead of
        /// re-enumerating a lazy source such as the sequence _DataItems yields.
        /// </summary>
        private readonly eDataItemId[] m_items;

        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
        public readonly Injectable<ITimeProgService> TimeProgService = new Injectable<ITimeProgService>();
        
        public ReloadDhwDataAsyncOperation(AppStateSnapshot appState, ICacheExpirationPolicy policy, IEnumerable<eDataItemId> items, bool requestDhwTimeProg, bool explicitlyRequestedByUser = true)
            : base(eOperationId.ReloadDhwData, appState)
        {
            // Rejects a null or empty item list, any item outside ms_allowedItems, and a null
            // policy. The items sequence is enumerated by these checks and again by ToArray below.
            Check.That<PreCondition>().WithId("191104130250").IsNotNullOrEmpty(items)
                                      .WithId("191104130345").IsTrue(items.All(x => ms_allowedItems.Contains(x)))
                                      .WithId("191104130330").IsNotNull(policy);
                
            m_policy = policy;
                
            m_explicitlyRequestedByUser = explicitlyRequestedByUser;
            m_requestDhwTimeProg = requestDhwTimeProg;
            m_items = items.ToArray();
        }

        public override bool ExplicitlyRequestedByUser
        {
            get
            {
                return m_explicitlyRequestedByUser;
            }
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;

            Task<IResultInfo<TimeProg>> timeProgRequestTask = null;
                
            // The task is started here but not awaited yet, so the time-program request and the
            // item request are in flight together.
            if (m_requestDhwTimeProg)
            {
                timeProgRequestTask = TimeProgService.Instance.GetTimeProg(m_appState.AuthToken, m_appState.CurrentGatewayId, eProgId.Dhw, m_policy, token);
            }

            // The zone selector maps any zone list to an empty one, so no zones are selected for
            // this request.
            if (!(await DataItemService.Instance.GetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, m_items, zones => UtilsLite.Collections.EmptyList<Zone>.Instance, m_policy, false, this, token)).Success)
            {
                return ResultInfo.Failure("DataItemService.GetItems failed (GW_{0})".FormatMe(m_appState.CurrentGatewayId));
            }

            // The time program is checked only after the items succeed, so a failed item request
            // is reported even if the time program also failed.
            if (timeProgRequestTask != null && !(await timeProgRequestTask).Success)
            {
                return ResultInfo.Failure("TimeProgService.GetTimeProgs failed (GW_{0})".FormatMe(m_appState.CurrentGatewayId));
            }

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
        }
        
        public override bool HasTargetZone
        {
            get
            {
                // The requests in _DoRunAsync pass only the gateway id and select no zones.
                return false;
            }
        }

        /// <summary>
        /// The time program is requested exactly when eDhwTempComfort and eDhwTempReduced are added
        /// to the item list, since both follow IsDhwProgSupported.
        /// </summary>
        public static ReloadDhwDataAsyncOperation Create(AppStateSnapshot appState, PlantFeatures features, ICacheExpirationPolicy policy, bool explicitlyRequestedByUser = true) 
        {
            // Example: with a boiler present, a heat-pump system that is not hybrid, and the DHW
            // program supported, the list is eDhwMode, eDhwTempManual, eStorageTemp, eDhwBoost,
            // eDhwTempComfort, eDhwTempReduced, and requestDhwTimeProg is true.
            return new ReloadDhwDataAsyncOperation(appState, policy, _DataItems(features), features.IsDhwProgSupported.ValueOrDefault(), explicitlyRequestedByUser);
        }

        /// <summary>
        /// eDhwMode and eDhwTempManual are always included, so the sequence is never empty and
        /// passes the constructor's non-empty check.
        /// </summary>
        private static IEnumerable<eDataItemId> _DataItems(PlantFeatures features)
        {
            // Because this is an iterator method, the check runs only when the sequence is first
            // enumerated, which happens inside the constructor's checks, not when _DataItems is
            // called.
            Check.That<PreCondition>().WithId("191104150100").IsNotNull(features);
        
            yield return eDataItemId.eDhwMode;
            yield return eDataItemId.eDhwTempManual;

            if (features.IsDhwBoilerPresent.ValueOrDefault())
            {
                yield return eDataItemId.eStorageTemp;
            }

            if (features.IsHybridSystem)
            {
                yield return eDataItemId.eTankChargeModeRequestDev;
            }
            
            if (features.IsHpSystem)
            {
                yield return eDataItemId.eDhwBoost;
            }
                
            if (features.IsDhwProgSupported.ValueOrDefault())
            {
                yield return eDataItemId.eDhwTempComfort;
                yield return eDataItemId.eDhwTempReduced;
            }
        }

        /// <summary>
        /// Each item _DataItems can yield is in this set, so any list built by Create passes the
        /// constructor's membership check.
        /// </summary>
        private static readonly HashSet<eDataItemId> ms_allowedItems = Enumerable.ToHashSet(_AllowedItems());
        private static IEnumerable<eDataItemId> _AllowedItems()
        {
            yield return eDataItemId.Dhw;
            yield return eDataItemId.DhwWater;
            yield return eDataItemId.DhwProg;
            yield return eDataItemId.D7;
            yield return eDataItemId.DhwBoiler;
            yield return eDataItemId.PdcDhwxh;
            yield return eDataItemId.DhwMorXclDelta;
            // The items the DHW settings screen (DhwSettingsViewModel) asks for.
            yield return eDataItemId.eDhwMode;
            yield return eDataItemId.eDhwTempManual;
            yield return eDataItemId.eStorageTemp;
            yield return eDataItemId.eTankChargeModeRequestDev;
            yield return eDataItemId.eDhwBoost;
            yield return eDataItemId.eDhwTempComfort;
            yield return eDataItemId.eDhwTempReduced;
        }
    }
}
