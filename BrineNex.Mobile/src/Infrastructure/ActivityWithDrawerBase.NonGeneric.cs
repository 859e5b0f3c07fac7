/*
 * Builds an abstract base activity that runs a side navigation drawer. The drawer shows a list of
 * the current user's plants and a set of feature entries, and each click leads to another
 * activity. _SetToolbarWithDrawer must be called once the drawer and toolbar layouts are in the
 * content view. It reads plants from Database and fills the entries from DrawerViewModel flags,
 * and the burger click runs it again after refreshing the model. Plant changes in the database are
 * collapsed by a RepeatedEventSuppressor, then sent as a message through a pause handler that is
 * resumed and paused with the activity, and that message reloads the plant list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Reports;
using BrineNex.Mobile.Support;
using BrineNex.Mobile.TimeProgramming;
using BrineNex.Mobile.WiFiConfiguration;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite.Droid;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Subclasses get the drawer behaviour by calling _SetToolbarWithDrawer, and
    /// _SetAndShowToolbarTitle when they show a title. The view accessors further down look their
    /// views up on every access, so these methods only work once the drawer and toolbar layouts are
    /// part of the content view.
    /// </summary>
    public abstract class ActivityWithDrawerBase : FragmentActivityBase
    {
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<IAuthService> AuthService = new Injectable<IAuthService>();
        /// <summary>
        /// Collapses bursts of plant change events into fewer refreshes. The 500 is passed to the
        /// suppressor unchanged, and its Survived event is the only thing here that leads to a
        /// plant list reload.
        /// </summary>
        readonly RepeatedEventSuppressor<Null, EventArgs> m_eventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);

        /// <summary>
        /// Replaced with a new instance each time _SetToolbarWithDrawer runs. _RefreshPlantList
        /// writes into whichever instance is current.
        /// </summary>
        Adapter m_plantListAdapter;
        /// <summary>
        /// Created in OnCreate and resumed or paused in OnResume and OnPause. Messages sent to it
        /// end up in _OnMessageReceived.
        /// </summary>
        PauseHandlerDelegate m_pauseHandler;
        /// <summary>
        /// Source of every visibility flag in _PopulateDrawer and of the branch choices in the
        /// click handlers. It is refreshed only on a burger click.
        /// </summary>
        readonly DrawerViewModel m_model = new DrawerViewModel();

        /// <summary>
        /// The preconditions stop early if drawer.xml, toolbar.xml or the drawer layout is missing.
        /// The burger handler calls this method again, so every subscription here is removed before
        /// it is added.
        /// </summary>
        protected void _SetToolbarWithDrawer()
        {
            Check.That<PreCondition>().WithId("190926165927").IsNotNull(FindViewById(Resource.Id.drawerLayout), "drawer.xml has to be included in current activity").WithId("190926165551").IsNotNull(_IconToolbarBurger, "toolbar.xml has to be included in current activity")
                 .WithId("190926165553").IsNotNull(_DrawerLayout, "Resource.Id.drawerLayout has to be present");

            Login lastLogin = Database.@_.Logins.TryGetMostRecent();

            // When there is no stored login, the plant name and the arrow menu stay as the layout
            // defines them.
            if (lastLogin != null && lastLogin.IsCat == true)
            {
                _TxtSelectedPlant.Visible(false);
                _LytArrowMenu.Visible(false);  
            }

            // Removing before adding keeps exactly one burger handler attached, however often this
            // method runs.
            _IconToolbarBurger.Click -= _Handle_Burger_Click;
            _IconToolbarBurger.Click += _Handle_Burger_Click;

            AppStateSnapshot appStateSnapshot = AppState.@_.TakeSnapshot();

            // Only plants owned by the user name in the current auth token are listed.
            IList<Plant> plants = Database.@_.Plants.OwnedBy(appStateSnapshot.AuthToken.UserName);

            // A fresh adapter drops the list shown before. Removing ItemClick on a brand-new
            // instance has no effect, but it keeps the same pattern as the other subscriptions.
            m_plantListAdapter = new Adapter(plants);
            m_plantListAdapter.ItemClick -= _Handle_Plant_Click;
            m_plantListAdapter.ItemClick += _Handle_Plant_Click;

            _DrawerRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _DrawerRecyclerView.SetAdapter(m_plantListAdapter);

            _PopulateDrawer();
        }

        /// <summary>
        /// Shows the text title in place of the title icon. It also marks the activity as having a
        /// drawer, which makes OnBackPressed use drawer navigation instead of the default back
        /// behaviour.
        /// </summary>
        protected void _SetAndShowToolbarTitle(string title)
        {
            _TxtToolbarTitle.Text = title;
            _TxtToolbarTitle.Visibility = ViewStates.Visible;
            _IcoToolbarTitle.Visibility = ViewStates.Gone;

            ReallyHasDrawer = true;
        }

        /// <summary>
        /// Stays false until _SetAndShowToolbarTitle runs. It is virtual, so a subclass can report
        /// its own value to OnBackPressed.
        /// </summary>
        public virtual bool ReallyHasDrawer { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The Survived subscription is added once per activity instance, here, and is not
            // removed in this class.
            m_pauseHandler = new PauseHandlerDelegate(_OnMessageReceived);
            m_eventSuppressor.Survived += _Handle_EventSuppressor_Survived;
        }

        /// <summary>
        /// Without a drawer, back behaves as usual. HomeActivity exits the app. If a gateway is
        /// selected but not connected, the launcher restarts as root for that gateway. Otherwise
        /// HomeActivity is brought forward with ClearTop and SingleTop, which reuses an existing
        /// Home instance and finishes the activities above it.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!ReallyHasDrawer)
            {
                base.OnBackPressed();
                return;
            }

            if (this is HomeActivity)
            {           
                _ExitApp();
                return;
            }

            if (AppState.@_.HasCurrentGateway && AppState.@_.NotConnectedWithGateway)
            {
                AppLauncherActivity.StartAsRoot(this, AppState.@_.CurrentGatewayId);
                return;
            }

            var intent = new Intent(this, typeof(HomeActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            StartActivity(intent);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Subscribed in OnStart and removed in OnStop, so only a started activity reacts to
            // database changes. All three events share one handler, which filters for plants.
            Database.@_.EntityChanged += _Handle_Database_EntityChanged;
            Database.@_.EntityAdded += _Handle_Database_EntityChanged;
            Database.@_.EntityRemoved += _Handle_Database_EntityChanged;

            // Closes the drawer without animation, so an activity that is shown again never
            // appears with its drawer left open. The null-conditional call covers layouts without
            // a drawer.
            _DrawerLayout?.CloseDrawer(GravityCompat.Start, false);
        }

        protected override void OnStop()
        {
            base.OnStop();

            Database.@_.EntityChanged -= _Handle_Database_EntityChanged;
            Database.@_.EntityAdded -= _Handle_Database_EntityChanged;
            Database.@_.EntityRemoved -= _Handle_Database_EntityChanged;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Lets the pause handler deliver plant refresh messages again once the activity is in
            // the foreground.
            m_pauseHandler.Resume();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // From here until OnResume, plant refresh messages go to a paused handler.
            m_pauseHandler.Pause();
        }

        /// <summary>
        /// Clicking the entry for the current activity only closes the drawer. A
        /// BottomSheetBlockingErrorActivity finishes itself and still navigates. BeforeLeaving runs
        /// before the start, and ClearTop with SingleTop reuses an existing instance of the target
        /// in the task.
        /// </summary>
        private void _StartActivity<T>() where T : FragmentActivityBase
        {
            if (typeof(T) == GetType())
            {
                _DrawerLayout.CloseDrawer(GravityCompat.Start);
                return;
            }

            if (GetType() == typeof(BottomSheetBlockingErrorActivity))
            {
                Finish();
            }

            (this as IActivityWithDrawerLifeCycle)?.BeforeLeaving();

            Intent intent = new Intent(this, typeof(T));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            StartActivity(intent);
        }

        /// <summary>
        /// Does the same first two checks as _StartActivity but neither calls BeforeLeaving nor
        /// starts anything. The return inside it only leaves this helper, so the caller goes on to
        /// start its own activity in every case.
        /// </summary>
        private void _CheckBottomSheetBlockingError<T>() where T : FragmentActivityBase
        {
            if (typeof(T) == GetType())
            {
                _DrawerLayout.CloseDrawer(GravityCompat.Start);
                return;
            }

            if (GetType() == typeof(BottomSheetBlockingErrorActivity))
            {
                Finish();
            }
        }

        /// <summary>
        /// Used when the target needs arguments that only its own start method supplies. T serves
        /// only for the same-activity check, and startAction does the actual launch.
        /// </summary>
        private void _StartActivity<T>(Action startAction)
        {            
            Check.That<PreCondition>().WithId("200311193208").IsNotNull(startAction);

            if (typeof(T) == GetType())
            {
                _DrawerLayout.CloseDrawer(GravityCompat.Start);
                return;
            }

            if (GetType() == typeof(BottomSheetBlockingErrorActivity))
            {
                Finish();
            }

            (this as IActivityWithDrawerLifeCycle)?.BeforeLeaving();

            startAction.Invoke();
        }

        /// <summary>
        /// Copies the model's flags and texts onto the drawer views, then reattaches every click
        /// handler. It is safe to call repeatedly because handlers are removed before they are
        /// added.
        /// </summary>
        private void _PopulateDrawer()
        {
            _TxtSelectedPlant.Text = m_model.PlantName;

            _LytItemHome.VisibleOrGone(m_model.HomeItemVisible);

            _LytItemTimeProg.VisibleOrGone(m_model.AnyProgramItemVisible);

            // The active program icon is only ever set, never cleared, so when the flag is false
            // the image stays as the layout or an earlier call left it.
            if (m_model.SmartProgramItemVisible)
            {
                _ImgProgram.SetImageResource(Resource.Drawable.ic_summary_program_active);
            }

            _LytItemModOp.VisibleOrGone(m_model.OperativeModeItemVisible);        

            _LytItemSmartFun.VisibleOrGone(m_model.SmartFunctionsItemVisible);

            _LytBsbHolidays.VisibleOrGone(m_model.BsbHolidaysItemVisible);   
            _LytConsumption.VisibleOrGone(m_model.ConsumptionsItemVisible);

            _LytPlantSettings.VisibleOrGone(m_model.AnyPlantSettingsItemVisible);

            _LytVmc.VisibleOrGone(m_model.VmcSummaryItemVisible);

            _LytDhwSettings.VisibleOrGone(m_model.AnyDhwItemVisible);
                      
            _LytAssistance.VisibleOrGone(m_model.AssistanceItemVisible);

            _LytGuest.VisibleOrGone(m_model.GuestItemVisible);

            _LytSupport.VisibleOrGone(m_model.SupportItemVisible);
          
            _LytProfile.VisibleOrGone(m_model.ProfileSettingsItemVisible);

            _LytDiscover.VisibleOrGone(m_model.DiscoverBrandItemVisible);

            // The discover label is the discover_with string with the configured brand inserted
            // through FormatMe.
            _TxtDiscover.Text = GetString(Resource.String.discover_with).FormatMe(AppSettings.@_.Brand);
            _LoadDiscoverImageByBrand();

            _LytItemLogout.VisibleOrGone(m_model.LogOutItemVisible);

            // Adding a plant is hidden in demo mode and otherwise always offered.
            _BtnAddPlant.VisibleOrGone(!AppState.@_.DemoMode);

            // Unsubscribing first means each handler ends up attached once per view, even after
            // many populate calls.
            _UnsubscribeFromEventHandlers();
            _SubscribeToEventHandlers();
        }

        private void _UnsubscribeFromEventHandlers()
        {       
            _LytItemHome.Click -= _Handle_Home_Click;
            _LytItemTimeProg.Click -= _Handle_TimeProg_Click;
            _LytItemModOp.Click -= _Handle_OperMode_Click;
            _LytProfile.Click -= _Handle_Profile_Click;
            _LytGuest.Click -= _Handle_Guest_Click;
            _LytConsumption.Click -= _Handle_Consumptions_Click;
            _LytPlantSettings.Click -= _Handle_PlantSettings_Click;
            _LytDhwSettings.Click -= _Handle_DhwSettings_Click;
            _LytItemLogout.Click -= _Handle_Logout_Click;
            _LytAssistance.Click -= _Handle_Assitance_Click;
            _LytArrowMenu.Click -= _Handle_ArrowMenu_Click;
            _BtnAddPlant.Click -= _Handle_BtnAddPlant_Click;
            _LytDiscover.Click -= _Handle_Dicover_Click;
            _LytItemSmartFun.Click -= _Handle_SmartFun_Click;
            _LytBsbHolidays.Click -= _Handle_BsbHolidays_Click;
            _LytVmc.Click -= _Handle_Vmc_Click;
            _LytSupport.Click -= _Handle_Support_Click;
        }

        private void _SubscribeToEventHandlers()
        {
            _LytItemHome.Click += _Handle_Home_Click;
            _LytItemTimeProg.Click += _Handle_TimeProg_Click;
            _LytItemModOp.Click += _Handle_OperMode_Click;
            _LytProfile.Click += _Handle_Profile_Click;
            _LytGuest.Click += _Handle_Guest_Click;
            _LytConsumption.Click += _Handle_Consumptions_Click;
            _LytPlantSettings.Click += _Handle_PlantSettings_Click;
            _LytDhwSettings.Click += _Handle_DhwSettings_Click;
            _LytItemLogout.Click += _Handle_Logout_Click;
            _LytAssistance.Click += _Handle_Assitance_Click;
            _LytArrowMenu.Click += _Handle_ArrowMenu_Click;
            _BtnAddPlant.Click += _Handle_BtnAddPlant_Click;
            _LytDiscover.Click += _Handle_Dicover_Click;
            _LytItemSmartFun.Click += _Handle_SmartFun_Click;
            _LytBsbHolidays.Click += _Handle_BsbHolidays_Click;
            _LytVmc.Click += _Handle_Vmc_Click;
            _LytSupport.Click += _Handle_Support_Click;
        }
      
        /// <summary>
        /// Brands not listed fall back to the Rentavia image.
        /// </summary>
        private void _LoadDiscoverImageByBrand()
        {
            switch (AppSettings.@_.Brand)
            {              
                case eBrand.Rentavia:
                    _ImgDiscover.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.ic_menu_rentavia, Theme));
                    break;
                case eBrand.Pelvonix:
                    _ImgDiscover.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.ic_menu_pelvonix, Theme));
                    break;
                case eBrand.IductPortal:
                    _ImgDiscover.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.ic_menu_idpt, Theme));
                    break;
                case eBrand.Seltafen:
                    _ImgDiscover.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.ic_menu_seltafen, Theme));
                    break;
                case eBrand.LorvefenCalor:
                    _ImgDiscover.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.ic_menu_lorvefen, Theme));
                    break;
                case eBrand.Melsavik:
                    _ImgDiscover.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.ic_menu_melsavik, Theme));
                    break;
                default:
                    _ImgDiscover.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.ic_menu_rentavia, Theme));
                    break;
            }
        }

        /// <summary>
        /// Reloads the user's plants and hands them to the adapter, which redraws only if the names
        /// changed. If the selected gateway is no longer among them, for example after its plant
        /// was removed, the current gateway id is reset to an empty string.
        /// </summary>
        private void _RefreshPlantList()
        {
            IList<Plant> plants = Database.@_.Plants.OwnedBy(AppState.@_.AuthToken.UserName);
            m_plantListAdapter.SetPlants(plants);

            if (!plants.Any(x => x.GatewayId == AppState.@_.CurrentGatewayId))
            {
                new Injectable<AppState>().@_.CurrentGatewayId = string.Empty;
            }
        }

        /// <summary>
        /// Does nothing when no gateway is selected. Otherwise the selected plant's name, or its
        /// default name, is shown above the plant list.
        /// </summary>
        private void _RefreshCurrentPlant()
        {
            if (!AppState.Value.CurrentGatewayId.IsNullOrBlank())
            {
                Plant plant = Database.Value.Plants.Get(AppState.Value.CurrentGatewayId);
                _TxtSelectedPlant.Text = plant.NameOrDefault();
            }
        }

        /// <summary>
        /// The message content is ignored, and any delivered message leads to a full plant list
        /// reload.
        /// </summary>
        private void _OnMessageReceived(Message obj)
        {
            _RefreshPlantList();
        }

        /// <summary>
        /// Shows a wait box whose cancellation source is passed to SignOut. A failed result, a
        /// cancellation or an unreachable internet each show a message and keep the user here. Only
        /// a successful sign-out leaves the using block, which disposes the wait box, and then
        /// restarts at WelcomeActivity as root. Other exceptions are not caught here.
        /// </summary>
        private async void _Handle_Logout_Click(object sender, EventArgs e)
        {
            var cts = new System.Threading.CancellationTokenSource();

            using (MessageBox.Value.ShowWait(this, cts))
            {
                try
                {
                    IResult result = await AuthService.Value.SignOut(true, cts.Token);

                    if (!result.Success)
                    {
                        MessageBox.Value.ShowError(this, GetString(Resource.String.logout_error));
                        return;
                    }
                }
                catch (System.Threading.Tasks.TaskCanceledException)
                {
                    MessageBox.Value.ShowInfo(this, GetString(Resource.String.request_cancelled));
                    return;
                }
                catch (InternetUnreachableException)
                {
                    MessageBox.Value.ShowInfo(this, GetString(Resource.String.interneterror));
                    return;
                }
            }

            WelcomeActivity.StartAsRoot(this);
        }

        private void _Handle_ArrowMenu_Click(object sender, EventArgs e)
        {
            // Toggles the plant selection, and the next line sets the feature list to the opposite
            // of the new state, so exactly one of the two is visible. For example, selection Gone
            // becomes Visible and the feature list becomes Gone.
            _LytPlantSelection.Visibility = _LytPlantSelection.Visibility == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
            _LytFeatureList.Visibility = _LytPlantSelection.Visibility == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
        }

        private void _Handle_Database_EntityChanged(object sender, EventArgs<IEntity> e)
        {
            // Only changes to Plant entities count; every other entity type is ignored.
            if (e.Value is Plant)
            {
                m_eventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
            }
        }

        private void _Handle_EventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
        {
            // Sends message 1 through the pause handler rather than refreshing directly, so the UI
            // update follows the activity's pause state.
            m_pauseHandler.SendMessage(1);
        }

        private void _Handle_Support_Click(object sender, System.EventArgs e)
        {           
            _StartActivity<SupportActivity>();
        }

        private void _Handle_BtnAddPlant_Click(object sender, EventArgs e)
        {
            _StartActivity<WifiCfgLandingPageActivity>();
        }

        private void _Handle_Vmc_Click(object sender, EventArgs e)
        {
            _StartActivity<VmcSummaryActivity>();
        }

        private void _Handle_SmartFun_Click(object sender, EventArgs e)
        {
            _StartActivity<SmartFunctionsActivity>();
        }

        private void _Handle_BsbHolidays_Click(object sender, EventArgs e)
        {        
            _StartActivity<BsbHolidayListActivity>();
        }

        /// <summary>
        /// Does nothing without a current gateway. The target is chosen in this priority order:
        /// SlpDhw, BsbDhw, the DHW program screen, and finally the slider dialog for a simple
        /// temperature change.
        /// </summary>
        private void _Handle_DhwSettings_Click(object sender, EventArgs e)
        {
            if (!AppState.@_.TakeSnapshot().HasCurrentGateway)
            {
                return;
            }

            if (m_model.SlpDhwItemVisible)
            {
                _StartActivity<SlpDhwActivity>();
            }
            else if (m_model.BsbDhwItemVisible)
            {
                _StartActivity<BsbDhwActivity>();
            }
            else if (m_model.DhwProgSupported)
            {
                _StartActivity<DhwActivity>();
            }
            else
            {
                // The dialog has no _StartActivity route. The helper only handles the
                // same-activity and blocking-error cases, and StartMeForDhwLiteChangeTemp runs
                // right after it.
                _CheckBottomSheetBlockingError<SliderDialogActivity>();
                SliderDialogActivity.StartMeForDhwLiteChangeTemp(this);
            }
        }

        private void _Handle_PlantSettings_Click(object sender, EventArgs e)
        {
            // The Bsb variant wins whenever the model shows its entry. Every other case opens the
            // generic plant settings.
            if (m_model.BsbPlantSettingsItemVisible)
            {
                _StartActivity<BsbPlantSettingsActivity>();
                return;
            }
            
            _StartActivity<PlantSettingsActivity>();
        }

        private void _Handle_Consumptions_Click(object sender, EventArgs e)
        {
            // Bsb plants get consumption tips instead of the consumption screen.
            if (m_model.IsBsb)
            {
                _StartActivity<ConsumptionTipsActivity>();
                return;
            }
            
            _StartActivity<ConsumptionActivity>();
        }

        private void _Handle_Profile_Click(object sender, EventArgs e)
        {
            _StartActivity<ProfileActivity>();
        }

        private void _Handle_OperMode_Click(object sender, EventArgs e)
        {
            _StartActivity<OperativeModeActivity>();
        }

        private void _Handle_TimeProg_Click(object sender, EventArgs e)
        {
            // With exactly one zone, the time program opens directly for the first zone. The
            // program type is Dhw when the model supports DHW programs and Zone otherwise. Any
            // other zone count, including zero, opens the zone summary.
            if (m_model.Zones == 1)
            {
                string nameFormatted;

                // Passed to NameOrDefault as the fallback when the zone has no name.
                nameFormatted = GetString(Resource.String.no_name);

                if (m_model.DhwProgSupported)
                {
                    _StartActivity<TimeProgActivity>(() => TimeProgActivity.StartMeWithDrawer(this, m_model.FirstZone.ZoneNumber, m_model.FirstZone.NameOrDefault(nameFormatted), TimeProgActivity.eProgType.Dhw));
                }
                else
                {
                    _StartActivity<TimeProgActivity>(() => TimeProgActivity.StartMeWithDrawer(this, m_model.FirstZone.ZoneNumber, m_model.FirstZone.NameOrDefault(nameFormatted), TimeProgActivity.eProgType.Zone));
                }
            }
            else
            {
                _StartActivity<ZonesSummaryActivity>();
            }
        }

        void _Handle_Home_Click(object sender, EventArgs e)
        {
            _StartActivity<HomeActivity>();
        }

        /// <summary>
        /// The position comes from the holder's LayoutPosition at click time. There is no
        /// same-activity check here: choosing any plant restarts the launcher as root for that
        /// plant's gateway.
        /// </summary>
        void _Handle_Plant_Click(object sender, int position)
        {
            var adapter = (Adapter) sender;

            (this as IActivityWithDrawerLifeCycle)?.BeforeLeaving();

            AppLauncherActivity.StartAsRoot(this, adapter.Plants[position].GatewayId);
        }

        /// <summary>
        /// Resets the drawer to the feature list and opens it, then refreshes the data.
        /// _SetToolbarWithDrawer rebuilds the adapter and repopulates the entries, and in doing so
        /// replaces the plant name set by _RefreshCurrentPlant with the model's PlantName.
        /// </summary>
        void _Handle_Burger_Click(object sender, EventArgs e)
        {
            _LytPlantSelection.Visibility = ViewStates.Gone;
            _LytFeatureList.Visibility = ViewStates.Visible;

            _DrawerLayout.OpenDrawer(GravityCompat.Start);

            _RefreshPlantList();
            _RefreshCurrentPlant();
            m_model.Refresh();
            _SetToolbarWithDrawer();
        }

        void _Handle_Dicover_Click(object sender, EventArgs e)
        {
            // The URL is built at click time from the current app options and gateway, so it
            // follows the plant selected at that moment.
            string url = AppSettings.@_.ManagePlantUrl(AppState.@_.AppOptions, AppState.@_.CurrentGatewayId);

            _StartActivity<WebViewActivity>(() => WebViewActivity.StartMe(this, url));
        }

        /// <summary>
        /// Demo mode shows an error and stops. For a plant already remote-controlled by a guest,
        /// the guest removal screen gets the most recent login's full name and its user name
        /// stripped of app options. Otherwise the guest screen opens.
        /// </summary>
        void _Handle_Guest_Click(object sender, EventArgs e)
        {
            if (AppState.Value.DemoMode)
            {
                MessageBox.@_.ShowError(this, GetString(Resource.String.GuestDemoError).SpaceCamelCases());
                return;
            }
            
            Plant plant = Database.@_.Plants.Get(AppState.@_.CurrentGatewayId);
            
            if (plant.TeleControlledByGuest)
            {
                Login login = Database.Value.Logins.TryGetMostRecent();
                string userName = AppOptions.StripOptionsFromUser(login.UserName);  

                _StartActivity<GuestRemoveActivity>(() => GuestRemoveActivity.StartMe(this, login.FirstName + " " + login.LastName, userName, true));
            }
            else
            {
                _StartActivity<GuestActivity>();
            }
        }

        void _Handle_Assitance_Click(object sender, EventArgs eventArgs)
        {
            // AssistanceActivity is launched through its own StartMe, with true passed in.
            _StartActivity<AssistanceActivity>(() => { AssistanceActivity.StartMe(this, true); });
        }

		/// <summary>
		/// Each accessor calls FindViewById on every use with no caching, and returns null when the
		/// current content view lacks that id.
		/// </summary>
		ImageView _IconToolbarBurger => FindViewById<ImageView>(Resource.Id.ic_toolbar_burger);
		DrawerLayout _DrawerLayout => FindViewById<DrawerLayout>(Resource.Id.drawerLayout);

        protected       ViewGroup   _LytItemHome => FindViewById<ViewGroup>(Resource.Id.lyt_item_home);
        protected       ViewGroup   _LytItemTimeProg => FindViewById<ViewGroup>(Resource.Id.lyt_item_time_prog);
		protected       ViewGroup   _LytItemModOp => FindViewById<ViewGroup>(Resource.Id.lyt_item_mod_op);
        protected       ViewGroup   _LytPlantSettings => FindViewById<ViewGroup>(Resource.Id.lyt_plant_settings);
        protected       ViewGroup   _LytDhwSettings => FindViewById<ViewGroup>(Resource.Id.lyt_dhw_settings);
        public          ViewGroup   _LytConsumption => FindViewById<ViewGroup>(Resource.Id.lyt_consumption);
        protected       ViewGroup   _LytProfile => FindViewById<ViewGroup>(Resource.Id.lyt_profile);
        protected       ViewGroup   _LytVmc => FindViewById<ViewGroup>(Resource.Id.lyt_vmc);
        protected       ViewGroup   _LytGuest => FindViewById<ViewGroup>(Resource.Id.lyt_item_guest);
        private         ViewGroup   _LytItemLogout => FindViewById<ViewGroup>(Resource.Id.lyt_item_logout);      
        protected       ViewGroup   _LytAssistance => FindViewById<ViewGroup>(Resource.Id.lyt_assistance);        
        protected       ViewGroup   _LytDiscover => FindViewById<ViewGroup>(Resource.Id.lyt_item_discover);
        private         LinearLayout _LytArrowMenu => FindViewById<LinearLayout>(Resource.Id.lyt_arrow_menu);
        private         LinearLayout _LytPlantSelection => FindViewById<LinearLayout>(Resource.Id.lyt_plant_selection);
        protected       LinearLayout _LytFeatureList => FindViewById<LinearLayout>(Resource.Id.lyt_feature_list);
        private         RecyclerView _DrawerRecyclerView => FindViewById<RecyclerView>(Resource.Id.drawer_recycler_view);
        protected       TextView    _TxtSelectedPlant => FindViewById<TextView>(Resource.Id.txt_selected_plant);
        private         TextView _TxtToolbarTitle => FindViewById<TextView>(Resource.Id.textTitle);
		private         ImageView _IcoToolbarTitle => FindViewById<ImageView>(Resource.Id.ic_toolbar_title);
		private         ImageView _ImgProgram => FindViewById<ImageView>(Resource.Id.img_program);
		private         ImageView ImgItemModOp => FindViewById<ImageView>(Resource.Id.img_item_mod_op);
		public          ImageView _IcoSettings => FindViewById<ImageView>(Resource.Id.ico_settings);
        public          Button _BtnAddPlant => FindViewById<Button>(Resource.Id.btn_add_plant);
        public          TextView _TxtDiscover => FindViewById<TextView>(Resource.Id.txt_discover);
        public          ImageView _ImgDiscover => FindViewById<ImageView>(Resource.Id.img_discover);
        public          ViewGroup _LytBsbHolidays => FindViewById<ViewGroup>(Resource.Id.lyt_bsb_holidays);
        public          ViewGroup _LytSupport => FindViewById<ViewGroup>(Resource.Id.lyt_support);
        public ViewGroup _LytItemSmartFun => FindViewById<ViewGroup>(Resource.Id.lyt_item_smart_fun);

        /// <summary>
        /// The click listener is given LayoutPosition when the click happens, not the position at
        /// bind time, so an item that has moved still reports its current index.
        /// </summary>
        private class DataHolder : RecyclerView.ViewHolder
        {
            public TextView TxtTitle { get; }
            public View ItemView { get; }

            public DataHolder(View itemView, Action<int> listener) : base(itemView)
            {
                TxtTitle = itemView.FindViewById<TextView>(Resource.Id.textview_title);
                ItemView = itemView;
                itemView.Click += (sender, e) => listener(LayoutPosition);
            }
        }

        /// <summary>
        /// Exposes its current list through Plants so the activity can map a clicked position back
        /// to a gateway. Item clicks from every holder are raised through ItemClick.
        /// </summary>
        private class Adapter : RecyclerView.Adapter
        {
            public event EventHandler<int> ItemClick;

            private IList<Plant>  m_plants;

            public Adapter(IList<Plant> plantList)
            {
                m_plants = plantList;
            }

            public IList<Plant> Plants => m_plants;

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var viewHolder = (DataHolder)holder;
                // The content description joins a fixed prefix with the same name shown in the
                // title.
                viewHolder.ItemView.ContentDescription = "choose-appliance-" + m_plants[position].NameOrDefault();
                viewHolder.TxtTitle.Text = m_plants[position].NameOrDefault();
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Each holder gets a callback that raises this adapter's ItemClick with the
                // clicked position.
                return new DataHolder(LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.view_drawer_recyclerview, parent, false), position => { ItemClick?.Invoke(this, position); });
            }

            public override int ItemCount => m_plants.Count;

            /// <summary>
            /// Compares only the sequence of display names, with null names treated as empty.
            /// Current ["A","B"] against new ["A","B","C"] differ, so the list is replaced and
            /// redrawn. If the names match in the same order, the existing list objects stay in
            /// place and nothing is redrawn.
            /// </summary>
            public void SetPlants(IList<Plant> plantList)
            {
                IEnumerable<string> newVersion = plantList.EmptyIfNull().Select(x => x.NameOrDefault().EmptyIfNull());
                IEnumerable<string> currentVersion = m_plants.Select(x => x.NameOrDefault().EmptyIfNull());

                if (!newVersion.SequenceEqual(currentVersion))
                {
                    m_plants = plantList;
                    NotifyDataSetChanged();
                }
            }
        }
    }
}
