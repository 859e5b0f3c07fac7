/*
 * Contract for reading and writing gateway data items. Read methods fetch a chosen set of items,
 * the home items, or everything except home items. Each is scoped by gateway and governed by a
 * cache expiration policy and a remote cache flag. They return no data, only success or failure.
 * SetItems writes a batch, and the expiry checks are synchronous.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using BrineNex.Mobile.Communications;

namespace BrineNex.Mobile.Core.Services
{
	public interface IDataItemService
	{
		/// <summary>
		/// zoneFilter receives the zones and returns the subset whose items are fetched;
		/// requestingOperation carries the calling operation along.
		/// </summary>
		Task<IResultInfo<Null>> GetItems(
				AuthToken authToken, 
				string gatewayId,
				IEnumerable<eDataItemId> items,
				Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter,
				ICacheExpirationPolicy policy,
				bool useRemoteCache,
				AsyncOperationBase requestingOperation,
				CancellationToken cancellationToken);

		Task<IResultInfo<Null>> GetFirstZoneHomeItems(
				AuthToken authToken,
				string gatewayId,
				ICacheExpirationPolicy policy,
				bool useRemoteCache,
				AsyncOperationBase requestingOperation,
				CancellationToken cancellationToken);

		Task<IResultInfo<Null>> GetHomeItems(
				AuthToken authToken,
				string gatewayId,
				Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter,
				ICacheExpirationPolicy policy,
				bool useRemoteCache,
				AsyncOperationBase requestingOperation,
				CancellationToken cancellationToken);

		Task<IResultInfo<Null>> GetAllButHomeItems(
				AuthToken authToken,
				string gatewayId,
				ICacheExpirationPolicy policy,
				bool useRemoteCache,
				AsyncOperationBase requestingOperation,
				CancellationToken cancellationToken);

		Task<IResultInfo<Null>> GetAllButHomeItems(
				AuthToken authToken, 
				string gatewayId, 
				Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter,
				ICacheExpirationPolicy policy, 
				bool useRemoteCache,
				AsyncOperationBase requestingOperation,
				CancellationToken cancellationToken);

		/// <summary>
		/// Writes every given item in one call; the operations above use it for both single and
		/// multi-item batches.
		/// </summary>
		Task<IResultInfo<Null>> SetItems(AuthToken authToken, string gatewayId, IEnumerable<SetDataItem> items, CancellationToken cancellationToken);

		bool IsCoolingSupported(string gatewayId);

		/// <summary>
		/// Synchronous checks against the policy, usable to decide whether a fetch is needed before
		/// starting one.
		/// </summary>
		bool AnyHomeItemExpired(string gatewayId, Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter, ICacheExpirationPolicy policy);
		bool AnyItemExpired(string gatewayId, IEnumerable<eDataItemId> items, Func<IEnumerable<Zone>, IEnumerable<Zone>> zoneFilter, ICacheExpirationPolicy policy);
	}
}
