/*
 * Zone-mode operation that turns the current zone off, reported under the SetZoneOffMode operation
 * id.
 */
namespace BrineNex.Mobile.Core.Operations
{
	using UtilsLite;
	using BrineNex.Mobile.Core;
	using BrineNex.Mobile.Entities;

	public class SetZoneOffAsyncOperation : SetZoneModeAsyncOperationBase
	{
		public SetZoneOffAsyncOperation(AppStateSnapshot appState) : base(appState, eZoneMode.Off)
		{
		}
	}
}
