/*
 * Requests the Cooling plant mode, passing the optional resync factory to the shared plant mode
 * base.
 */
using System;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetCoolingAsyncOperation : SetPlantModeAsyncOperationBase
	{
		public SetCoolingAsyncOperation(AppStateSnapshot appState, Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory = null)
			: base(appState, Entities.ePlantMode.Cooling, resyncOperationFactory) { }
	}
}
