/*
 * Drives a login from credentials to a ready plant environment and returns an eLoginWorkflowResult
 * naming the first step that stopped it. Login resets demo mode and turns it on for a demo user,
 * loads per-user options, checks the app version and authenticates. Outside demo mode it then
 * enrolls for cloud notifications. It fetches plants and cat profiles and passes the gateway of a
 * single plant to CompleteLogin. CompleteLogin refreshes that gateway's blocking errors and plant
 * data, then builds the PlantEnvironment stored in the shared AppState from local database rows.
 * Both methods hold a synchronization pause for their whole run, and an early return leaves
 * DemoMode and AppOptions as already set.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.CloudMessages;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Conditionals;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core
{
    public class LoginWorkflow : ILoginWorkflow
    {
        #region constructors

        /// <summary>
        /// Every dependency goes through the precondition chain before it is stored, so no field
        /// can be left null once construction succeeds.
        /// </summary>
        public LoginWorkflow(
            IAuthService authService,
            AppState appState,
            IPlantService plantService,
            ICatService catService,
            IDatabase database,
            IMobileAppProxy mobileAppProxy,
            IDataSynchronizationEngine dataSynchronizationEngine,
            IDemoBootstrapper demoBootstrapper,
			ICloudNotificationEnrollerFactory cloudNotificationEnrollerFactory,IAppEnvironment appEnvironment,IDemoEnvironment demoEnvironment)
        {
            Check.That<PreCondition>()
                .WithId("710201000645").IsNotNull( authService)
                .WithId("710201000646").IsNotNull( appState)
                .WithId("710201000647").IsNotNull( plantService)
                .WithId("710201000648").IsNotNull( catService)
                .WithId("710201000649").IsNotNull( database)
                .WithId("710201000650").IsNotNull( mobileAppProxy)
                .WithId("710201000651").IsNotNull( dataSynchronizationEngine)
                .WithId("710201000652").IsNotNull( demoBootstrapper)
                .WithId("710201000653").IsNotNull(cloudNotificationEnrollerFactory)
                .WithId("710201000654").IsNotNull(appEnvironment)
                .WithId("150423084003").IsNotNull(demoEnvironment);
            
            m_authService = authService;
            m_appState = appState;
            m_plantService = plantService;
            m_catService = catService;
            m_database = database;
            m_mobileAppProxy = mobileAppProxy;
            m_dataSynchronizationEngine = dataSynchronizationEngine;
            m_demoBootstrapper = demoBootstrapper;
			m_cloudNotificationEnrollerFactory = cloudNotificationEnrollerFactory;
            m_appEnvironment = appEnvironment;
            m_demoEnvironment = demoEnvironment;
        }

        #endregion

        #region public properties

        #endregion

        #region public methods

        /// <summary>
        /// Steps run in a fixed order and the first failure decides the result. NoPlants is
        /// returned before cat profiles are requested, but MultiPlant only after they load
        /// successfully.
        /// </summary>
        public virtual async Task<eLoginWorkflowResult> Login(string usr, string pwd, bool rememberMe, eMobileOperatingSystemDTO operatingSystem, System.Version appVersion, string appId , CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("710201000655").IsNotNullOrEmpty(usr)
                .WithId("710201000656").IsNotNullOrEmpty(pwd)
                .WithId("710201000657").IsTrue(EnumHelper<eMobileOperatingSystemDTO>.Contains(operatingSystem))
                .WithId("710201000658").IsNotNull(appVersion)
                .WithId("710201000659").IsNotNullOrEmpty(appId);

            // The pause handle is disposed on every exit path, including early returns and
            // exceptions. CompleteLogin opens a second pause nested inside this one.
            using (m_dataSynchronizationEngine.Pause())
            {

                // Cleared first so a demo flag from an earlier session does not carry over; only a
                // user recognised as a demo user sets it again and runs the bootstrapper.
                m_appState.DemoMode = false;
                if (m_demoEnvironment.IsDemoUser(usr))
                {
                    m_appState.DemoMode = true;
                    m_demoBootstrapper.Run();
                }

            
			    // Options are derived from the user name before any server call, so the logging
			    // settings below apply to every later step.
			    m_appState.AppOptions = AppOptions.FromUser(usr);

                // our custom conditional compilation flag that is set to true for Windows Phone Release or Android release builds.
                Flags flags = new Flags();

                if (flags.Release) 
			    {
				    // Only release builds let the user's option decide logging; in other builds
				    // the current logging level and performance logging are left untouched.
				    Logger.LoggingLevel = m_appState.AppOptions.DebugLoggingEnabled ? eLoggingLevel.Debug : eLoggingLevel.None;
				    CodePerformanceLogger.Enabled = m_appState.AppOptions.DebugLoggingEnabled;
			    }

                // A failed call maps to ServerError. A successful call whose result is false maps
                // to AppRequiresUpgrade.
                var checkVersionResult = await m_mobileAppProxy.CheckVersion(operatingSystem, appVersion, appId,cancellationToken);
                if (!checkVersionResult.Success)
                    return eLoginWorkflowResult.ServerError;

                if (!checkVersionResult.Result)
                    return eLoginWorkflowResult.AppRequiresUpgrade;

                var authResult = await m_authService.Authenticate(usr, pwd, rememberMe,cancellationToken);
                if (!authResult.Success)
                    return eLoginWorkflowResult.AuthFailed;	

                // Demo sessions skip enrollment; outside demo mode a fresh enroller is created on
                // each login.
                if (!m_appState.DemoMode)
                {
                    ICloudNotificationEnroller cloudNotificationEnroller = m_cloudNotificationEnrollerFactory.Create();
                    await cloudNotificationEnroller.Enroll();
                }

                // The token is read from the shared app state rather than from authResult.
                var plantResult = await m_plantService.MyPlants(m_appState.AuthToken, appId,cancellationToken);
                if (!plantResult.Success)
                    return eLoginWorkflowResult.ServerError;

                if (!plantResult.Result.Any())
                    return eLoginWorkflowResult.NoPlants;

                var catProfilesResult = await m_catService.GetMyProfiles(m_appState.AuthToken,cancellationToken);
                if (!catProfilesResult.Success)
                    return eLoginWorkflowResult.ServerError;

                // Example: a list of two plants returns MultiPlant without any zone check, while a
                // list of one plant continues to the zone check below.
                if (plantResult.Result.Count > 1)
                    return eLoginWorkflowResult.MultiPlant;
                
                var plant = plantResult.Result.First();
                // Zones are looked up in the local database by the plant's gateway id, and an
                // empty set stops the login before CompleteLogin runs.
                if(m_database.Zones.Where(plant.GatewayId).IsEmpty())
                    return eLoginWorkflowResult.NoZones;

                return await CompleteLogin(plant.GatewayId,cancellationToken);
            }
        }
        
        /// <summary>
        /// Public so it can run for any gateway id; it takes its own synchronization pause and only
        /// sets PlantEnvironment when it returns Success.
        /// </summary>
        public virtual async Task<eLoginWorkflowResult> CompleteLogin(string gatewayId, CancellationToken cancellationToken)
        {
            using (m_dataSynchronizationEngine.Pause())
            {
                // This is silent because this result is not relevant at this stage because we will receive PlantDataChanged or LiveDataChanged when thibks go down
                await m_plantService.GetBlockingErrors(m_appState.AuthToken, gatewayId, m_appEnvironment.SystemCulture, CachePolicies.CacheExpirationPolicy.AlwaysExpired, cancellationToken);
   
                // force plant synchronization
                var plantDataResult = await m_plantService.GetData(m_appState.AuthToken, gatewayId, null, CachePolicies.CacheExpirationPolicy.Default, false, cancellationToken);
                // A failed data fetch is split into BusAccessError or ServerError by the result's
                // own classification.
                if (!plantDataResult.Success)
                    return plantDataResult.IsBusAccessError() ? eLoginWorkflowResult.BusAccessError : eLoginWorkflowResult.ServerError;

                // The first zone data row for the gateway supplies the zone number. A missing row
                // returns NoZones even after Login's zone check passed, because it reads ZoneData,
                // not Zones.
                var zoneData = m_database.ZoneData.Where(gatewayId).FirstOrDefault();
                if (zoneData == null)
                    return eLoginWorkflowResult.NoZones;

                var plant = m_database.Plants.Get(gatewayId);
                // PlantEnvironment is assigned only here, after every check has passed.
                m_appState.PlantEnvironment = new PlantEnvironment(plant,zoneData.ZoneNumber);
                return eLoginWorkflowResult.Success;
            }
        }

        #endregion

        #region private  methods

        #endregion
        
        #region private fields

        private readonly IAuthService m_authService;
        private readonly AppState m_appState;
        private readonly IPlantService m_plantService;
        private readonly ICatService m_catService;
        private readonly IDatabase m_database;
        private readonly IMobileAppProxy m_mobileAppProxy;
        private readonly IDataSynchronizationEngine m_dataSynchronizationEngine;
        private readonly IDemoBootstrapper m_demoBootstrapper;
        private readonly ICloudNotificationEnrollerFactory m_cloudNotificationEnrollerFactory;
        private readonly IAppEnvironment m_appEnvironment;
        private readonly IDemoEnvironment m_demoEnvironment;

        #endregion
    }
}
