/*
 * Zone-mode operation selecting the time program, which the base reports as SetZoneAutoMode.
 */
namespace BrineNex.Mobile.Core.Operations
{
	using UtilsLite;
	using BrineNex.Mobile.Core;
	using BrineNex.Mobile.Entities;

	public class SetZoneProgramAsyncOperation : SetZoneModeAsyncOperationBase
	{
		public SetZoneProgramAsyncOperation(AppStateSnapshot appState) : base(appState, eZoneMode.TimeProg)
		{
		}
	}
}
