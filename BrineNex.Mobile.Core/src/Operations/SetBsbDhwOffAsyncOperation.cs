/*
 * Fixes the DHW mode to Off, so the operation runs under the SetBsbDhwOffValue operation id.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
    {
    public class SetBsbDhwOffAsyncOperation : SetBsbDhwModeAsyncOperationBase
        {
        public SetBsbDhwOffAsyncOperation(AppStateSnapshot appStateSnapshot)
            : base(appStateSnapshot, eBsbDhwMode.Off)
            {
            }
        }
    }
