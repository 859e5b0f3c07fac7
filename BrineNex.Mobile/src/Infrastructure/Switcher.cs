/*
 * Switches the app's current zone after fetching fresh data from the services. Both public methods
 * read the auth token and current gateway from the shared app state and show a cancellable wait
 * indicator. They fetch zone data and, for the heating time-program variant, also the time
 * programs that the plant mode allows for that zone. The app state's plant environment is replaced
 * by one moved to the new zone only when every fetch succeeds. A failed fetch shows a generic
 * error and a cancellation shows an info message, and in both cases the zone stays unchanged.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;

using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using System.Threading.Tasks;
using Android.Content.Res;

using Android.Content;
using Android.App;

namespace BrineNex.Mobile.Infrastructure
{
    public class Switcher : ISwitcher
    {
        #region construction and destruction
        public Switcher(AppState appState, IMessageBox messageBox, IPlantService plantService, IZoneService zoneService, ITimeProgService timeProgService, IDatabase database)
        {
            Check.That<PreCondition>()
                .WithId("160415212711")
                .IsNotNull(appState)
                .WithId("160415212731")
                .IsNotNull(messageBox)
                .WithId("160415212741")
                .IsNotNull(plantService)
                .WithId("160415212751")
                .IsNotNull(zoneService)
                .WithId("160418095802")
                .IsNotNull(timeProgService)
                .WithId("160415223601")
                .IsNotNull(database);

            m_appState = appState;
            m_messageBox = messageBox;
            m_plantService = plantService;
            m_zoneService = zoneService;
            m_timeProgService = timeProgService;
            m_database = database;
        }
        #endregion

        #region methods
		/// <summary>
		/// Zone numbers must lie from 1 to 6; 0 or 7 fail the precondition before any UI is shown.
		/// </summary>
		public async Task SwitchZone(Activity context, int newZoneNum)
        {
            Check.That<PreCondition>()
               .WithId("160415213027")
               .IsNotNull(context)
               .WithId("160418093339")
                 .IsTrue(newZoneNum >= 1 && newZoneNum <= 6);

            var cts = new System.Threading.CancellationTokenSource();

            // The indicator is given the token source whose token every fetch uses; leaving the
            // using block disposes it on every path, including the early returns.
            using (m_messageBox.ShowWait(context, cts))
            {
                try
                {
                    AuthToken authToken = m_appState.AuthToken;
                    string currGatewayId = m_appState.CurrentGatewayId;

                    var zoneDataMsgResInfo = await m_zoneService.GetData(authToken, currGatewayId, newZoneNum, CacheExpirationPolicy.Slow, cts.Token);

                    if (!zoneDataMsgResInfo.Success)
                    {
                        m_messageBox.ShowError(context, context.Resources.GetString(Resource.String.General_Error));
                        return;
                    }

                    // The new environment is assigned back to the shared app state, so the zone
                    // switch becomes visible only after the fetch has succeeded.
                    m_appState.PlantEnvironment = m_appState.PlantEnvironment.ChangeZone(newZoneNum);
                }
                catch (TaskCanceledException)
                {
                    // Only TaskCanceledException is handled here; other exceptions leave the
                    // method after the wait indicator has been disposed.
                    m_messageBox.ShowInfo(context, context.Resources.GetString(Resource.String.General_Cancelled));
                }
            }
		}

		public async Task SwitchChTimeProg(Activity context, int newZoneNum)
		{
			Check.That<PreCondition>()
				 .WithId("160415213027")
				.IsNotNull(context)
				.WithId("160418093339")
				 .IsTrue(newZoneNum >= 1 && newZoneNum <= 6);

			var cts = new System.Threading.CancellationTokenSource();

			using (m_messageBox.ShowWait(context, cts))
			{
				try
				{
					AuthToken authToken = m_appState.AuthToken;
					string currGatewayId = m_appState.CurrentGatewayId;

					var zoneDataMsgResInfo = await m_zoneService.GetData(authToken, currGatewayId, newZoneNum, CacheExpirationPolicy.Slow, cts.Token);

					if (!zoneDataMsgResInfo.Success)
					{
						m_messageBox.ShowError(context, context.Resources.GetString(Resource.String.General_Error));
						return;
					}

					// Plant data is read with Get and dereferenced directly; its plant mode
					// decides which time program IDs are requested for this zone.
					var plantModeOption = m_database.PlantData.Get(m_appState.CurrentGatewayId).PlantMode;
					var timeProgIds = PlantModeHelper.AllowedTimeProgListForZone(plantModeOption, newZoneNum);
					var timeProgsMsgResInfo = await m_timeProgService.GetTimeProgs(authToken, currGatewayId, timeProgIds, CacheExpirationPolicy.Slow, cts.Token);

					if (!timeProgsMsgResInfo.Success)
					{
						m_messageBox.ShowError(context, context.Resources.GetString(Resource.String.General_Error));
						return;
					}

					// The zone changes only after both fetches succeed.
					m_appState.PlantEnvironment = m_appState.PlantEnvironment.ChangeZone(newZoneNum);
				}
				catch (TaskCanceledException)
				{
					m_messageBox.ShowInfo(context, context.Resources.GetString(Resource.String.General_Cancelled));
				}
			}
		}
        #endregion

        #region data members
        /// <summary>
        /// Shared app state, read for the token and gateway and written with the new environment.
        /// </summary>
        private readonly AppState m_appState;
        private readonly IMessageBox m_messageBox;
        private readonly IPlantService m_plantService;
        private readonly IZoneService m_zoneService;
		private readonly ITimeProgService m_timeProgService;
        private readonly IDatabase m_database;
        #endregion
    }
}
