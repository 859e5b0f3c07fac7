/*
 * Reloads a caller-chosen set of plant settings data items for the app state's current gateway as
 * a queued async operation. The constructor checks the requested ids against a fixed static
 * allow-list and copies them into an array. _DoRunAsync later passes that array, the cache
 * expiration policy and the operation's cancellation token to the injected data item service. It
 * then turns the service's success flag into a plain success or a failure message naming the
 * gateway. No zone is involved: the zones callback yields an empty list and HasTargetZone is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public class ReloadPlantSettingsDataAsyncOperation : AsyncOperationBase
    {
        #region Private members

        private readonly ICacheExpirationPolicy m_policy;
        private readonly bool m_requestedByUser;
        private readonly eDataItemId[] m_items;

        /// <summary>
        /// Built once per type from the iterator below, so the constructor's membership test costs
        /// one hash lookup per requested id rather than a rescan of the list.
        /// </summary>
        private static readonly HashSet<eDataItemId> ms_allowedItems = Enumerable.ToHashSet(_AllowedItems());

        /// <summary>
        /// Source of the allow-list. Order carries no meaning because it only feeds the hash set,
        /// and an id must be listed here before any caller may request it.
        /// </summary>
        private static IEnumerable<eDataItemId> _AllowedItems()
        {
            yield return eDataItemId.T_SET;
            yield return eDataItemId.T_ROOM;
            yield return eDataItemId.HEATING_MODE;
            yield return eDataItemId.LCD_BACKLIGHT_INTENSITY;
            yield return eDataItemId.COLOR_HOT;
            yield return eDataItemId.COLOR_COLD;
            yield return eDataItemId.V40_VALUE;
            yield return eDataItemId.GAS_COST;
            yield return eDataItemId.ELEC_COST;
            yield return eDataItemId.ECO_ADAPTIVE;
            yield return eDataItemId.ZONES_MODE;
            yield return eDataItemId.PLANT_NAME;
            yield return eDataItemId.CH_SETPOINT_TEMP;
            yield return eDataItemId.DHW_ENABLED;
            yield return eDataItemId.DHW_HOURS;
            yield return eDataItemId.COMFORT;
            yield return eDataItemId.DHW_ECO;
            yield return eDataItemId.DHW_EXTECO;
            // The items the plant settings screens (PlantSettingsViewModel, BsbPlantSettingsViewModel) ask for.
            yield return eDataItemId.TS_FLAME;
            yield return eDataItemId.TS_PUMP;
            yield return eDataItemId.TS_ELECTRIC_HEATER;
            yield return eDataItemId.ModeAutomaticHeating;
            yield return eDataItemId.ModeSilence;
            yield return eDataItemId.HybridMode;
            yield return eDataItemId.AntilegionellaOnOff;
            yield return eDataItemId.AntilegionellaTemp;
            yield return eDataItemId.AntilegionellaFreq;
            yield return eDataItemId.TS_WATER_PRESSURE;
            yield return eDataItemId.TS_CH_SETTINGA_TEMP_OUT;
            yield return eDataItemId.VmcState;
            yield return eDataItemId.VmcBoostMode;
            yield return eDataItemId.VmcImmediateBoost;
            yield return eDataItemId.VmcCovSetpoint;
            yield return eDataItemId.VmcHumiditySetpoint;
            yield return eDataItemId.BufferMode;
            yield return eDataItemId.FlameStatus;
            yield return eDataItemId.HeatingPumpStatus;
            yield return eDataItemId.ChPressure;
            yield return eDataItemId.SystemFlowTemp;
        }

        #endregion
        #region Constructor

        /// <summary>
        /// items must be non-empty and every id must be in the allow-list, or the precondition
        /// check rejects it. Duplicate ids pass and are kept as given. requestedByUser is only
        /// surfaced through ExplicitlyRequestedByUser.
        /// </summary>
        public ReloadPlantSettingsDataAsyncOperation(AppStateSnapshot appState, ICacheExpirationPolicy policy, bool requestedByUser, IEnumerable<eDataItemId> items)
            : base(eOperationId.DHW_LOAD_DEVICES, appState)
        {
            Check.That<PreCondition>()
                .WithId("191106124349").IsNotNullOrEmpty(items)
                .WithId("191106124352").IsTrue(items.All(x => ms_allowedItems.Contains(x)))
                .WithId("191106124355").IsNotNull(policy)
                .WithId("191106124359").IsNotNull(items);

            m_policy = policy;
            m_requestedByUser = requestedByUser;
            // Copied to an array so that the items fetched at run time are exactly the ones
            // checked here, even if the caller's sequence is lazy or changes later.
            m_items = items.ToArray();
        }

        #endregion
        #region AsyncOpration members

        public override bool ExplicitlyRequestedByUser
        {
            get { return m_requestedByUser; }
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            // The lambda supplies the zones argument as an empty list, so the service gets no zone
            // context. The token ties the fetch to this operation's cancellation.
            var syncInfo = await DataItemService._.GetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, m_items, zones => UtilsLite.Collections.EmptyList<Zone>.Instance, m_policy, false, this, m_cancellationTokenSource.Token);

            if (!syncInfo.Success)
            {
                // Only the success flag is used, and the service's own result details are dropped.
                // The gateway id fills the {0} placeholder, so gateway 42 gives
                // "DataItemService.GetItems failed (GW_42)".
                return ResultInfo.Failure(
                    StringEx.FormatMe(@"DataItemService.GetItems failed (GW_{0})", m_appState.CurrentGatewayId));
            }

            return ResultInfo.Success();
        }

        /// <summary>
        /// Nothing to prepare before queuing, since the items are fixed in the constructor.
        /// </summary>
        internal override void OnBeforeEnqueue()
        {
        }

        public override bool HasTargetZone
        {
            get { return false; }
        }

        #endregion
        #region Injectable members

        /// <summary>
        /// The service is reached through its _ member at run time rather than passed to the
        /// constructor.
        /// </summary>
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

        #endregion
    }
}
