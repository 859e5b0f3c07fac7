/*
 * Fixes the DHW mode to On, so the operation runs under the SetBsbDhwOnValue operation id.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
    {
    public class SetBsbDhwOnAsyncOperation : SetBsbDhwModeAsyncOperationBase
        {
        public SetBsbDhwOnAsyncOperation(AppStateSnapshot appStateSnapshot)
            : base(appStateSnapshot, eBsbDhwMode.On)
            {
            }
        }
    }
