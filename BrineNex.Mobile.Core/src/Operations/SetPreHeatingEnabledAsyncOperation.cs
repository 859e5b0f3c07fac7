/*
 * Queued operation that writes a boolean preheating flag to the gateway as one data item, sending
 * 1 for true and 0 for false. The target DataItem and the desired flag are captured at
 * construction. On run, the injected data item service's SetItems is called with the app state's
 * auth token and current gateway id.
 */
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetPreHeatingEnabledAsyncOperation : AsyncOperationBase
	{
		#region Private fields 

		private readonly bool m_enabled;
		private readonly DataItem m_preheating_enabled;

		#endregion

		#region Constructors

		public SetPreHeatingEnabledAsyncOperation(AppStateSnapshot appState, bool enabled, DataItem preheating_enabled)
			: base(eOperationId.SetPreHeatingEnabled, appState)
		{
			this.m_enabled = enabled;
			this.m_preheating_enabled = preheating_enabled;
		}

		#endregion

		#region Properties

		public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

		#endregion

		#region Overrides

		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			CancellationToken cancellationToken = this.m_cancellationTokenSource.Token;
			var dataItem = SetDataItem.New(m_preheating_enabled, m_enabled ? 1 : 0);
			
			var result = await this.DataItemService.Value.SetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, new List<SetDataItem> { dataItem }, cancellationToken);
			// The service's result details are dropped here, so callers see only a plain success
			// or failure.
			if (!result.Success)
				return ResultInfo.Failure();
			else
				return ResultInfo.Success();
		}

		#endregion
	}
}
