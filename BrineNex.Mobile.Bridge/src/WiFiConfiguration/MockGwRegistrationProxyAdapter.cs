/*
 * Stands in for the gateway registration adapter when the outcome should be set from outside.
 * Register waits three seconds and then fails or continues according to the Succeeded flag. On the
 * success path it still performs a real plant query through PlantService. Connectivity is always
 * reported as available.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Services;


namespace BrineNex.Mobile.Bridge.WiFiConfiguration {
    public class MockGwRegistrationProxyAdapter : IGwRegistrationProxyAdapter {

        /// <summary>
        /// Set before calling Register to choose the outcome. Its default of false makes every
        /// Register fail with "TestFail".
        /// </summary>
        public bool Succeeded {
            get;
            set;
        }

        public async Task<IResultInfo<int>> Register(GwRegistrationRequestDTO request, string appId, CancellationToken cancellationToken) {
            // Cancelling the token interrupts the delay by throwing, so no result is returned in
            // that case.
            await Task.Delay(3000, cancellationToken); // Simulate time to retrieve HTTP status code of the gw registration procedure.
            if (!Succeeded) { 
                return ResultInfo.Failure<int>("TestFail", 400);
            }
            // Search for user plants
            var myPlants = await PlantService._.MyPlants(AppState._.AuthToken, null, cancellationToken);
            if (!myPlants.Success) {
                // It can't be possible to have no plants 
                return ResultInfo.Failure<int>("TestPlantFail", 400);
            }

            return ResultInfo.Success(0);
        }

        public bool IsInternetReachable() {
            // Always true, so flows that check connectivity before registering never stop at that
            // check.
            return true;
        }

#region Dependencies
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();

#endregion

    }
}
