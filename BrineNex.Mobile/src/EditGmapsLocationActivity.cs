/*
 * Android screen where the user picks a plant's location on a map and saves it both to the server
 * and to the local database. StartMe passes the gateway id, the geofencing flags and the zone
 * number as intent extras, which the properties below read back. OnCreate loads the plant and the
 * most recent login, builds the starting marker and camera, and adds a single MapsFragment tagged
 * "maps". It then swaps the seeded country list for the cached one. The Save handler reads the
 * fragment state, validates it, calls the plant proxy and sometimes the zone service, writes the
 * plant locally and closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using static BrineNex.Mobile.Infrastructure.MapsFragment;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class EditGmapsLocationActivity : FragmentActivityBase<EditGmapsLocationActivity.MyState>
	{
		public override string ScreenName => ScreenClassName.Value.EditGmapsLocation;
		
		/// <summary>
		/// Seeded from CountryHelper so validation works before the cached list loads. OnCreate
		/// replaces the contents once the cache answers.
		/// </summary>
		private readonly List<string> m_enabledCountries = new List<string>(_EnabledCountries());

		/// <summary>
		/// Keyed by two-letter country code. The value's flags tell _Validate whether a street is
		/// required.
		/// </summary>
		private readonly Dictionary<string, CountryDTO> m_countryMap = new Dictionary<string, CountryDTO>(_CountryMap());
		
		private static Dictionary<string, CountryDTO> _CountryMap()
		{
			var countryMap = new Dictionary<string, CountryDTO>(CountryHelper.EnabledCountries().Count());

			foreach (var country in CountryHelper.EnabledCountries())
			{
				var code = CountryHelper.TwoLettersCode(country);

				// Dictionary.Add throws if two enabled countries produce the same two-letter code.
				countryMap.Add(code, new CountryDTO
				{
					Code = code,
					DisplayName = country.ToString(),
					EnteringAddressEnabled = CountryHelper.IsAddressRequired(country),
					EnteringCityEnabled = CountryHelper.IsAddressRequired(country)
				});
			}

			return countryMap;
		}

		private static IEnumerable<string> _EnabledCountries()
		{
			return CountryHelper.EnabledCountries().Select(x => CountryHelper.TwoLettersCode(x));
		}

		/// <summary>
		/// Read from the extras written by StartMe. A missing extra gives null, false or 0.
		/// </summary>
		public string GatewayId => Intent.GetStringExtra(IntentKeys.GatewayId);
		
		public bool UseForGeofencing => Intent.GetBooleanExtra(IntentKeys.UseForGeofencing, false);

		public bool CreatedByTimeProg => Intent.GetBooleanExtra(IntentKeys.CreatedByTimeProg, false);
		
		public int ZoneNumber => Intent.GetIntExtra(IntentKeys.ZoneNumber, 0);

		public readonly Injectable<IPlantProxy> PlantProxy = new Injectable<IPlantProxy>();

		public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();

		public readonly Injectable<IGeofencingService> GeofencingService = new Injectable<IGeofencingService>();

		public class MyState
		{
			public bool RunOnce { get; set; }
		}

		protected override async void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.edit_location);

			// Geofencing callers get Canceled unless a save later sets Ok. Only the
			// geofencing-plus-time-program path sets Ok.
			if (UseForGeofencing)
			{
				SetResult(Result.Canceled);
			}
			
			var user = Database.Value.Logins.TryGetMostRecent();
			// Without a stored login there is no country bounds to fall back on, so the screen
			// closes.
			if (user == null)
			{
				Finish();
				return;
			}

			var plant = Database.Value.Plants.Get(GatewayId);
			var gpsCoordsDefined = LocationHelper.IsGpsCoordsDefined(plant.Location);

			MapCircle marker;
			CameraBounds camera = null;
			var useGpsPosition = false;

			if (gpsCoordsDefined)
			{
				var loc = plant.Location;
				marker = new MapCircle
				{
					Latitude = loc.Latitude,
					Longitude = loc.Longitude,
					Radius = UseForGeofencing ? LocationHelper.GetRadiusOrDefault(loc) : 100
				};
			}
			else
			{
				// With no stored coordinates, the camera frames the user's country bounds and the
				// marker starts at that country's marker point. The fragment is also told to use
				// the GPS position.
				useGpsPosition = true;
				var countryBounds = user.CountryBounds;

				camera = new CameraBounds
				{
					NeLatitude = countryBounds.NeLatitude,
					NeLongitude = countryBounds.NeLongitude,
					SwLatitude = countryBounds.SwLatitude,
					SwLongitude = countryBounds.SwLongitude
				};

				marker = new MapCircle
				{
					Latitude = countryBounds.MarkerLatitude,
					Longitude = countryBounds.MarkerLongitude,
					Radius = 100
				};
			}

			// After the activity is recreated, the fragment manager already holds the restored
			// fragment. Adding it only when the frame is empty avoids a duplicate and keeps the
			// user's edits.
			if (SupportFragmentManager.FindFragmentById(Resource.Id.content_frame) == null)
			{
				// A plant with no location starts the address fields from a blank location with
				// radius 100.
				var loc = plant.Location ?? new Location {Radius = 100};
				loc = loc.CleanedLocation();

				var transaction = SupportFragmentManager.BeginTransaction();

				var args = new Args
				{
					Camera = camera,
					Marker = marker,
					ShowPostalCode = true,
					ShowSeekBar = UseForGeofencing,
					UseGpsPosition = useGpsPosition,
					Texts = new Args.LocalizableTexts
					{
						SubHeader = Resources.GetString(Resource.String.GoogleMapsProviderMessage),
						YourHomeTitle = Resources.GetText(Resource.String.YourHome),
						ToastMessage = Resources.GetText(Resource.String.LocationPlantNotAvailable),
						SuggestionTitle = Resources.GetText(Resource.String.CityOrCountryNotReport)
					},
					Location = new Args.LocationInfo
					{
						Admin1 = loc.Admin1Name,
						Admin2 = loc.Admin2Name,
						PostalCode = loc.PostalCode,
						Street = loc.Address,
						City = loc.CityName,
						Country = loc.CountryCode
					}
				}.WithCulture(SystemCulture.Current);

				var mapsFragment = MapsFragment.NewInstance(args);

				// The "maps" tag is how _Handle_Save_Click finds this fragment again.
				transaction.Add(Resource.Id.content_frame, mapsFragment, "maps");
				transaction.Commit();
			}

			FindViewById<Button>(Resource.Id.save).Click += _Handle_Save_Click;

			_SetToolbarAsActionBar(true);
			_SetActionBarTitle(Resources.GetString(Resource.String.Location));

			// Awaited after the UI is wired. A Save pressed before this completes is validated
			// against the CountryHelper seed lists.
			var countries = await UtilsLite.Patterns.Singleton<CountryCache>.Instance.Countries(System.Threading.CancellationToken.None);

			m_enabledCountries.Clear();
			m_enabledCountries.AddRange(countries.Select(x => x.Code));

			m_countryMap.Clear();
			// The indexer overwrites on a duplicate code instead of throwing, unlike Add in
			// _CountryMap.
			countries.Each(x => m_countryMap[x.Code] = x);
		}

		private bool _Validate(MapsFragment.MyState myState)
		{
			if (UseForGeofencing)
			{
				// Geofence radius must lie in 100 to 500 inclusive. For example, 50 or 600 fail
				// this precondition.
				Check.That<PreCondition>()
					.WithId("190712103826")
					.IsTrue(myState.Radius >= 100 && myState.Radius <= 500);
			}

			if (myState.Country.IsNullOrBlank(true))
			{
				MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.auth_PleaseInsertCountry));
				return false;
			}

			var countryCode = myState.Country;
			// A country typed into the fragment but missing from the enabled list is rejected
			// here.
			if (!m_enabledCountries.Contains(countryCode))
			{
				MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.auth_CountryNotAvailable));
				return false;
			}

			// A code present in the list but absent from the map falls back to requiring an
			// address. Only EnteringAddressEnabled is consulted below.
			var countryInfo = m_countryMap.GetValueOrDefault(countryCode, () => new CountryDTO
			{
				EnteringAddressEnabled = true,
				EnteringCityEnabled = true,
				Code = countryCode
			});

			if (myState.Street.IsNullOrBlank(true) && countryInfo.EnteringAddressEnabled)
			{
				MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.auth_PleaseInsertAddress));
				return false;
			}

			// Coordinates are checked after the text fields, so address errors are shown first.
			if (!myState.Latitude.HasValue)
			{
				MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.InvalidLat));
				return false;
			}

			if (!myState.Longitude.HasValue)
			{
				MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.InvalidLong));
				return false;
			}

			return true;
		}

		private void _UpdateLocation(GoogleMapsDataDTO googleMapsDataDTO)
		{
			// The whole Location is replaced with the saved values. Radius is carried over from
			// the previous location, or 100 if there was none. For example, a previous radius of
			// 250 stays 250 on a non-geofencing save, while a geofencing save with 300 stores 300.
			var plant = Database.Value.Plants.TryGet(GatewayId);

			plant.Location = new Location
			{
				Latitude = googleMapsDataDTO.Latitude,
				PostalCode = googleMapsDataDTO.PostalCode,
				Longitude = googleMapsDataDTO.Longitude,
				Admin1Name = googleMapsDataDTO.Adm1,
				Admin2Name = googleMapsDataDTO.Adm2,
				CountryCode = googleMapsDataDTO.CountryCode,
				CityName = googleMapsDataDTO.City,
				Address = googleMapsDataDTO.Street,
				Radius = plant.Location?.Radius ?? 100
			};

			if (UseForGeofencing)
			{
				plant.Location.Radius = googleMapsDataDTO.Radius;
			}

			Database.Value.Plants.AddOrUpdate(plant);
		}

		/// <summary>
		/// With withDrawer, ClearTop and SingleTop reuse an existing instance and clear activities
		/// above it.
		/// </summary>
		public static void StartMe(Activity context, bool withDrawer, string gatewayId, bool useForGeofencing, bool createdByTimeProg, int zoneNumber)
		{
			var intent = new Intent(context, typeof(EditGmapsLocationActivity));

			if (withDrawer)
			{
				intent.AddFlags(ActivityFlags.ClearTop);
				intent.AddFlags(ActivityFlags.SingleTop);
			}

			intent.PutExtra(IntentKeys.GatewayId, gatewayId);
			intent.PutExtra(IntentKeys.UseForGeofencing, useForGeofencing);
			intent.PutExtra(IntentKeys.CreatedByTimeProg, createdByTimeProg);
			intent.PutExtra(IntentKeys.ZoneNumber, zoneNumber);

			context.StartActivity(intent);
		}

		private async void _Handle_Save_Click(object sender, EventArgs e)
		{
			// Assumes the fragment added in OnCreate under the "maps" tag is present.
			var locationInfo = ((MapsFragment)SupportFragmentManager.FindFragmentByTag("maps")).GetState();

			if (!_Validate(locationInfo))
			{
				return;
			}

			// Connectivity is checked only after validation passes, so input errors take priority.
			if (!ConnectivityChecker.Value.IsInternetReachable())
			{
				MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.GoogleMapsInternetNotAvailable));
				return;
			}

			var dto = new GoogleMapsDataDTO
			{
				Latitude = locationInfo.Latitude.GetValueOrDefault(),
				Longitude = locationInfo.Longitude.GetValueOrDefault(),
				PostalCode = locationInfo.PostalCode,
				Street = locationInfo.Street,
				City = locationInfo.City,
				CountryCode = locationInfo.Country,
				Adm1 = locationInfo.Admin1,
				Adm2 = locationInfo.Admin2
			};

			if (UseForGeofencing)
			{
				dto.Radius = locationInfo.Radius;
			}

			// One token source is passed to the wait dialog and to both network calls. A
			// TaskCanceledException from either call shows the canceled message.
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();

			using (MessageBox.Value.ShowWait(this, cancellationTokenSource))
			{
				try
				{
					var result = await PlantProxy.Value.SetGmapsLocation(AppState.Value.AuthToken, GatewayId, dto, cancellationTokenSource.Token);

					if (result.Success)
					{
						var operationsOk = true;
						// A geofence created from a time program also needs the zone call to
						// succeed before the plant is stored locally and Ok is returned. Otherwise
						// the screen stays open. Note this call uses CurrentGatewayId, not the
						// GatewayId extra.
						if (UseForGeofencing && CreatedByTimeProg)
						{
							var sendResult = await ZoneService.Value.EnableOrDisableGeofenceDeroga(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, ZoneNumber, true, cancellationTokenSource.Token);
							operationsOk = sendResult.Success;

							if (sendResult.Success)
							{
								_UpdateLocation(dto);
								SetResult(Result.Ok);
							}
							else
							{
								MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.UnhandledException));
							}
						}
						else
						{
							// In this path the location is stored and the geofencing subscription
							// renewed, but the result is not set to Ok.
							_UpdateLocation(dto);
							GeofencingService.Value.RenewSubscription(AppState.Value.CurrentGatewayId);
						}

						// The screen closes only when every step of the chosen path succeeded.
						if (operationsOk)
						{
							Finish();
						}
					}
					else
					{
						// A server reply without Success leaves the screen open for another try.
						MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.UnhandledException));
					}
				}
				catch (TaskCanceledException)
				{
					MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.CanceledByUser));
				}
				catch (InternetUnreachableException)
				{
					MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.GoogleMapsInternetNotAvailable));
				}
				catch (Exception ex)
				{
					// Unexpected failures are passed to ExceptionManager and then shown to the
					// user as a generic location error.
					ExceptionManager.Manage(ex);
					MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.CaretClimaLocationException));
				}
			}
		}

		/// <summary>
		/// Extra names shared by StartMe and the properties that read the intent.
		/// </summary>
		public class IntentKeys
		{
			public const string GatewayId = "GatewayId";

			public const string UseForGeofencing = "UseForGeofencing";

			public const string CreatedByTimeProg = "CreatedByTimeProg";
			
			public const string ZoneNumber = "ZoneNumber";
		}
	}
}
