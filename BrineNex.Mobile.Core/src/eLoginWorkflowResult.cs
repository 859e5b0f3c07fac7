/*
 * Lists the outcomes a login workflow can report, numbered from 0 with no gaps or duplicates up to
 * WRONG_PASSWORD at 36.
 */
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
		GatewayOffline48h,
		/// <summary>
		/// Explicit values start here. GatewayOffline48h is implicitly 11, so 12 continues the run;
		/// adding a member above this line would push the implicit values into these explicit ones.
		/// </summary>
		ALREADY_LOGGED_IN = 12,
		AuthenticationFailed = 13,
		AuthenticationFailed_OldPassword = 14,
		Cancelled = 15,
		CommunicationError = 16,
		CriticalOffline48 = 17,
		DemoNotReady = 18,
		FAILED_USERDATA_BUILD = 19,
		InternetIsNotReachable = 20,
		InvokeWiFiWizard_MyAp = 21,
		InvokeWiFiWizard_SoftAp = 22,
		MISSED_GW_PIN = 23,
		NO_NET_CONNECTION = 24,
		NoGateway = 25,
		NoPlantFound = 26,
		Offline = 27,
		PH1_FEATS_ONLY_CREDS = 28,
		SERVER_CONNECTION_ERROR = 29,
		SettingParameterUnavailable = 30,
		UNABLE_TO_COMPLETE_LOGIN = 31,
		UNEXPECTED_ERROR = 32,
		VALID_CREDENTIALS = 33,
		WRONG_APPTYPE = 34,
		WRONG_EMAIL = 35,
		WRONG_PASSWORD = 36,
	}
}
