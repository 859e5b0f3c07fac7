/*
 * Asks the predictive maintenance backend whether a gateway is predicted to need refilling because
 * of low pressure, and wraps the answer in a MaintenancePredictionState. Every path, including
 * proxy failure and any thrown exception, returns a result that carries a state, with Empty
 * standing for no prediction.
 */
using UtilsLite;
using UtilsLite.Patterns;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;

namespace BrineNex.Mobile.Core.Services
{
    public class PredictionMaintenanceService : ServiceBase, IPredictionMaintenanceService
    {
        private const string LOW_PRESSURE_PREDICTION_SERVICE_NAME = "pressure";

        public async Task< IResultInfo< MaintenancePredictionState > > HasLowPressurePredictionAsync( AuthToken authToken, string gatewayId, CancellationToken cancellationToken )
        {
            try
            {
                var maintenanceProxyResult = await _predictionMaintenanceProxy._.CheckAsync( authToken, gatewayId, cancellationToken );

                if( maintenanceProxyResult.Success == false )
                {
                    return ResultInfo.Failure( maintenanceProxyResult.FailureReason(), MaintenancePredictionState.Empty );
                }
                else
                {
                    var predictiveMaintenanceCheckResult = maintenanceProxyResult.Result;

                    if( predictiveMaintenanceCheckResult.Count == 0 )
                    {
                        return ResultInfo.Success( MaintenancePredictionState.Empty );
                    }
                    else
                    {
                        // Matches the first entry of the pressure service that has a variable
                        // named state with the value FillingNeeded. Both strings are compared
                        // case-insensitively in the current culture, and entries from other
                        // services are ignored.
                        var lowPressureModel = predictiveMaintenanceCheckResult.FirstOrDefault( x => x.Service == LOW_PRESSURE_PREDICTION_SERVICE_NAME && x.Variables.Any( y => y.VariableName.Equals( "state", StringComparison.CurrentCultureIgnoreCase ) && y.StringValue.Equals( "FillingNeeded", StringComparison.CurrentCultureIgnoreCase ) ) );

                        if( lowPressureModel != null )
                        {
                            // The matching entry's UtcTimestamp becomes the state's time stamp.
                            return ResultInfo.Success( new MaintenancePredictionState( isLowPressurePrediction: true, timeStamp: lowPressureModel.UtcTimestamp ) );
                        }
                        else
                        {
                            return ResultInfo.Success( MaintenancePredictionState.Empty );
                        }
                    }
                }
            }
            catch( Exception exc )
            {
                // Exceptions from the proxy, including cancellation, become a failure carrying the
                // exception message instead of propagating to the caller.
                return ResultInfo.Failure( exc.Message, MaintenancePredictionState.Empty );
            }
        }

        public readonly Injectable< IPredictiveMaintenanceProxy >                                    _predictionMaintenanceProxy    = new Injectable<IPredictiveMaintenanceProxy>();
    }
}
