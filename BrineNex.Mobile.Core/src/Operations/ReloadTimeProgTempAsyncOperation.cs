/*
 * Reloads a caller-chosen set of time-program temperature and limit data items for the current
 * gateway in one request with no zone filter. The constructor checks the items against a fixed
 * allowlist and copies them. It also decides whether the operation has a target zone: it does not
 * when a gas or electric setpoint is among the items. `_DoRunAsync` passes the items, policy and
 * cancellation token to the data-item service and turns its outcome into success or a failure
 * naming the gateway.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using System.Linq;

namespace BrineNex.Mobile.Core.Operations
{
	public class ReloadTimeProgTempAsyncOperation : AsyncOperationBase
	{
		public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

		private readonly ICacheExpirationPolicy m_policy;
		private readonly bool m_explicitlyRequestedByUser;
		/// <summary>
		/// Copy of the requested ids taken at construction, so later changes to the caller's
		/// sequence do not affect the request.
		/// </summary>
		private readonly eDataItemId[] m_items;
		/// <summary>
		/// Computed once in the constructor from the items and returned unchanged by
		/// `HasTargetZone`.
		/// </summary>
		private readonly bool m_hasTargetZone;

		public ReloadTimeProgTempAsyncOperation( AppStateSnapshot appState, ICacheExpirationPolicy policy, IEnumerable<eDataItemId> items, bool explicitlyRequestedByUser = true )
			: base( eOperationId.ReloadTimeProgTempAsyncOperation, appState )
		{
				// Fails on a null or empty list, on any id outside `ms_allowedItems`, or on a null
				// policy. The `items` sequence is enumerated here and again by `ToArray` below.
				Check.That<PreCondition>().WithId( "191231144049" ).IsNotNullOrEmpty( items )
					      .WithId( "191231144245" ).IsTrue( items.All( x => ms_allowedItems.Contains( x ) ) )
					      .WithId( "191231142145" ).IsNotNull( policy );
			
				m_policy = policy;
				m_explicitlyRequestedByUser = explicitlyRequestedByUser;
				m_items = items.ToArray();
				// Presence of either gas or electric setpoint marks the request as DHW-related,
				// e.g. { SpGas, SpTempWinter } gives no target zone.
				bool hasDhwItems = m_items.Contains( eDataItemId.SpGas )
				                    || m_items.Contains( eDataItemId.SpElectric );
				m_hasTargetZone = !hasDhwItems;
		}

		/// <summary>
		/// Built once for the type from `_AllowedItems`, so duplicates collapse and membership
		/// checks are set lookups.
		/// </summary>
		private static readonly HashSet<eDataItemId> ms_allowedItems = Enumerable.ToHashSet(_AllowedItems());
		
		private static IEnumerable<eDataItemId> _AllowedItems()
		{
			yield return eDataItemId.ElectricalEnergyUsageTotalWinter;
			yield return eDataItemId.ElectricalEnergyUsageTotalSummer;

			yield return eDataItemId.SpTempWinter;
			yield return eDataItemId.SpTempSummer;
			yield return eDataItemId.SpGas;
			yield return eDataItemId.SpElectric;
			yield return eDataItemId.ItsSetpoint;
			yield return eDataItemId.ItsDelta;
			yield return eDataItemId.ItsSlpSetpoint;
			yield return eDataItemId.ItsSlpDelta;
			yield return eDataItemId.RelativeHumidity;
			yield return eDataItemId.SettableTemperatureLowerLimitWhileCooling;
			yield return eDataItemId.SettableTemperatureUpperLimitWhileCooling;
			yield return eDataItemId.SettableTemperatureLowerLimitWhileHeating;
			yield return eDataItemId.SettableTemperatureUpperLimitWhileHeating;
			yield return eDataItemId.SpTempWinterCool;
			yield return eDataItemId.SpTempSummerCool;
			yield return eDataItemId.ChTimeProgComfortTemp;
			yield return eDataItemId.ChTimeProgEconomyTemp;
			yield return eDataItemId.VirtChTimeProgComfortTemp;
			yield return eDataItemId.VirtChTimeProgEconomyTemp;
			yield return eDataItemId.ChSetpointTimeProgCoolingConfort;
			yield return eDataItemId.ChSetpointTimeProgCoolingEconomy;
		}

		public override bool ExplicitlyRequestedByUser { get { return m_explicitlyRequestedByUser; } }

		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			CancellationToken token = m_cancellationTokenSource.Token;
			// The zone filter always returns an empty list, so zone-specific items are never
			// requested, unlike the zone-filtered requests of the time-program reload.
			IResultInfo getItemsRes = await DataItemService._.GetItems( m_appState.AuthToken, m_appState.CurrentGatewayId, m_items, _ => EmptyList<Zone>.Instance, m_policy, false, this, token );

			// Only the gateway appears in the message, since there is no single program id to
			// name.
			if( !getItemsRes.Success )
				return ResultInfo.Failure( "DataItemService.GetItems failed (GW_{0})".FormatMe( m_appState.CurrentGatewayId ) );

			return ResultInfo.Success();
		}

		internal override void OnBeforeEnqueue() {}

		public override bool HasTargetZone { get { return m_hasTargetZone; } }
	}
}
