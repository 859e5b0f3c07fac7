/*
 * Sends the user's acceptance or rejection of a gateway's remote-control request to the plant
 * service, naming the request by gateway id and request time and sending the current auth token.
 * Each method shows a wait message that holds the same cancellation source as the service call, so
 * closing the message can stop that call. Both methods return a plain Failure rather than
 * throwing, so callers only need to check the result.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Answers remote-control requests for a gateway, showing a wait message while the call runs.
    /// </summary>
    public class RemoteAccessControlManager: DiagnosableObject
    {
        #region [  Methods  ]

        /// <summary>
        /// Fails without calling the service when RequestedOn is missing; any exception also
        /// becomes a Failure result.
        /// </summary>
        public async Task<IResultInfo<Null>> _Reject(
            Android.Content.Context context,
            RemoteControl remoteControl)
        {
            // Passed to the wait message so dismissing it can cancel the service call.
            var cancellationTokenSource = new CancellationTokenSource();
            // The using block disposes the wait message on every return path, including the
            // Failure paths, and only after the awaited service call has finished.
            using (MessageBox.Value.ShowWait(context, cancellationTokenSource, Android.App.Application.Context.Resources.GetString(Resource.String.RejectingRemoteControlRequest)))
            {
                try
                {
                    // The gateway id and request time are passed together because that pair
                    // identifies which request the service rejects.
                    if (remoteControl.RequestedOn.HasValue)
                        return await PlantService.Value.RejectRemoteControlRequest(AppState.Value.AuthToken,
                            remoteControl.GatewayId,
                            remoteControl.RequestedOn.Value,
                            cancellationTokenSource.Token);
                    return ResultInfo.Failure();
                }
                catch
                {
                    // If a cancellation from the wait message ends in an exception, that exception
                    // also ends here as a Failure.
                    return ResultInfo.Failure();
                }
            }
        }

        /// <summary>
        /// Same rules as _Reject: no RequestedOn or any exception gives a Failure result.
        /// </summary>
        public async Task<IResultInfo<Null>> _Accept(
            Android.Content.Context context,
            RemoteControl remoteControl)
        {
            // A new source for each call means cancelling one request's wait message cannot cancel
            // another request.
            var cancellationTokenSource = new CancellationTokenSource();
            using (MessageBox.Value.ShowWait(context, cancellationTokenSource, Android.App.Application.Context.Resources.GetString(Resource.String.AcceptingRemoteControlRequest)))
            {
                try
                {
                    if (remoteControl.RequestedOn.HasValue)
                        return await PlantService.Value.AcceptRemoteControlRequest(AppState.Value.AuthToken,
                            remoteControl.GatewayId,
                            remoteControl.RequestedOn.Value,
                            cancellationTokenSource.Token);
                    return ResultInfo.Failure();
                }
                catch
                {
                    return ResultInfo.Failure();
                }
            }
        }

        #endregion
        #region [  Properties  ]

        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<IClock> Clock = new Injectable<IClock>();
        /// <summary>
        /// AuthToken is read from this state on each call, so a token that changes between calls is
        /// still used.
        /// </summary>
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<IMessageBox> MessageBox = new Injectable<IMessageBox>();

        #endregion
    }
}
