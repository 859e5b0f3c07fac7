/*
 * Dashboard page listing operation history for the current gateway and zone. On view creation it
 * builds a map from action kind to label and icon, shows the next maintenance date from the stored
 * profile, and adds ten child item fragments in one transaction. _RefreshRows reads history rows
 * from the local database and shows each in the next child fragment, hiding the rest. While the
 * page is started it listens for zone changes and database history changes. Both lead to
 * _RefreshRows; zone changes and start also call PlantService.GetMostRecentActions with a count of
 * ten.
 */
namespace BrineNex.Mobile
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Android.OS;
    using Android.Support.V4.App;
    using Android.Views;
    using Android.Widget;

    using BrineNex.Mobile.Core.Services;
    using BrineNex.Mobile.Entities;
    using BrineNex.Mobile.Entities.Repos;
    using BrineNex.Mobile.Infrastructure;

    using UtilsLite;
    using UtilsLite.Extensions;
    using UtilsLite.Patterns;

    using Fragment = Android.Support.V4.App.Fragment;

    public class OperationHistoryPageFragment : PageFragmentBase
    {
        /// <summary>
        /// Filled in _DoCreateView; _RefreshRows indexes it by row.ActionKind, so any action kind
        /// missing here throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<eActionKind, HistoryItem> m_historyItemMap = new Dictionary<eActionKind, HistoryItem>();

        /// <summary>
        /// The ten child fragments in display order; row i is shown in fragment i.
        /// </summary>
        private readonly List<OperationHistoryItemFragment> m_fragments = new List<OperationHistoryItemFragment>();

        [Inject]
        public IPlantService PlantService { get; set; }

        [Inject]
        public IDatabase Database { get; set; }

        /// <summary>
        /// Limits OnStart to one refresh per created view; _DoCreateView resets it.
        /// </summary>
        private bool m_runOnce;

        private void _RefreshRows()
        {
            var rows = Database.ActionHistory.Where(this.AppState.Value.CurrentGatewayId, this.AppState.Value.CurrentZoneNumber);

            // Hides every item first, so rows from a previous zone vanish when the new zone has
            // fewer rows.
            m_fragments.Each(f => f.Hide());

            var idx = 0;
            // Each row takes the next fragment, so the row count must not exceed the ten fragments
            // created in _DoCreateView.
            foreach (var row in rows)
            {
                m_fragments[idx].Show(m_historyItemMap[row.ActionKind]);
                idx++;
            }
        }
        
        #region Event Handlers
        
        private async void _Handle_AppState_CurrentZoneChanged(object sender, EventArgs e)
        {
            // Refreshes at once from local data. The service call's result is discarded, so any
            // later change reaches the screen only through the ActionHistory.Changed handler.
            _RefreshRows();
            await PlantService.GetMostRecentActions(this.AppState.Value.AuthToken, this.AppState.Value.CurrentGatewayId, this.AppState.Value.CurrentZoneNumber, 10, new CancellationTokenSource().Token);
        }

        private void _Handle_ActionHistory_Changed(object sender, EventArgs eventArgs)
        {
            // Skipped when the fragment has no activity; RunOnUiThread moves the refresh onto the
            // UI thread, where the child fragments must be updated.
            if (Activity != null)
            {
                Activity.RunOnUiThread(_RefreshRows); 
            }
        }
        #endregion Event Handlers

        protected override async void _DoStartFragment(Bundle bundle, bool swipeOccurred)
        {
            // These subscriptions are removed in _DoStopFragment, so repeated start and stop
            // cycles do not stack handlers.
            this.AppState.Value.CurrentZoneChanged += _Handle_AppState_CurrentZoneChanged;
            this.Database.ActionHistory.Changed += _Handle_ActionHistory_Changed;

            var manager = this.Activity as IBarManager;
            if (manager != null)
                manager.ShowDefaultBar();
            // The result is not used, and the token comes from a new source that nothing cancels.
            await PlantService.GetMostRecentActions(this.AppState.Value.AuthToken, this.AppState.Value.CurrentGatewayId, this.AppState.Value.CurrentZoneNumber, 10, new CancellationTokenSource().Token);

            // A fixed 500 ms wait before reading the database again.
            await Task.Delay(500);
            _RefreshRows();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Refreshes on the first OnStart after each view creation, filling the rows before
            // _DoStartFragment's service call completes.
            if (!m_runOnce)
            {
                m_runOnce = true;
                _RefreshRows();
            }
        }

        protected override void _DoStopFragment()
        {
            this.AppState.Value.CurrentZoneChanged -= _Handle_AppState_CurrentZoneChanged;
            this.Database.ActionHistory.Changed -= _Handle_ActionHistory_Changed;
        }

        protected override View _DoCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Reset so a re-created view gets its single OnStart refresh, and the collections are
            // cleared so the Adds below do not hit duplicate keys or add a second set of
            // fragments.
            m_runOnce = false;
            m_fragments.Clear();
            m_historyItemMap.Clear();

            RootView = inflater.Inflate(Resource.Layout.Dashboard_OperationHistoryPage, container, false);

            m_historyItemMap.Add(eActionKind.PermitToWork, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_PermitToWork), Resource.Drawable.MainIcon16));
            m_historyItemMap.Add(eActionKind.PriorityMode, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_PriorityMode), Resource.Drawable.TinyIconQuarterPhaseDisabled));
            m_historyItemMap.Add(eActionKind.ProgrammingsDeactivate, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_ProgrammingsDeactivate), Resource.Drawable.TinyIconQuarterPhaseGreen));
            m_historyItemMap.Add(eActionKind.ProgrammingsActivate, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_ProgrammingsActivate), Resource.Drawable.TinyIconQuarterPhaseGreen));
            m_historyItemMap.Add(eActionKind.ProgrammingsEditZone, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_ProgrammingsEditZone), Resource.Drawable.TinyIconQuarterPhaseYellow));
            m_historyItemMap.Add(eActionKind.ProgrammingsCopy, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_ProgrammingsCopyOrDuplicate), Resource.Drawable.TinyIconQuarterPhaseBlue));
            m_historyItemMap.Add(eActionKind.TemperatureChange, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_TemperatureChange), Resource.Drawable.TinyIconQuarterPhaseFullWhite));
            m_historyItemMap.Add(eActionKind.ModeChange, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_OperatingMode), Resource.Drawable.TinyIconQuarterPhaseGray));
            m_historyItemMap.Add(eActionKind.EditGatewayName, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_RenameGateway), Resource.Drawable.TinyIconQuarterPhaseOrange));
            m_historyItemMap.Add(eActionKind.Login, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_Login), Resource.Drawable.TinyIconQuarterPhaseRed));
            m_historyItemMap.Add(eActionKind.Logout, new HistoryItem(Resources.GetText(Resource.String.OperationHistoryPageFragment_HistoryKind_Logout), Resource.Drawable.TinyIconQuarterPhaseEmpty));

            var textNextMaintenance = this.FindViewById<TextView>(Resource.Id.textNextMaintenance);
            // The text stays "-" when there is no profile for the gateway or it has no maintenance
            // date.
            var catProfile = this.Database.CatProfiles.TryGet(this.AppState.Value.CurrentGatewayId);
            textNextMaintenance.Text = "-";
            if (catProfile != null)
            {
                if (catProfile.NextMaintenance != null)
                {
                    // Format gives day without a leading zero, abbreviated month and four-digit
                    // year, in the current culture.
                    textNextMaintenance.Text = catProfile.NextMaintenance.Value.ToString("d MMM yyyy");
                }
            }

            var transaction = this.SupportFragmentManager.BeginTransaction();
            // Ten items, matching the count passed to GetMostRecentActions.
            for (var ix = 0; ix < 10; ix++)
            {
                var fragment = _SafeAddFragment(new OperationHistoryItemFragment(), "item_{0}".FormatMe(ix), transaction, Resource.Id.OperationHistoryPage__items, null); 
                m_fragments.Add(fragment);
            }

            // Committed once, after all ten fragments are added to the same transaction.
            transaction.Commit();

            FontManager.SetTypefaceRecursive(RootView);
            return RootView;
        }

        #region User-defined types

        /// <summary>
        /// Immutable pair of label text and drawable resource id for one action kind.
        /// </summary>
        public class HistoryItem
        {
            private readonly string m_text;
            private readonly int m_imageId;

            public string Text { get { return m_text; } }
            public int ImageId { get { return m_imageId; } }

            public HistoryItem(string text, int imageId)
            {
                m_text = text;
                m_imageId = imageId;
            }
        }

        #endregion
    }
}
