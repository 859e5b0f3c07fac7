/*
 * Requests eDhwMode.AlwaysActive through the shared Dhw mode operation base.
 */
namespace BrineNex.Mobile.Core.Operations
{
	public class SetDhwManualAsyncOperation : SetDhwModeAsyncOperationBase
	{
		public SetDhwManualAsyncOperation(AppStateSnapshot appState)
			: base(appState, Entities.eDhwMode.AlwaysActive) { }
	}
}
