/*
 * Requests eDhwMode.Green through the shared Dhw mode operation base.
 */
namespace BrineNex.Mobile.Core.Operations
{
	public class SetDhwGreenAsyncOperation : SetDhwModeAsyncOperationBase
	{
		public SetDhwGreenAsyncOperation(AppStateSnapshot appState)
			: base(appState, Entities.eDhwMode.Green) { }
	}
}
