/*
 * Reloads one time program and the setpoint data that goes with it for the current gateway. It
 * first awaits the time program, then picks a second fetch. Plants flagged `IsBsb` load home data
 * for a DHW program, or zone data otherwise. Other plants load specific data items through
 * `_GetDataItems`, chosen from the program kind and the plant features. Both results are awaited
 * before either is checked, and a failed time program is reported ahead of a failed second fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

namespace BrineNex.Mobile.Core.Operations
{
	public class ReloadTimeProgAsyncOperation : AsyncOperationBase
	{
		/// <summary>
		/// Each injected service is reached through its `_` member only when the operation runs.
		/// </summary>
		public readonly Injectable<ITimeProgService> TimeProgService = new Injectable<ITimeProgService>();
		public readonly Injectable<IZoneService>     ZoneService = new Injectable<IZoneService>();
		public readonly Injectable<IPlantService>    PlantService = new Injectable<IPlantService>();
		public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

		/// <summary>
		/// Passed unchanged to every fetch, so the time program and its setpoints share one cache
		/// expiration rule.
		/// </summary>
		protected readonly ICacheExpirationPolicy m_policy;
		private readonly bool m_explicitlyRequestedByUser;
		protected readonly eProgId m_progId;


		public ReloadTimeProgAsyncOperation( AppStateSnapshot appState, eProgId progId, ICacheExpirationPolicy policy, bool explicitlyRequestedByUser = true )
			: base( eOperationId.ReloadTimeProgAsyncOperation, appState )
		{
			// Rejects a null policy and any `progId` that is not a defined `eProgId` value before
			// any field is set.
			Check.That<PreCondition>().WithId( "160526114922" ).IsNotNull( policy )
				      .WithId( "160920133827" ).IsTrue( EnumHelper<eProgId>.Contains( progId ) );

			m_policy = policy;
			m_explicitlyRequestedByUser = explicitlyRequestedByUser;
			m_progId = progId;
		}

		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			CancellationToken token = m_cancellationTokenSource.Token;

			// The result is kept but not checked yet, so the second fetch still runs when this one
			// fails.
			IResultInfo<TimeProg> getTimeProgRes = await TimeProgService._.GetTimeProg( m_appState.AuthToken, m_appState.CurrentGatewayId, m_progId, m_policy, token );

			// The `IsBsb` flag of the stored plant for this gateway picks between the
			// zone/home-data path and the data-item path.
			if( Database._.Plants.Get( m_appState.CurrentGatewayId ).IsBsb )
			{
				IResultInfo getItemsRes2;
				
				if( m_progId.IsDhwProg() )
				{
					getItemsRes2 = await PlantService._.GetHomeData( m_appState.AuthToken, m_appState.CurrentGatewayId, -1, m_policy, false, this, token );
				}
				else
				{
					// Zone number of the program, or the default when it has none; the zone
					// service receives it as is.
					int zone = m_progId.Zone().ValueOrDefault();
					getItemsRes2 = await ZoneService._.GetData( m_appState.AuthToken, m_appState.CurrentGatewayId, zone, m_policy, token, this );
				}
				
				// Time-program failure wins: if both fetches fail, only this message is returned.
				if( !getTimeProgRes.Success )
					return ResultInfo.Failure( "TimeProgService.GetTimeProgs failed (GW_{0}/{1})".FormatMe( m_appState.CurrentGatewayId, m_progId ) );

				if( !getItemsRes2.Success )
				{
					string op = "";
					if( m_progId.IsDhwProg() )
					{
						op = "PlantService.GetHomeData failed (GW_{0}/{1})".FormatMe( m_appState.CurrentGatewayId, m_progId );
					}
					else
					{
						op = "ZoneService.GetData failed (GW_{0}/{1})".FormatMe( m_appState.CurrentGatewayId, m_progId );
					}
					
					return ResultInfo.Failure( op );
				}

				return ResultInfo.Success();
			}
			else
			{
				IResultInfo getItemsRes;

				if( m_progId.IsDhwProg() )
				{
					// A missing `HasSlp` value counts as its default, which selects the
					// gas/electric setpoints instead of the `Its` ones.
					if( Database._.PlantFeatures.Get( m_appState.CurrentGatewayId ).HasSlp.ValueOrDefault() )
						getItemsRes = await _GetDataItems( token, 0, eDataItemId.ItsSetpoint, eDataItemId.ItsDelta, eDataItemId.ItsSlpSetpoint );
					else
						getItemsRes = await _GetDataItems( token, 0, eDataItemId.SpGas, eDataItemId.SpElectric );
				}
				else
				{
					// Passed to `_GetDataItems`, where only a value above zero narrows the request
					// to one zone.
					int zone = m_progId.Zone().ValueOrDefault();

					// `TryGet` can return null. A null result falls through the check below to the
					// winter/summer setpoints.
					PlantFeatures pf = Database._.PlantFeatures.TryGet( m_appState.CurrentGatewayId );

					// A cooling program of a plant with distinct heating and cooling setpoints loads the
					// cooling setpoints; any other program loads the winter and summer ones.
					if( m_progId.IsCoolingProg() && pf != null && pf.HasDistinctHeatCoolSetpoints )
						getItemsRes = await _GetDataItems( token, zone, eDataItemId.SpTempWinterCool, eDataItemId.SpTempSummerCool );
					else
						getItemsRes = await _GetDataItems( token, zone, eDataItemId.SpTempWinter, eDataItemId.SpTempSummer );
				}

				// Same precedence as the other branch: the time-program error is reported before
				// the data-item error.
				if( !getTimeProgRes.Success )
					return ResultInfo.Failure( "TimeProgService.GetTimeProgs failed (GW_{0}/{1})".FormatMe( m_appState.CurrentGatewayId, m_progId ) );

			    if( !getItemsRes.Success )
					return ResultInfo.Failure( "DataItemService.GetItems failed (GW_{0}/{1})".FormatMe( m_appState.CurrentGatewayId, m_progId ) );

			    return ResultInfo.Success();
			}
		}

		private Task<IResultInfo<Null>> _GetDataItems( CancellationToken token, int zone, params eDataItemId[] itemIds )
		{
			// By default no zone is included, as on the DHW path, which passes zone 0. With zone
			// 2, only zones whose `ZoneNumber` is 2 are kept.
			Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter = _ => EmptyList<Zone>.Instance;
			if( zone > 0 )
				zoneFilter = zones => zones.Where( x => x.ZoneNumber == zone );
			return DataItemService._.GetItems( m_appState.AuthToken, m_appState.CurrentGatewayId, itemIds, zoneFilter, m_policy, false, this, token );
		}

		internal override void OnBeforeEnqueue() {}
		public override bool ExplicitlyRequestedByUser { get { return m_explicitlyRequestedByUser; } }

		/// <summary>
		/// Only `eProgId.Dhw` reports no target zone; every other program, including other DHW-kind
		/// ones, reports one.
		/// </summary>
		public override bool HasTargetZone { get { return m_progId != eProgId.Dhw; } }
		/// <summary>
		/// Appends the program's own suffix to the base name, giving "&lt;base&gt;_&lt;suffix&gt;".
		/// </summary>
		public override string AnalitycsEventName => base.AnalitycsEventName + "_" + m_progId.AnalitycsEventSuffix();
	}
}
