/*
 * Wraps a real data item proxy and passes get and set calls straight to it unless the app state is
 * in demo mode. In demo mode, reads are answered from the local database's visible data items for
 * the gateway, with some values and option texts adjusted. Writes only wait the base class delay
 * and report success without storing anything. The injected heat request manager and text provider
 * must be set before demo reads reach the items that use them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Demo.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Net;
using UtilsLite.Patterns;

#endregion

namespace BrineNex.Mobile.Demo
{
    public class DataItemProxyDemo : ProxyDemoBase, IDataItemProxy
	{
		private readonly IDataItemProxy m_dataItemProxy;
		public readonly Injectable<HeatRequestManagerDemo> HeatRequestManager = new Injectable<HeatRequestManagerDemo>();
		public readonly Injectable<IDemoTextProvider> DemoTextProvider = new Injectable<IDemoTextProvider>();

		public DataItemProxyDemo ( IDataItemProxy dataItemProxy )
		{
			Check.That<PreCondition>().WithId("191029140904").IsNotNull(dataItemProxy);
			m_dataItemProxy = dataItemProxy;
		}

		public async Task<ProxyResult<GetDataItemsReply>> GetDataItems ( AuthToken authToken, string gatewayId,
			GetDataItemsRequest_V2 request, CancellationToken cancellationToken )
		{
			if (!this.AppState.@_.DemoMode)
			{
				ProxyResult<GetDataItemsReply> dataItemsFromGateway = await m_dataItemProxy.GetDataItems(authToken, gatewayId, request, cancellationToken);
				return dataItemsFromGateway;
			}

			var getDataItemsReply = new GetDataItemsReply
			{
				Items = new List<DataItemDTO>()
			};

			// Keys are (zone, item id) pairs. Two visible items with the same pair would make
			// ToDictionary throw.
			var dbDataItemsLookup = ( ( from x in Database.@_.DataItems.Where(gatewayId) 
				where !x.IsHidden 
				select x )
				.ToDictionary(x => Tuple.Create(item1: x.Zone, item2: x.ItemId)) );

			// Grouping by id handles each requested id once, however often it repeats.
			foreach (var reqItem in request.Items.GroupBy(x=>x.Id))
			{
				eDataItemId dataItemId = EnumHelper<eDataItemId>.ParseOrInvalid(reqItem.Key);
				// Ids that do not parse are skipped and give no entry in the reply.
				if(dataItemId.IsInvalid())
					continue;

				if (dataItemId.HasZone())
				{
					// Distinct zones mean a request for zone 1 twice yields one entry. A zone with
					// no stored item yields none.
					foreach ( int zone in reqItem.Select(x=>x.Zone).Distinct() )
					{
						DataItem dbDataItem;
						if (dbDataItemsLookup.TryGetValue(Tuple.Create(zone, dataItemId), out dbDataItem))
						{
							var dataItemDto = DemoObjMapper.@_.Map(dbDataItem, new DataItemDTO());
							getDataItemsReply.Items.Add(dataItemDto);

							if (dataItemId == eDataItemId.HCActiveState)
							{
								double heatRequestValue;
								bool hasHeatRequest = HeatRequestManager.Value.HeatRequestFor(gatewayId, zone, out heatRequestValue);
								// The stored value is replaced by 1 when the heat request manager
								// reports a request for this gateway and zone, else 0.
								dataItemDto.Value = hasHeatRequest ? 1 : 0;
							}
						}
					}
				}
				else
				{
					DataItem dbDataItem;
					// Items without zones are stored under zone 0.
					if (dbDataItemsLookup.TryGetValue(Tuple.Create(0, dataItemId), out dbDataItem))
					{
						var dataItemDto = DemoObjMapper.@_.Map(dbDataItem, new DataItemDTO());
						if ( dataItemDto.Id == eRemoteDataItemDTO.OperationMode.ToString() )
						{
							// Builds one text per option, in the same order as Options.
							dataItemDto.OptionTexts = dataItemDto.Options.Select(x => DemoTextProvider.@_.TextForDhwModeOption(x)).ToList();
						}

						if ( dataItemDto.Id == eRemoteDataItemDTO.HybridTankChargeMode.ToString() )
						{
							dataItemDto.OptionTexts = dataItemDto.Options.Select(x => DemoTextProvider.@_.TextForHybridTankChargeMode(x)).ToList();
						}

						getDataItemsReply.Items.Add(dataItemDto);
					}
				}
			}
			// Success with status 200 is reported even when no item matched.
			return new ProxyResult<GetDataItemsReply>(true, 200, getDataItemsReply);
		}

		public async Task<ProxyResult<Null>> SetDataItems ( AuthToken authToken, string gatewayId, 
			SetDataItemsRequest request, CancellationToken cancellationToken )
		{
			if (!this.AppState.@_.DemoMode)
			{
				return await m_dataItemProxy.SetDataItems(authToken, gatewayId, request, cancellationToken);
			}
			else
			{
				// Simulates network latency; the token lets the wait be cancelled.
				await TaskEx.Delay(Delay, cancellationToken);
				return new ProxyResult<Null>(true, 200, null);
			}
		}
	}
}
