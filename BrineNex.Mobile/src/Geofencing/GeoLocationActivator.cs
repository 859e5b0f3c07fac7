using System;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Droid.RuntimePermissions;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Patterns;
using Object = Java.Lang.Object;

namespace BrineNex.Mobile.Geofencing
{
	/// <summary>
	/// Creates and activates a location setting and requests to activate geolocation.
	/// </summary>
	public class GeoLocationActivator : Object, IResultCallback
	{
		#region Fields

		/// <summary>
		/// Kept to host the resolution dialog and to receive its activity result.
		/// </summary>
		private readonly Activity m_activity;
		private readonly int m_zoneNumber;
		private readonly LoggerProxy m_logger;
		private readonly ExceptionManagerProxy m_exceptionManager;
		private readonly GeofenceActivator m_geofenceActivator;
		private readonly LazyInjectable<GeolocationManager> m_geolocationManager = new LazyInjectable<GeolocationManager>();
		private readonly LazyInjectable<GooglePlayServicesHelper> m_googlePlayServicesHelper = new LazyInjectable<GooglePlayServicesHelper>();

		#endregion

		#region Construction

		/// <summary>
		/// zoneNumber must be positive and is passed on to the geofence activator.
		/// </summary>
		public GeoLocationActivator(Activity activity, int zoneNumber)
		{
			Check.That<PreCondition>().WithId("180822183450").IsNotNull(activity).WithId("201125101501").IsTrue(zoneNumber > 0);

			m_activity = activity;
			m_zoneNumber = zoneNumber;
			m_logger = new LoggerProxy(this);
			m_exceptionManager = new ExceptionManagerProxy(GetType());
			m_geofenceActivator = new GeofenceActivator(activity, m_zoneNumber);
		}

		#endregion

		#region Properties

		public LoggerProxy Logger { get { return m_logger; } }

		public ExceptionManagerProxy ExceptionManager { get { return m_exceptionManager; } }

		#endregion

		#region Public

		/// <summary>
		/// Requests to activate geolocation if it is not active yet.
		/// </summary>
		/// <returns>True if geolocation is already active.</returns>
		public bool Activate()
		{
			if (m_geolocationManager.@_.IsGeolocationActive())
			{
				return true;
			}

			if (m_googlePlayServicesHelper.@_.IsGooglePlayServicesAvailable())
			{
				// Without Play Services nothing is requested and the caller only gets false.
				_TryActivateGeolocationUsingGoogleApi();
			}

			return false;
		}

		#endregion

		#region Implementation

		private void _TryActivateGeolocationUsingGoogleApi()
		{
			var client = new GoogleApiClient.Builder(m_activity).AddApi(LocationServices.API).Build();
			client.Connect();

			var builder = new LocationSettingsRequest.Builder();
			// Low power priority is the least demanding request, so the check asks only for the
			// settings it needs.
			builder.AddLocationRequest(new LocationRequest().SetPriority(LocationRequest.PriorityLowPower));
			// This object receives the result in OnResult.
			LocationServices.SettingsApi.CheckLocationSettings(client, builder.Build()).SetResultCallback(this);
		}

		#endregion

		#region IResultCallback implementation

		public void OnResult(Object arg)
		{
			var result = (LocationSettingsResult)arg;
			int statusCode = result.Status.StatusCode;
			switch (statusCode)
			{
				case LocationSettingsStatusCodes.Success:
					// Nothing is requested here, so geofences are registered only after the user
					// accepts the dialog below.
					break;

				case LocationSettingsStatusCodes.SettingsChangeUnavailable:
					// Location settings are inadequate, and cannot be fixed here.
					break;

				// Any other status is treated as resolvable by the user.
				default:
					// Show a dialog offering to turn on the disabled location settings.
					try
					{
						// The request code comes from the registry, so the activity can route its
						// result back to this handler.
						int myRequestCode = ActivityResultHandlerRegistry.Register(new ActivityResultHandler((res, data, activity) =>
						{
							if (res == Result.Ok)
							{
								// Geofences are requested only when the user accepted; a cancelled
								// dialog leaves them unregistered.
								m_geofenceActivator.RequestGeofences();
							}
						}));
						result.Status.StartResolutionForResult(m_activity, myRequestCode);
					}
					catch (Exception e)
					{
						// The exception is recorded; this callback has no caller to catch it, so
						// the location settings stay as they are.
						ExceptionManager.Manage(e);
					}

					break;
			}
		}

		#endregion
	}
}
