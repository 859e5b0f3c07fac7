/*
 * Bit flags, combined with |. Every IAppOptions property has a flag of the same name here. For
 * example, UseTestBackend | DebugLoggingEnabled is 0x01 | 0x10 = 0x11 = 17.
 */
using System;

namespace BrineNex.Mobile.Core
{
	[Flags]
	public enum eAppOptions
	{
		None = 0x00,
		UseTestBackend = 0x01,
		UseAlternativeFtpSetup = 0x02,
		QuickCacheExpiration = 0x04,
		SendErrorReportEnabled = 0x08,
		DebugLoggingEnabled = 0x10,
		StatisticsDisabled = 0x20,
		UseCdnAliasServerUrl = 0x40,
		NotCommunicateWithBackendOverSsl = 0x80,
		NotValidateSslCert = 0x100,
		DeveloperMode = 0x200,
		FreshDataOnLogin = 0x400,
		FreshFeaturesOnLogin = 0x800,
		DisableBackgroundDataSync = 0x1000,
		/// <summary>
		/// ~0 is -1, with all 32 bits set, so HasFlag is true for every member.
		/// </summary>
		ALL = ~0,
		AppMinimizeAlert = 16384,
		AskForRate = 32768,
		CustomerAlreadyRated = 65536,
		FirstTimeRun = 131072,
		GeofencingAlert = 262144,
		GeofencingCurrentLocation = 524288,
		LoadingCounter1 = 1048576,
		LoadingCounter2 = 2097152,
		LoadingCounter3 = 4194304,
		LoadingCounter4 = 8388608,
		LoadingCounter5 = 16777216,
		LoadingCounter6 = 33554432,
		PinEnabled = 67108864,
		Portrait = 134217728,
		RememberEtaCredentials = 268435456,
		ShowAlerts = 536870912,
		ResetMigrationFlag = 0x40000000,
		/// <summary>
		/// The sign bit, so its value is int.MinValue, and any combination that holds it is
		/// negative.
		/// </summary>
		ForceGooglePlayServicesUnavailable = unchecked((int)0x80000000),
	}
}
