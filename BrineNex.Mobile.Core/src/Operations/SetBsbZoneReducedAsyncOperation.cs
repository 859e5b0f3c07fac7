/*
 * Fixes the zone mode operation to Reduced, which the base maps to the SetBsbZoneMode_Reduced
 * operation id.
 */
using BrineNex.Mobile.Entities;

using static BrineNex.Mobile.Entities.eBsbZoneMode;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetBsbZoneReducedAsyncOperation : SetBsbZoneModeAsyncOperationBase
    {
        public SetBsbZoneReducedAsyncOperation(AppStateSnapshot appState)
            : base(appState, Reduced)
        { }
    }
}
