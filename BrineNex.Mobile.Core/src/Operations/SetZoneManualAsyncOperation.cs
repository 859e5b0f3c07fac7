/*
 * Zone-mode operation requesting manual mode, which the base's manual check may turn into
 * ManualNight.
 */
namespace BrineNex.Mobile.Core.Operations
{
	using UtilsLite;
	using BrineNex.Mobile.Entities;

	public class SetZoneManualAsyncOperation : SetZoneModeAsyncOperationBase
	{
		public SetZoneManualAsyncOperation(AppStateSnapshot appState) : base(appState, eZoneMode.Manual)
		{
		}
	}
}
