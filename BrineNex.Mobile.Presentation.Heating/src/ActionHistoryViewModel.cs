/*
 * Shows the recent action history of the current gateway, read from the local database. Refresh
 * starts a non-awaited fetch of the ten most recent actions, then reloads the list at once.
 * Database change notifications for this gateway pass through a suppressor, and its Survived event
 * triggers the reload.
 */
using System;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Infrastructure;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating
    {
    public class ActionHistoryViewModel : VwModelBase
        {
        public ObservableProperty <CompareableList <ActionHistoryItem>> Items { get; protected set; }
        public readonly Injectable <IPlantService> PlantService = new Injectable <IPlantService>();

        public ActionHistoryViewModel() : base(false)
            {
            m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;
            }

        private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs <Null, EventArgs> e)
            {
            _Refresh();
            }

        public override void Refresh()
            {
            // A single snapshot keeps the token and gateway id read together.
            var snapshot   = AppState.@_.TakeSnapshot();
            var authToken  = snapshot.AuthToken;
            var gatewayId  = snapshot.CurrentGatewayId;

            // Fetching is skipped when not authenticated or no gateway is selected; the reload
            // below still runs either way.
            if (authToken.Authenticated && !gatewayId.IsNullOrBlank())
                PlantService.@_.GetMostRecentActions(authToken, gatewayId, null, 10, System.Threading.CancellationToken.None).FireAndForget();

            _Refresh ();
            }

        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs <SQLite.Repos.IEntity> e)
            {
            var item = e.Value as ActionHistoryItem;
            // Other entity types and items of other gateways are ignored.
            if (item != null && item.GatewayId == AppState.@_.CurrentGatewayId)
                m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
            }

        private void _Refresh ()
            {
            var   items =  Database.@_.ActionHistory.Where (AppState.@_.CurrentGatewayId);
            // The whole list is replaced rather than edited in place.
            Items.Value = new CompareableList <ActionHistoryItem> (items);
            }

        private readonly RepeatedEventSuppressor <Null, EventArgs> m_dbEventSuppressor
                             = new RepeatedEventSuppressor <Null, EventArgs> (500);
        }
    }
