namespace BrineNex.Mobile.Core
{
	public interface IAppOptions
	{
		bool UseTestBackend { get; }

		bool UseAlternativeFtpSetup { get; }

		bool QuickCacheExpiration { get; }

		bool SendErrorReportEnabled { get; }

		bool DebugLoggingEnabled { get; }

		bool StatisticsDisabled { get; }

		bool UseCdnAliasServerUrl { get; }

		bool NotCommunicateWithBackendOverSsl { get; }

		bool NotValidateSslCert { get; }

		bool DeveloperMode { get; }

		bool FreshDataOnLogin { get; }

		bool FreshFeaturesOnLogin { get; }

		bool DisableBackgroundDataSync { get; }

		/// <summary>
		/// The secure store is migrated again on the next start.
		/// </summary>
		bool ResetMigrationFlag { get; }

		/// <summary>
		/// The app behaves as on a phone without Google Play services.
		/// </summary>
		bool ForceGooglePlayServicesUnavailable { get; }
	}
}
