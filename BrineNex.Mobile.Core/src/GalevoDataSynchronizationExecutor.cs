/*
 * Synchronizes one gateway's plant data by running a fixed sequence of service fetches, but only
 * when the stored plant reports IsGalevoOrGalileo. Most fetches are wrapped in a
 * DataSynchronizationTaskAsyncOperation, put on the inherited OperationQueue and awaited, so each
 * step finishes before the next one starts. The bus error and Cat profile fetches are awaited
 * directly instead. The caller's cancellation token is checked between steps, while the service
 * calls themselves receive CancellationToken.None. Which optional steps run depends on the brand
 * setting, a debug flag and the plant feature record read at the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using UtilsLite.Patterns;
using UtilsLite.Conditionals;
using UtilsLite.Extensions;

using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;

namespace BrineNex.Mobile.Core
{
	public class GalevoDataSynchronizationExecutor : DataSynchronizationExecutorBase, IDataSynchronizationExecutor
	{
		public readonly LazyInjectable<IAppSettings> AppSettings = new LazyInjectable<IAppSettings>();
		public readonly LazyInjectable<IPlantService> PlantService = new LazyInjectable<IPlantService>();
		public readonly LazyInjectable<IBusErrorService> ErrorService = new LazyInjectable<IBusErrorService>();
		public readonly LazyInjectable<IDataItemService> DataItemService = new LazyInjectable<IDataItemService>();
		public readonly LazyInjectable<IReportService> ReportService = new LazyInjectable<IReportService>();
		public readonly LazyInjectable<ITimeProgService> TimeProgService = new LazyInjectable<ITimeProgService>();
		public readonly LazyInjectable<ICatService> CatService = new LazyInjectable<ICatService>();
		public readonly LazyInjectable<IVmcService> VmcService = new LazyInjectable<IVmcService>();

		/// <summary>
		/// Only Debug is read here; it turns on the AutoLearn step whatever the brand is.
		/// </summary>
		private readonly Flags m_flags = new Flags();

		public GalevoDataSynchronizationExecutor(eExecutorPriority priority)
			: base(priority)
		{
		}


		/// <summary>
		/// Expects the database to already hold a plant record, feature record and plant data for
		/// the current gateway, because all three are dereferenced without null checks.
		/// </summary>
		public async Task Execute(AppStateSnapshot appState, CancellationToken cancellationToken)
		{
			var authToken = appState.AuthToken;
			var gatewayId = appState.CurrentGatewayId;

			// Kept in a field so the cancellation checks between steps can see the token that the
			// service calls do not receive.
			this.m_cancellationToken = cancellationToken;

			var plantObj = this.Database.Plants.Get(gatewayId);
			if (!plantObj.IsGalevoOrGalileo)
				return;
			// The zones are read once and drive both the per-zone home item fetches and the list
			// of heating or cooling time programs.
			var zones = this.Database.Zones.Where(gatewayId);
			var features = this.Database.PlantFeatures.Get(plantObj.GatewayId);

			// 1). Plant Features;
			var oper = new DataSynchronizationTaskAsyncOperation(appState, false,
				async (x) => await this.PlantService.@_.Features(authToken, gatewayId, false, CacheExpirationPolicy.Default, CancellationToken.None));
			// Awaiting oper.Task after enqueueing waits until the queue has run this operation,
			// which keeps the steps strictly sequential.
			this.OperationQueue.Enqueue(oper);
			await oper.Task;

			// 2). AutoLearn;
			if (this.m_flags.Debug || this.AppSettings.@_.Brand == eBrand.OSA4)
			{
				await this._ThrowTaskCanceledExceptionIfNeeded();
				oper = new DataSynchronizationTaskAsyncOperation(appState, false,
					async (x) => await this.PlantService.@_.RemoteControl(authToken, gatewayId, CacheExpirationPolicy.Default, CancellationToken.None));
				this.OperationQueue.Enqueue(oper);
				await oper.Task;
			}

			// 3). Home Data Items;
			foreach(var zoneObj in zones)
			{
				await this._ThrowTaskCanceledExceptionIfNeeded();
				// Each zone gets its own operation, and its selector returns only that zone's
				// enumeration; the operation argument x is forwarded to the service.
				oper = new DataSynchronizationTaskAsyncOperation(appState, true,
					async (x) => await this.DataItemService.@_.GetHomeItems(authToken, gatewayId, h => zoneObj.Enumerate(), CacheExpirationPolicy.Default, false, x, CancellationToken.None));
				this.OperationQueue.Enqueue(oper);
				await oper.Task;
			}

			// x). Bus Errors;
			this.m_cancellationToken.ThrowIfCancellationRequested();
			// Bus errors are fetched directly in the plant's system culture, bypassing the
			// operation queue.
			await this.ErrorService.@_.GetBusErrors(authToken, gatewayId, this.AppEnvironment.SystemCulture, CacheExpirationPolicy.Default, CancellationToken.None);

			// 4). All but Home Data Items;
			await this._ThrowTaskCanceledExceptionIfNeeded();
			oper = new DataSynchronizationTaskAsyncOperation(appState, true,
				async (x) => await this.DataItemService.@_.GetAllButHomeItems(authToken, gatewayId, CacheExpirationPolicy.Default, false, x, CancellationToken.None));
			this.OperationQueue.Enqueue(oper);
			await oper.Task;

			// 5). Time Programs;
			var plantData = this.Database.PlantData.Get(gatewayId);
			// The plant mode chooses whether the zone time programs come from the cooling range or
			// the heating range of IDs.
			var isCoolingMode = BrineNex.Mobile.Entities.PlantModeHelper.IsCooling(plantData.PlantMode);
			var tprogIds = new List<eProgId>();
			foreach (var zoneNumber in zones.Select(x => x.ZoneNumber))
			{
				var progId = isCoolingMode ? eProgId.CoolZn1 : eProgId.ChZn1;
				// Zone numbers offset from the first zone's ID; for example, zone 3 in heating
				// mode gives ChZn1 + 2. This relies on ZoneNumber starting at 1 and on zone IDs
				// being consecutive enum values.
				tprogIds.Add((eProgId)(progId + zoneNumber - 1));
			}
			// A null value is treated as not supported.
			if (features.IsDhwProgSupported ?? false)
			{
				tprogIds.Add(eProgId.Dhw);
			}
			// The buffer program always adds Extra1, and Extra2 is added only when the plant mode
			// supports cooling.
			if (features.BufferTimeProgAvailable)
			{
				tprogIds.Add(eProgId.Extra1);

				if(PlantModeHelper.IsCoolingSupported(plantData.PlantMode))
				{
					tprogIds.Add(eProgId.Extra2);
				}
			}

			foreach (var progId in tprogIds)
			{
				await this._ThrowTaskCanceledExceptionIfNeeded();
				oper = new DataSynchronizationTaskAsyncOperation(appState, true,
					async (x) => await this.TimeProgService.@_.GetTimeProg(authToken, gatewayId, progId, CacheExpirationPolicy.Default, CancellationToken.None));
				this.OperationQueue.Enqueue(oper);
				await oper.Task;
			}

			// 6). Consumption Settings;
			await this._ThrowTaskCanceledExceptionIfNeeded();
			// Unlike the other steps, this one uses the Missing cache policy.
			oper = new DataSynchronizationTaskAsyncOperation(appState, false,
				async (x) => await this.PlantService.@_.GetConsumptionsSettings(authToken, gatewayId, CacheExpirationPolicy.Missing, CancellationToken.None));
			this.OperationQueue.Enqueue(oper);
			await oper.Task;

			// Cat;
			await this.CatService.@_.GetProfile(authToken, appState.CurrentGatewayId, CancellationToken.None);

			// 7). Synoptic;
			if (features.HasVmc && features.IsVmcR2)
			{
				// Requires both HasVmc and IsVmcR2, and runs without a cancellation check before
				// it.
				oper = new DataSynchronizationTaskAsyncOperation(appState, false,
					async (x) => await this.VmcService.@_.GetSynopticData(authToken, gatewayId, CacheExpirationPolicy.Default, CancellationToken.None));
				this.OperationQueue.Enqueue(oper);
				await oper.Task;
			}

			// 10). Energy Accounting;
			if (features.HasMetering)
			{
				// Metering plants fetch consumption sequences and then the energy account, and
				// production sequences are added only when the plant also has solar.
				await this._ThrowTaskCanceledExceptionIfNeeded();
				oper = new DataSynchronizationTaskAsyncOperation(appState, false,
					async (x) => await this.ReportService.@_.ConsKwhSequences(authToken, gatewayId, CacheExpirationPolicy.Default, CancellationToken.None));
				this.OperationQueue.Enqueue(oper);
				await oper.Task;

				await this._ThrowTaskCanceledExceptionIfNeeded();
				oper = new DataSynchronizationTaskAsyncOperation(appState, false,
					async (x) => await this.ReportService.@_.EnergyAccount(authToken, gatewayId, CacheExpirationPolicy.Default, CancellationToken.None));
				this.OperationQueue.Enqueue(oper);
				await oper.Task;

				if (features.HasSolar)
				{
					await this._ThrowTaskCanceledExceptionIfNeeded();
					oper = new DataSynchronizationTaskAsyncOperation(appState, false,
						async (x) => await this.ReportService.@_.ProdKwhSequences(authToken, gatewayId, CacheExpirationPolicy.Default, CancellationToken.None));
					this.OperationQueue.Enqueue(oper);
					await oper.Task;
				}
			}
		}
	}
}
