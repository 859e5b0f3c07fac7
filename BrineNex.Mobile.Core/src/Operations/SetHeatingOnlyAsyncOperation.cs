/*
 * A plant mode operation fixed to heating only, passing the app state and the optional resync
 * factory to its base class.
 */
using System;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetHeatingOnlyAsyncOperation : SetPlantModeAsyncOperationBase
    {
        public SetHeatingOnlyAsyncOperation(AppStateSnapshot appState,
            Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory = null) :
            base(appState, ePlantMode.HeatingOnly, resyncOperationFactory)
        {}
    }
}
