/*
 * Requests eDhwMode.TimeBased through the shared Dhw mode operation base.
 */
namespace BrineNex.Mobile.Core.Operations
{
	public class SetDhwAutomaticAsyncOperation : SetDhwModeAsyncOperationBase
	{
		public SetDhwAutomaticAsyncOperation(AppStateSnapshot appState)
			: base(appState, Entities.eDhwMode.TimeBased) { }
	}
}
