/*
 * Preset operation that sets the SLP DHW operating mode to HcHp through the shared base class.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetSlpDhwHcHpAsyncOperation : SetSlpDhwModeAsyncOperationBase
	{
		public SetSlpDhwHcHpAsyncOperation(AppStateSnapshot appState)
			: base(appState, eSlpOperMode.HcHp)
		{
		}
	}
}
