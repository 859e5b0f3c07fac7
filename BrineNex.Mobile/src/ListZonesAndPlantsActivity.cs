/*
 * Shows each plant in the local database as its own ItemPlantZonesFragment, tagged with the
 * plant's gateway id. Tapping the add button sets a reload flag and opens the product registration
 * page. On the next OnStart the plants are fetched through the plant service behind a cancellable
 * wait dialog, and the rebuild is posted through a handler that is paused and resumed with the
 * activity. A cancelled fetch or a missing connection shows a message and skips the rebuild.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using UtilsLite.Patterns;
using UtilsLite.Extensions;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ListZonesAndPlantsActivity : FragmentActivityBase
    {
        /// <summary>
        /// Set once the add button opens the registration page, so every later OnStart fetches
        /// plants from the service first; false on the first start, when the list comes straight
        /// from Database.
        /// </summary>
        bool m_reloadPlants;
        UtilsLite.Droid.PauseHandlerDelegate m_pauseHandler;

        [InjectAttribute]
        public BrineNex.Mobile.Entities.Repos.IDatabase Database { get; set; }

        [InjectAttribute]
        public IPlantService PlantService { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Messages sent through this handler end in _AddOrUpdateFragments; it is paused in
            // OnPause and resumed in OnResume.
            m_pauseHandler = new UtilsLite.Droid.PauseHandlerDelegate(_OnMessageReceived);

            SetContentView(Resource.Layout.frm_plant_list);
            FontManager.Current.SetTypefaceRecursive(FindViewById(Resource.Id.root));
            _SetToolbarAsActionBar();
            SupportActionBar.SetTitle(Resource.String.title_my_plants);

            FindViewById<Button>(Resource.Id.button_add_plant).Click += _Handle_AddPlant_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            m_pauseHandler.Pause();
        }

        protected override void OnResume()
        {
            base.OnResume();

            m_pauseHandler.Resume();
        }

        async protected override void OnStart()
        {
            base.OnStart();

            if (m_reloadPlants)
            {
                try
                {
                    using (var cancel = new System.Threading.CancellationTokenSource())
                    using (MessageBox.Value.ShowWait(this, cancel))
                    {
                        // The returned value is not used; the rebuild reads plants from Database.
                        await PlantService.MyPlants(AppState.Value.AuthToken, null, cancel.Token);

                        // Message 0 asks the handler to run _AddOrUpdateFragments, apart from the
                        // direct call at the end of OnStart.
                        var msg = m_pauseHandler.ObtainMessage(0);
                        m_pauseHandler.SendMessage(msg);

                    }
                }
                catch (TaskCanceledException)
                {
                    // Both failure paths return early, so the fragments already shown stay as they
                    // are.
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.msg_plants_loading_canceled));
                    return;
                }
                catch (Communications.InternetUnreachableException)
                {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.msg_no_web_connected));
                    return;
                }

            }

            _AddOrUpdateFragments();
        }

        void _Handle_AddPlant_Click(object sender, EventArgs e)
        {
            // In demo mode the button does nothing and no reload is flagged.
            if (AppState.Value.DemoMode)
            {
                return;
            }

            m_reloadPlants = true;
            WebViewActivity.StartMe(this, AppSettings.Value.NewProductRegistrationUrl(AppState.Value.AppOptions));
        }

        void _OnMessageReceived(Message obj)
        {
            _AddOrUpdateFragments();
        }

        void _AddOrUpdateFragments()
        {
            var fragments = SupportFragmentManager.Fragments;
            if (fragments != null)
            {
                // Existing fragments refresh their own UI; only plants without a fragment get a
                // new one below.
                fragments.OfType<ItemPlantZonesFragment>().Each(f => f.RefreshUI());
            }

            var fm = SupportFragmentManager.BeginTransaction();
            var plants = Database.Plants.All();
            foreach (var plant in plants)
            {
                var gatewayId = plant.GatewayId;
                // The gateway id is the fragment tag, so a plant is added once: with gateways A
                // and B and A already shown, only B is added.
                var frg = SupportFragmentManager.FindFragmentByTag(gatewayId);
                if (frg == null)
                {
                    var newFrg = ItemPlantZonesFragment.NewInstance(gatewayId);
                    fm.Add(Resource.Id.concet_layout, newFrg, gatewayId);
                }
            }
            fm.Commit();
        }
    }
}
