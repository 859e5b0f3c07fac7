/*
 * Turns the plant off by passing ePlantMode.Off to SetPlantModeAsyncOperationBase, together with
 * the optional factory that takes the app state and builds a resync operation.
 */
using System;

using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;

namespace BrineNex.Mobile.Core.Operations
{
	public class TurnOffAsyncOperation : SetPlantModeAsyncOperationBase
	{
		public TurnOffAsyncOperation(AppStateSnapshot appState, Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory = null)
			: base(appState, ePlantMode.Off, resyncOperationFactory)
		{ }
	}
}
