/*
 * Fixes the zone mode operation to Off, and everything else is inherited.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetBsbZoneOffAsyncOperation : SetBsbZoneModeAsyncOperationBase
    {
        public SetBsbZoneOffAsyncOperation(AppStateSnapshot appState)
            : base(appState, eBsbZoneMode.Off)
        { }
    }
}
