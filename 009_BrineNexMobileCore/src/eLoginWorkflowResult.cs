using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Core.Services;

namespace BrineNex.Mobile.Core
{
	public enum eLoginWorkflowResult
	{
		Success,
		ServerError,
		BusAccessError,
		AuthFailed,
		NoPlants,
		NoZones,
		AppRequiresUpgrade,
		MultiPlant,
		ShowGuide,
		UserIsCat,
		GatewayOffline,
		GatewayOffline48h
	}
}
