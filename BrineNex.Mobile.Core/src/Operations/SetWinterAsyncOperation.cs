/*
 * Plant-mode operation fixed to winter, passing any resync factory on to the shared base.
 */
namespace BrineNex.Mobile.Core.Operations
{
	using System;
	using BrineNex.Mobile.Entities;

	public class SetWinterAsyncOperation : SetPlantModeAsyncOperationBase
	{
		public SetWinterAsyncOperation(AppStateSnapshot appState, Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory = null)
			:
			base(appState, ePlantMode.Winter, resyncOperationFactory)
		{
		}
	}
}
