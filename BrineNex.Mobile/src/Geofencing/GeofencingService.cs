/*
 * Turns geofencing off or back on for a single gateway identifier. Unsubscribe updates stored
 * preferences, records an exit event and asks Play Services to drop the geofence, with
 * CompletionListener logging the outcome. RenewSubscription hands re-registration to
 * BootBroadcastReceiver through a broadcast.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Gms.Tasks;
using Java.Lang;
using UtilsLite.Diagnostics;
using UtilsLite.Droid.RuntimePermissions;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Analitics;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using Exception = System.Exception;
using Object = Java.Lang.Object;

namespace BrineNex.Mobile.Geofencing
{
	
	public class GeofencingService : GeofencingServiceBase, BrineNex.Mobile.Core.Services.IGeofencingService
	{
		#region Public (override)

		public void Unsubscribe(string identifier)
		{
			Check.That<PreCondition>().WithId("180426141342").IsNotNullOrEmpty(identifier, true);

			Preference preference = Database.@_.Preferences.GetDefault();
			// The trimmed identifier is removed from the stored set. Preferences are saved, an
			// exit event is written and analytics are logged only if it was present, so a repeated
			// call writes nothing.
			if (preference.PlantsWithGeofencing.Remove(identifier.Trim()))
			{
				Database.@_.Preferences.AddOrUpdate(preference);
				// The exit event keeps the identifier exactly as passed, untrimmed.
				Database.@_.Geofences.AddOrUpdate(new Entities.Geofence
				{
					GatewayId = identifier,
					Timestamp = Clock.@_.UtcNow.AddSeconds(1),
					Event = eGeofenceEvent.Exit
				});
				AnalyticsService.Current.LogEvent("set_geofencing_device_off");
			}

			Context c = Application.Context;
			// The Play Services removal runs whether or not the identifier was in preferences, so
			// a geofence is still removed after its preference entry is gone. It is skipped
			// entirely when Play Services is unavailable.
			if (GooglePlayServicesHelper.@_.IsGooglePlayServicesAvailable())
			{
				// The removal completes asynchronously. The listener only logs the result and does
				// not undo the preference change on failure.
				LocationServices.GetGeofencingClient(c)
								.RemoveGeofences(new string[] { identifier })
								.AddOnCompleteListener(new CompletionListener(identifier));
			}
		}

		public void RenewSubscription(string identifier)
		{
			ISet<string> knownGateways = Database.@_.Preferences.GetDefault().PlantsWithGeofencing;
			// The gateway is re-registered only if fine location permission is granted and the
			// identifier is still in the enabled set, matched as given. After Unsubscribe, this
			// call does nothing.
			if (RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(Application.Context)
				&& knownGateways.Contains(identifier))
			{ // location permits exist and gateway was enabled
				Intent intent = new Intent(Application.Context, typeof(BootBroadcastReceiver));
				intent.SetAction(BootBroadcastReceiver.INTENT_ACTION_REGISTER);
				// Registration itself happens in the receiver's register action, not here.
				Application.Context.SendBroadcast(intent);
			}
		}
		#endregion
		#region Class CompletionListener

		/// <summary>
		/// :POD:
		/// </summary>
		internal class CompletionListener : Object, IOnCompleteListener
		{
			private readonly string m_identifier;
			private static readonly LoggerProxy ms_logger = new LoggerProxy(typeof(GeofencingService));

			public CompletionListener(string identifier)
			{
				Check.That<PreCondition>().WithId("180426160413").IsNotNullOrEmpty(identifier, true);
				m_identifier = identifier;
			}

			#region IOnCompleteListener implementation

			public void OnComplete(Android.Gms.Tasks.Task task)
			{
				if (task.IsSuccessful)
				{
					ms_logger.WriteInfo("Successfully unsubscribed '{0}' from geofencing".FormatMe(m_identifier));
				}
				else
				{
					ms_logger.WriteWarning("Failed to unsubscribe '{0}' from geofencing".FormatMe(m_identifier));
				}
			}

			#endregion
		}

		#endregion
		#region Public

		public readonly Injectable<GooglePlayServicesHelper> GooglePlayServicesHelper = new Injectable<GooglePlayServicesHelper>();

		/// <summary>
		/// Callers using the interface get the base class result unchanged.
		/// </summary>
		Task<ProxyResult<Dictionary<string, MobileDeviceInfoDTO>>> IGeofencingService.TrackedMobileDevices(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
		{
			return base.TrackedMobileDevices(authToken, gatewayId, cancellationToken);
		}

		#endregion
	}
}
