/*
 * Requests the CoolingOnly plant mode, passing the optional resync factory to the shared plant
 * mode base.
 */
using System;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetCoolingOnlyAsyncOperation : SetPlantModeAsyncOperationBase
	{
		public SetCoolingOnlyAsyncOperation(AppStateSnapshot appState, Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory = null)
			: base(appState, Entities.ePlantMode.CoolingOnly, resyncOperationFactory) { }
	}
}
