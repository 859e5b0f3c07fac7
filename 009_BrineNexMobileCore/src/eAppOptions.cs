using System;

namespace BrineNex.Mobile.Core
{
	/// <summary>
	/// Bit flags, each value a distinct power of two so several options can be combined; new
	/// options must take the next free bit.
	/// </summary>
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
		DisableBackgroundDataSync = 0x1000
	}
}
