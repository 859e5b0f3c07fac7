/*
 * Selects the reduced SLP mode by passing Disabled to the base class, which maps it to the
 * SetSlpProgramReduced operation id.
 */
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using UtilsLite.Patterns;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetSlpModeReducedAsyncOperation : SetSlpModeAsyncOperationBase
	{
		public SetSlpModeReducedAsyncOperation(AppStateSnapshot appState) : base(appState, eSlpManualOrProgram.Disabled)
		{

		}
	}
}
