/*
 * Switches the plant to summer by passing ePlantMode.Summer to SetPlantModeAsyncOperationBase. It
 * forwards an optional factory for the resync operation, and that factory may be null.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetSummerAsyncOperation : SetPlantModeAsyncOperationBase
	{
		public SetSummerAsyncOperation(AppStateSnapshot appState, Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory = null) : base(appState, ePlantMode.Summer, resyncOperationFactory)
		{

		}
	}
}
