/*
 * Supplies fixed app settings: delays, temperature defaults and ranges, and web addresses. Most
 * address methods take IAppOptions, so the result can differ with options such as UseTestBackend.
 */
using System;
using UtilsLite;

namespace BrineNex.Mobile.Core.Configuration
{
	public interface IAppSettings
	{
		string ServerUrl(IAppOptions options);
		TimeSpan AutoReconnectDelay { get; }
		TimeSpan IdleDelay { get; }
		bool SecureLogin { get; }
		string UserRegistrationUrl(IAppOptions options);
		string ManageAccountUrl(IAppOptions options);
		string ManagePlantUrl(IAppOptions options, string gatewayId);
		string NewProductRegistrationUrl(IAppOptions options);
		/// <summary>
		/// Besides the options, it takes a package name and a folder, which are passed in by the
		/// caller.
		/// </summary>
		string GwRegistrationUrl(IAppOptions options, string packageName, string folder);
		string GwRegistrationFailedUrl(IAppOptions options, int failureReason);
		string PasswordRecoveryUrl(IAppOptions options);
		double RecommendedComfortTemp { get; }
		double RecommendedEconomyTemp { get; }
		double RecommendedWaterTemp { get; }
		double AntifreezeTemp { get; }
		/// <summary>
		/// Ranges are given as Range&lt;double&gt;, as are the recommended temperatures.
		/// </summary>
		Range<double> DhwTempRange { get; }
		Range<double> ChTempRange { get; }
		Range<double> OutsideTempRange { get; }
		int MaxDailyPlanSlices { get; }
		/// <summary>
		/// Nullable, so implementations have a third answer besides true and false.
		/// </summary>
		bool? UseDevelopmentApns { get; }
		string RemoteGwThermoAccessPointSsid { get; }

		string WiFiConfigReadUrl(IAppOptions options);
		string WiFiConfigWriteUrl(IAppOptions options);

		bool CustomMessagePushNotificationsEnabled { get; }

		bool PilotEnabled { get; }

		BrineNex.Mobile.Entities.eBrand Brand { get; }
	}
}
