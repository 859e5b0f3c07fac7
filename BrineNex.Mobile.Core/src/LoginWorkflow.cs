/*
 * Signs a user in and prepares one plant's gateway for use. Login checks its inputs, sets demo
 * mode and logging, authenticates, enrolls for cloud notifications, then picks a plant. The plant
 * comes from the cached plant list, which is refreshed in the background, or else from a retried
 * server fetch, and its gateway id is passed to CompleteLogin. CompleteLogin checks reachability
 * outside demo mode, then _CompleteLogin clears cached gateway data on request, loads features and
 * zone names, and queues the home data fetch. The AppState flags LoginWorkflowCompleted and
 * NotConnectedWithGateway report the outcome, and data synchronization is paused while each phase
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.CloudMessages;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Cryptography;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Messaging;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core
{
	public class LoginWorkflow : DiagnosableObject, ILoginWorkflow
	{
		/// <summary>
		/// Each dependency is held in an Injectable wrapper and read through its _ or Value member
		/// at the point of use.
		/// </summary>
		public readonly Injectable<IClock> Clock = new Injectable<IClock>();
		public readonly Injectable<IMessageQueue<GwCommunicationErrorEvent>> MessageQueue = new Injectable<IMessageQueue<GwCommunicationErrorEvent>>();
		public readonly Injectable<ICryptoProvider> CryptoProvider = new Injectable<ICryptoProvider>();
		public readonly Injectable<IAuthService> AuthService = new Injectable<IAuthService>();
		public readonly Injectable<AppState> AppState = new Injectable<AppState>();
		public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
		public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
		public readonly Injectable<IDataSynchronizationEngine> DataSynchronizationEngine = new Injectable<IDataSynchronizationEngine>();
		public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();
		public readonly Injectable<IDemoEnvironment> DemoEnvironment = new Injectable<IDemoEnvironment>();
		public readonly Injectable<IPlantProxy> PlantProxy = new Injectable<IPlantProxy>();
		public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
		public readonly Injectable<IPlantDataProxy> PlantDataProxy = new Injectable<IPlantDataProxy>();
		public readonly Injectable<IZoneService> ZoneService = new Injectable<IZoneService>();
		public readonly Injectable<ICrackDetector> CrackDetector = new Injectable<ICrackDetector>();
		public readonly Injectable<IMobileDeviceEventProxy> MobileDeviceEventProxy = new Injectable<IMobileDeviceEventProxy>();
		public readonly Injectable<IMobileDeviceInfo> MobileDeviceInfo = new Injectable<IMobileDeviceInfo>();
		public readonly Injectable<IAppInfo> AppInfo = new Injectable<IAppInfo>();
		public readonly Injectable<IBusErrorService> BusErrorService = new Injectable<IBusErrorService>();
		public readonly Injectable<IAsyncOperationQueue> OperationQueue = new Injectable<IAsyncOperationQueue>();
		public readonly Injectable<IConnectivityChecker> ConnectivityChecker = new Injectable<IConnectivityChecker>();
		/// <summary>
		/// Read only inside the demo branch of Login.
		/// </summary>
		public readonly LazyInjectable<IDemoBootstrapper> DemoBootstrapper = new LazyInjectable<IDemoBootstrapper>();
		public readonly Injectable<MobileAppRatingTask> AppRatingSyncExecutor = new Injectable<MobileAppRatingTask>();
		public readonly Injectable<ICloudNotificationEnrollerFactory> CloudNotificationEnrollerFactory = new Injectable<ICloudNotificationEnrollerFactory>();
		
		// =====================================================================
		public virtual async Task<LoginWorkflowResult> Login(string usr, string pwd, Version appVersion, string appId, CancellationToken cancellationToken)
		{
			// Empty strings fail these checks as well as nulls, so a blank user, password or app
			// id never reaches the sign-in call.
			Check.That<PreCondition>()
				.WithId("710201000655").IsNotNullOrEmpty(usr)
				.WithId("710201000656").IsNotNullOrEmpty(pwd)
				.WithId("710201000658").IsNotNull(appVersion)
				.WithId("710201000659").IsNotNullOrEmpty(appId);

			// Both scopes are disposed on every return path, so synchronization resumes even when
			// Login exits early with a failure result.
			using (PerfEvents.AddScope("BrineNex.Mobile.Core.LoginWorkflow.Login"))
			using (DataSynchronizationEngine._.Pause())
			{
				// Captured before any state changes, so _CurrentPlant can still prefer the gateway
				// that was selected before this login.
				string previousGwId = AppState._.CurrentGatewayId;

				// Cleared on every login so that a demo session does not carry its mode into a
				// real user's login.
				AppState._.DemoMode = false;
				if (DemoEnvironment._.IsDemoUser(usr))
				{
					AppState._.DemoMode = true;
					// The bootstrapper runs on a long-running task and is awaited, so it finishes
					// before the sign-in and the cached-plant lookups begin.
					await Task.Factory.StartNew(() => DemoBootstrapper.Value.Run(), TaskCreationOptions.LongRunning);
				}

				AppState._.AppOptions = AppOptions.FromUser(usr);

				{
					var flags = new UtilsLite.Conditionals.Flags();
					// Logging levels are changed here only in release builds.
					if (flags.Release)
					{
						UtilsLite.Diagnostics.Logger.LoggingLevel = AppState._.AppOptions.DebugLoggingEnabled ? eLoggingLevel.Debug : eLoggingLevel.Error;
						CodePerformanceLogger.Enabled = AppState._.AppOptions.DebugLoggingEnabled;
					}
				}

				// In demo mode the sign-in asks for plants without their features.
				bool loadPlantsWithFeatures = (AppState._.DemoMode == false);

				// SignIn is started but not awaited yet, so the owner encryption and cached-plant
				// lookup run while it is pending. Owner matching relies on EncryptText returning
				// the same text for the same user name each time.
				var loginTask = AuthService._.SignIn(usr, pwd, loadPlantsWithFeatures, cancellationToken);
				string owner = CryptoProvider._.EncryptText(usr);
				// Used only to describe the failure if the later plant fetch fails; this plant
				// must have a valid gateway serial.
				Plant currentPlant = Database._.Plants.All().Where(p => p.Owner == owner).FirstOrDefault(p => GwSerialNumberValidator.IsValid(p.GatewaySerial));

				try
				{
					IResultInfo<AuthToken> signInResult;
					using(PerfEvents.AddScope("BrineNex.Mobile.Core.LoginWorkflow.Login.SignIn"))
					{
						signInResult = await loginTask;
					}

					// A sign-in that returns unsuccessfully becomes AuthFailed. An
					// IncompatibleAppVersionException thrown while it is awaited becomes
					// AppRequiresUpgrade, and any other exception propagates to the caller.
					if (!signInResult.Success)
					{
						return LoginWorkflowResult.AuthFailed();
					}
				}
				catch (IncompatibleAppVersionException)
				{
					return LoginWorkflowResult.AppRequiresUpgrade();
				}

				var cloudNotificationEnroller = CloudNotificationEnrollerFactory._.Create();
				// Enrollment is attempted only when RenewalToken returns true. On Android the
				// login waits for it; on other systems it is started without waiting.
				if (cloudNotificationEnroller.RenewalToken())
				{
					using(PerfEvents.AddScope("BrineNex.Mobile.Core.Services.LoginWorkflow.Login.CloudNotificationEnroller.Enroll"))
					{
						if( AppEnvironment._.OperatingSystem == eMobileOperatingSystemDTO.Android ) 
							await cloudNotificationEnroller.Enroll();
						else 
							CloudNotificationEnrollerHelper.EnrollNowait(cloudNotificationEnroller);
					}
				}

				{
					var login = Database._.Logins.Get(usr);
					// A login record flagged IsCat ends the workflow here, after authentication
					// and enrollment but before any plant is loaded.
					if (login != null && login.IsCat)
					{
						return LoginWorkflowResult.UserIsCat();
					}
				}

				IList<Plant> myPlants;
				using(PerfEvents.AddScope("SearchCachedMyPlants"))
				{
					var all = Database._.Plants.All(); 
					// The cache is read again after sign-in, and ToArray fixes the list so later
					// enumerations see the same plants.
					myPlants = all.Where(p => p.Owner == owner).ToArray();
				}

				var authToken = AppState._.AuthToken;

				if (myPlants.Any())
				{
					// With cached plants the list is refreshed with CancellationToken.None and not
					// awaited, so login continues on the cached list and cancelling login does not
					// stop the refresh.
					Plant lastUsedPlant = _CurrentPlant(myPlants, previousGwId);

					//# NOTE: we're in *** PARALLEL ***
					PerfEvents.Add("PlantService.MyPlants_Parallel.Begin");
					PlantService._.MyPlants(authToken, lastUsedPlant, CancellationToken.None)
						.ContinueWith(t_I => { PerfEvents.Add("PlantService.MyPlants_Parallel.End"); }, CancellationToken.None)
						.FireAndForget();
				}
				else
				{	
					using(PerfEvents.AddScope("PlantService.MyPlants"))
					{
						// Without cached plants, login cannot continue until the server answers,
						// so the fetch is awaited through RetryHelper and honours the caller's
						// token.
						var resultInfo = await RetryHelper.RunAndRetry(
							operation: () => PlantService._.MyPlants(authToken, null, cancellationToken), 
							cancellationToken: cancellationToken, 
							retryCount: 6, 
							maxRetryDelayMs: 500, 
							loggingSeed: "PlantService._.MyPlants");

						if (!resultInfo.Success)
						{
							return LoginWorkflowResult.ServerError(currentPlant, "Failure retrieving my plants");
						}

						// An empty list ends here, which also keeps the non-empty precondition of
						// _CurrentPlant from failing below.
						if (resultInfo.Result.Count == 0)
						{
							return LoginWorkflowResult.NoPlants();
						}

						myPlants = resultInfo.Result;
					} // `using PerfEvents.AddScope(`
				}

				// Chosen again from the final list. Example: the cached list is [A, B], the server
				// returns [B, C], and the previous gateway is B, so B is kept.
				Plant selectedPlant = _CurrentPlant(myPlants, previousGwId);

				// Set before CompleteLogin runs; _CompleteLogin sets it again only when it reaches
				// the zone check successfully.
				AppState._.CurrentGatewayId = selectedPlant.GatewayId;
				var plantLoginResult = await CompleteLogin(selectedPlant.GatewayId, cancellationToken);
				return plantLoginResult;
			} // `using PerfEvents.AddScope(`
		} // method Login()

		/// <summary>
		/// Returns the first plant unless there is more than one and the previous gateway id is not
		/// blank. In that case it returns the plant with that gateway id, if present. Examples: [A,
		/// B] with "B" gives B; [A, B] with "C" gives A; [A] with "B" gives A.
		/// </summary>
		private Plant _CurrentPlant(IEnumerable<Plant> plants, string lastUsedPlantId)
		{
			Check.That<PreCondition>().WithId("200212082938").IsNotNullOrEmpty(plants);

			Plant p = plants.First();
			// The sequence is enumerated up to three times, so a lazily built sequence is
			// re-evaluated on each pass.
			if (plants.Count() > 1 && !lastUsedPlantId.IsNullOrBlank(true))
			{
				Plant p2 = plants.FirstOrDefault(x => x.GatewayId == lastUsedPlantId);

				if (p2 != null)
				{
					p = p2;
				}
			}

			return p;
		}
		
		// =====================================================================
		/// <exception cref="InternetUnreachableException">throw when for some reason the network connection is not available</exception>
		public virtual async Task<LoginWorkflowResult> CompleteLogin(string gatewayId, CancellationToken cancellationToken)
		{
			// Both flags are reset at the start so that observers see a login in progress rather
			// than the result of an earlier login.
			AppState._.LoginWorkflowCompleted = false;
			AppState._.NotConnectedWithGateway = false;
			Logger.WriteDebug(string.Format("++ REVIEW EVENT ++ Set LoginWorkflowCompleted = {0}", AppState._.LoginWorkflowCompleted));
			Logger.WriteDebug(string.Format("++ REVIEW EVENT ++ Set NotConnectedWithGateway = {0}", AppState._.NotConnectedWithGateway));
			
			//# We want to avoid doing request to Gateway if it seems that there's no active network connection.
			//# In case of Demo user the device could not have an Internet connection anyway.
			if (!AppState._.DemoMode)
			{
				// Unreachability is thrown rather than returned as a result; demo mode skips the
				// check because demo data needs no network.
				if (!ConnectivityChecker._.IsInternetReachable()) {
					throw new Communications.InternetUnreachableException();
				}
			}
			
			LoginWorkflowResult result = await _CompleteLogin(gatewayId, cancellationToken);
			
			// On any failed result both flags become true, so waiting screens stop while the app
			// is marked as not connected. Success sets LoginWorkflowCompleted inside
			// _CompleteLogin or in its continuation.
			if (!result.IsSuccessfull)
			{
				AppState._.NotConnectedWithGateway = true;
				
				AppState._.LoginWorkflowCompleted = true;
				Logger.WriteDebug(string.Format("++ REVIEW EVENT ++ Set LoginWorkflowCompleted = {0}", AppState._.LoginWorkflowCompleted));
				Logger.WriteDebug(string.Format("++ REVIEW EVENT ++ Set NotConnectedWithGateway = {0}", AppState._.NotConnectedWithGateway));
			}
			
			return result;
		} // method CompleteLogin()
		
		async Task<LoginWorkflowResult> _CompleteLogin(string gatewayId, CancellationToken cancellationToken)
		{
			var authToken = AppState._.AuthToken;

			// Rating sync, country cache, session notice and the device-integrity report run on a
			// background task that is not awaited. The caller's token only affects whether that
			// task starts.
			Task.Factory.StartNew(() =>
			{
				UtilsLite.Extensions.TaskHelper.FireAndForget( AppRatingSyncExecutor._.Execute(AppState.Value.TakeSnapshot(), CancellationToken.None) );

				Singleton<CountryCache>.Instance.EnsureReadyAsync();

				AuthService._.NotifyNewMobileAppUserSessionIfNeeded(CancellationToken.None);

				if ( CrackDetector._.IsCracked())
				{
					var mobileDeviceEvent = new MobileDeviceEventDTO
					{
						EventArgs = CrackDetector._.CrackSymptoms().ToCommaSeparatedString(),
						AppId = AppInfo._.Id,
						AppVersion = AppInfo._.Version,
						MobileDeviceId = MobileDeviceInfo._.MobileDeviceId,
						MobileOperatingSystem = AppEnvironment._.OperatingSystem,
						Event = eMobileDeviceEventDTO.MobileDeviceCracked,
						MobileDeviceInfo = new MobileDeviceInfoDTO
						{
							Manufacturer = MobileDeviceInfo._.Manufacturer,
							Model = MobileDeviceInfo._.Model,
							OperatingSystemVersion = MobileDeviceInfo._.OperatingSystemVersion
						},
						UserName = authToken.UserName
					};

					// The report carries the symptoms joined by commas together with the app and
					// device identity.
					UtilsLite.Extensions.TaskHelper.FireAndForget( MobileDeviceEventProxy._.NotifyEvent(authToken, mobileDeviceEvent, CancellationToken.None) );
				}
			}, cancellationToken).FireAndForget();

			using(PerfEvents.AddScope("BrineNex.Mobile.Core.LoginWorkflow.CompleteLogin"))
			using (DataSynchronizationEngine._.Pause())
			{
				// Bus errors are refreshed with AlwaysExpired and not awaited, so login does not
				// wait on them.
				BusErrorService._.GetBusErrors(authToken, gatewayId, AppEnvironment._.SystemCulture, CacheExpirationPolicy.AlwaysExpired, cancellationToken).FireAndForget();

				Preference preference = Database._.Preferences.GetDefault();
				var currentPlant = Database._.Plants.Get(gatewayId);
				// The guided tour is offered when the user has not turned it off and is not in
				// demo mode. Offering it also forces the cache wipe below.
				bool showGuidedTour = !preference.NeverShowGuidedTour && !AppState._.DemoMode;

				// Removes every cached record of this gateway in each listed table, so later reads
				// are filled from the server instead.
				if (AppState._.AppOptions.FreshDataOnLogin || showGuidedTour)
				{
					Database._.DataItems.RemoveWhere(item => item.GatewayId == gatewayId);
					Database._.TimeProgs.RemoveWhere(item => item.GatewayId == gatewayId);
					Database._.Sequences.RemoveWhere(item => item.GatewayId == gatewayId);
					Database._.EnergyAccounts.RemoveWhere(item => item.GatewayId == gatewayId);
					Database._.CO2Reports.RemoveWhere(item => item.GatewayId == gatewayId);
					Database._.RemoteControls.RemoveWhere(item => item.GatewayId == gatewayId);
					Database._.BusErrors.RemoveWhere(item => item.GatewayId == gatewayId);

					Database._.BsbPlantData.RemoveWhere(item => item.GatewayId == gatewayId);
					Database._.BsbZoneData.RemoveWhere(item => item.GatewayId == gatewayId);
					Database._.BsbHolidays.RemoveWhere(item => item.GatewayId == gatewayId);
				}

				// Clears cached features for this gateway before the Features call below reads
				// them with the Missing policy.
				if (AppState._.AppOptions.FreshFeaturesOnLogin)
				{
					Database._.PlantFeatures.RemoveWhere(item => item.GatewayId == gatewayId);
				}

				// A static flag, so the unit choice of the last plant logged in applies to every
				// proxy.
				ProxyBase.UsMeasurementSystem = currentPlant.MeasurementSystem == eMeasurementSystem.UsCustomary;

				// Failure to read features is the only fatal step before the zone and home data
				// checks.
				var featuresResult = await PlantService._.Features(authToken, gatewayId, false, CacheExpirationPolicy.Missing, cancellationToken);

				if (!featuresResult.Success)
				{
					return LoginWorkflowResult.ServerError(currentPlant, "Failure reading PlantFeatures");
				}

				// Awaited with CancellationToken.None and its result ignored; only its completion
				// matters before zones are read.
				await ZoneService._.NameOptions(authToken, gatewayId, AppEnvironment._.SystemCulture, CancellationToken.None);
		
				// BSB plants must already have at least one cached zone at this point, or login
				// stops with NoZones.
				if (currentPlant.IsBsb)
				{
					IList<Zone> zoneDtos = Database._.Zones.Where(gatewayId);

					if( zoneDtos.IsEmpty() ) return LoginWorkflowResult.NoZones(currentPlant);
				}
				
				using(PerfEvents.AddScope("BrineNex.Mobile.Core.LoginWorkflow.CompleteLogin.GetHomeData"))
				{
					// The first login for a gateway is detected by the absence of cached
					// PlantData.
					bool isFirstTime = ( Database._.PlantData.TryGet(gatewayId) == null );

					try
					{
						AppStateSnapshot snapshot = AppState._.TakeSnapshot();

						//# If it's not the first time, a cache is available: don't let the caller cancel the home data retrieval.
						var token = cancellationToken;
						// Example: with cached PlantData, cancelling the login still lets the
						// queued home data request finish and fill the cache.
						if (!isFirstTime) {
							token = CancellationToken.None;
						}

						DelegateAsyncOperation<IResultInfo<Null>> plantDataOp = null;
						plantDataOp = new DelegateAsyncOperation<IResultInfo<Null>>(
							snapshot, 
							"GetHomeData",
							op => PlantService._.GetHomeData(authToken, gatewayId, null, CacheExpirationPolicy.AlwaysExpired, isFirstRoundTrip: true, requestingOperation: op, cancellationToken: token));

						// The operation queue runs the request; this method only observes its
						// Task.
						OperationQueue._.Enqueue(plantDataOp);

						// On a first login there is no cached data to show, so the fetch is
						// awaited. On failure, a gateway reported offline gives GatewayOffline
						// with its 48-hour flag. Otherwise the result is BusAccessError or
						// ServerError carrying the inner failure id.
						if (isFirstTime) {
							await plantDataOp.Task;
							var plantDataResult = plantDataOp.Result;
							
							if( ! plantDataResult.Success ) {
								ProxyResult<GatewayInfoDTO> info = await PlantProxy._.GatewayInfo(authToken, gatewayId, cancellationToken);
								if( info.Success && info.Result.IsOnline == false ) {

									return LoginWorkflowResult.GatewayOffline(currentPlant, info.Result.IsOffline48H);
								}
								else
								{
									var result = plantDataResult.IsBusAccessError() ? LoginWorkflowResult.BusAccessError(currentPlant) : LoginWorkflowResult.ServerError(currentPlant, "Failure reading PlantData");

									return result.WithInnerFailureReason(plantDataResult.FailureId);
								}
							}

							AppState._.LoginWorkflowCompleted = true;
							Logger.WriteDebug(string.Format("++ REVIEW EVENT ++ Set LoginWorkflowCompleted = {0}", AppState._.LoginWorkflowCompleted));
						} else {
							// With cached data, login returns at once. The continuation later sets
							// LoginWorkflowCompleted; on a null or failed result it also sets
							// NotConnectedWithGateway and signals a gateway communication error.
							UtilsLite.Extensions.TaskHelper.FireAndForget(plantDataOp.Task.ContinueWith(task => {
								if( plantDataOp.Result != null && plantDataOp.Result.Success) {
									AppState._.LoginWorkflowCompleted = true;
									Logger.WriteDebug(string.Format("++ REVIEW EVENT ++ Set LoginWorkflowCompleted = {0}", AppState._.LoginWorkflowCompleted));
									return;
								}
								AppState._.NotConnectedWithGateway = true;

								AppState._.LoginWorkflowCompleted = true;
								Logger.WriteDebug(string.Format("++ REVIEW EVENT ++ Set LoginWorkflowCompleted = {0}", AppState._.LoginWorkflowCompleted));
								Logger.WriteDebug(string.Format("++ REVIEW EVENT ++ Set NotConnectedWithGateway = {0}", AppState._.NotConnectedWithGateway));

								_SignalGwCommunicationError(gatewayId, authToken).FireAndForget();
							}, CancellationToken.None));
						}
					}
					catch(Exception ex)
					{
						ExceptionManager.Manage(ex);
						return LoginWorkflowResult.ServerError(currentPlant, "Failure reading GetHomeData").WithInnerFailureReason(ex.Message);
					}
				} // scope `using PerfEvents.AddScope(...`

				// Runs in the background and is not awaited. For the Nice brand it turns remote
				// control requests back on, and for pilot-capable plants outside demo mode it
				// starts the system state read.
				TaskEx.Run(() =>
				{
					if (AppSettings._.Brand == eBrand.Nice)
					{
						Preference brandPreference = Database._.Preferences.GetDefault();
						if (brandPreference.NeverShowRemoteControlRequests)
						{
							brandPreference.NeverShowRemoteControlRequests = false;	
							Database._.Preferences.AddOrUpdate(brandPreference);
						}
					}

					PlantFeatures features = Database._.PlantFeatures.Get(gatewayId);
					if (!AppState._.DemoMode && AppSettings._.PilotEnabled && features.IsPilotSupported)
					{
						_EnableOrDisableGeofenceDeroga(authToken, gatewayId, CancellationToken.None).FireAndForget();
					}
				}, CancellationToken.None).FireAndForget();
				
				// Every plant type needs at least one cached zone once home data has been
				// requested, or the result is NoZones.
				var zone = Database._.Zones.Where(gatewayId).FirstOrDefault();
				
				if(zone == null)
					return LoginWorkflowResult.NoZones(currentPlant);
		
				AppState._.CurrentGatewayId = currentPlant.GatewayId;
				
				// Failed trackable operations left from earlier sessions are cleared only once
				// login is about to succeed.
				OperationQueue._.ClearFailedTrackableOperations();
					
				// The preference is saved before returning, so the guide is shown only once for
				// this default preference.
				if( showGuidedTour ) {
					preference.NeverShowGuidedTour = true;
					Database._.Preferences.AddOrUpdate(preference);
					return LoginWorkflowResult.ShowGuide(currentPlant);
				}
					
				return LoginWorkflowResult.Success(currentPlant);
			}
		} // method `_CompleteLogin()`

		/// <summary>
		/// Only reads the system state and passes any exception to ExceptionManager; the result is
		/// discarded and nothing is rethrown.
		/// </summary>
		async Task _EnableOrDisableGeofenceDeroga(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
		{
			try
			{
				await PlantDataProxy._.GetSystemState(authToken, gatewayId, cancellationToken);
			}
			catch (Exception ex)
			{
				ExceptionManager.Manage(ex);
			}
		} // EnableOrDisableGeofenceDeroga()

		/// <summary>
		/// Starts from ServerError and narrows it only when gateway info, limited to 3000 ms, says
		/// the gateway is offline. Example: IsOnline false and IsOffline48H true give Offline48h; a
		/// timeout or exception keeps ServerError.
		/// </summary>
		async Task _SignalGwCommunicationError(string gatewayId, AuthToken authToken)
		{					
			GwCommunicationErrorEvent.eError error = GwCommunicationErrorEvent.eError.ServerError;
			try
			{
				var plant = await PlantProxy._.GatewayInfo(authToken, gatewayId, new CancellationTokenSource().WithTimeout(3000).Token);
				if( plant.Success && plant.Result.IsOnline == false ) {
					error = plant.Result.IsOffline48H == true ? GwCommunicationErrorEvent.eError.Offline48h : GwCommunicationErrorEvent.eError.Offline;
				}
			}
			catch (Exception ex)
			{
				ExceptionManager.Manage(ex);
			}
			// Earlier queued events are cleared before this one is enqueued, leaving this error as
			// the latest report for listeners.
			MessageQueue._.Clear();
			MessageQueue._.TryEnqueue(new GwCommunicationErrorEvent(Clock._.UtcNow, GetType().GetSimpleName(), gatewayId, error));
		} // `_SignalGwCommunicationError()`
		
	} // class LoginWorkflow
} // ns
