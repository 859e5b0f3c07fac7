/*
 * Shows the ventilation synoptic for one zone. The zone number arrives as an intent extra written
 * by StartMe and is read back in OnCreate, which uses it to look up the zone for the title and to
 * build a VmcSynopticViewModel. Each view-model property is bound to a view through one
 * UIBindingList, and the activity passes itself to BindingList as the IPropertyChangedListener.
 * OnStart starts the view model's database listening and pushes current values into the views, and
 * OnStop stops that listening. Changes then reach OnPropertyChanged, which forwards them to the
 * binding list on the UI thread. OnCreate must have built m_viewModel and m_bindingList before
 * OnStart uses them.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class VmcActivity : FragmentActivityBase, IPropertyChangedListener
    {
        /// <summary>
        /// StartMe writes this key and OnCreate reads it, so both sides stay matched.
        /// </summary>
        public static class IntentKeys
        {
            public const string ZoneNumber = "ZoneNumber";
        }

        private UIBindingList<VmcSynopticViewModel> m_bindingList;
        /// <summary>
        /// Created in OnCreate and then used by OnStart, OnStop and the swipe-refresh handler.
        /// </summary>
        public VmcSynopticViewModel m_viewModel;
        /// <summary>
        /// Resolved from the current theme in OnCreate and used only by the IsCooling binding.
        /// </summary>
        private Color m_redColor;
        private Color m_blueColor;

        public override string ScreenName => ScreenClassName._.Vmc;

        protected override bool _CheckBlockingErrorsOnStart => false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.vmc);
            // If the extra is missing, the value defaults to 0, and that 0 is used both for the
            // zone lookup and for the view model.
            int zoneNumber = Intent.GetIntExtra(IntentKeys.ZoneNumber, 0);
            Zone zone = Database._.Zones.Get(AppState._.CurrentGatewayId, zoneNumber);
            _SetToolbarAsActionBar(true);
            // NameOrDefault gets the default-name resource as its fallback, and the resulting name
            // is inserted into the title format string by FormatMe.
            string zoneName = ZoneHelper.NameOrDefault(zone, GetString(Resource.String.Common_ZoneDefaultName));
            _SetActionBarTitle(Resources.GetString(Resource.String.Vmc_Qualfinder_Title).FormatMe(zoneName));

            m_redColor = DroidResourcesHelper.GetColor(Resource.Color.error_text, Theme);
            m_blueColor = DroidResourcesHelper.GetColor(Resource.Color.conditioned_text, Theme);

            // Clears the value fields so that no text from the layout shows before the bindings
            // fill them when OnStart calls RefreshUI.
            humidity_text.Text = string.Empty;
            nose_text.Text = string.Empty;
            ejectedAirTemp.Text = string.Empty;
            externalAirTemp.Text = string.Empty;
            inletAirTemp.Text = string.Empty;
            outletAirTemp.Text = string.Empty;

            // The braced block after this complete statement is a plain scope that only groups the
            // binding setup.
            m_viewModel = new VmcSynopticViewModel(zoneNumber); 
            {
                (m_bindingList = m_viewModel.BindingList(this))
                    .Binding(x => x.IsCovIconVisible)
                    .ToUIElement(x =>
                    {
                        // The icon and its text always share one visibility, so neither one shows
                        // without the other.
                        nose_icon.Visible(x);
                        nose_text.Visible(x);
                    })
                    .Add();

                m_bindingList.Binding(x => x.CovFormatted)
                    .ToUIElement(x => nose_text.Text = x)
                    .Add();

                m_bindingList.Binding(x => x.IsHumidityIconVisible)
                    .ToUIElement(x =>
                    {
                        humidity_icon.Visible(x);
                        humidity_text.Visible(x);
                    })
                    .Add();

                m_bindingList.Binding(x => x.HumidityFormatted)
                    .ToUIElement(x => humidity_text.Text = x)
                    .Add();

                m_bindingList.Binding(x => x.EjectedAirTempFormatted)
                    .ToUIElement(x => ejectedAirTemp.Text = x)
                    .Add();

                m_bindingList.Binding(x => x.ExternalAirTempFormatted)
                    .ToUIElement(x => externalAirTemp.Text = x)
                    .Add();

                m_bindingList.Binding(x => x.InletAirTempFormatted)
                    .ToUIElement(x => inletAirTemp.Text = x)
                    .Add();

                m_bindingList.Binding(x => x.OutletAirTempFormatted)
                    .ToUIElement(x => outletAirTemp.Text = x)
                    .Add();

                // The button row shows only when the view model reports that this zone is a
                // ventilation zone.
                m_bindingList.Binding(x => x.IsVmcZone)
                    .ToUIElement(x => buttonsLayout.Visible(x))
                    .Add();

                m_bindingList.Binding(x => x.IsCooling)
                    .ToUIElement(x =>
                    {
                        // When IsCooling is true, the ejected and external temperatures turn red
                        // and the inlet and outlet temperatures turn blue. When it is false, the
                        // colours swap.
                        var up = x ? m_redColor : m_blueColor;
                        var down = x ? m_blueColor : m_redColor;
                        ejectedAirTemp.SetTextColor(up);
                        externalAirTemp.SetTextColor(up);
                        inletAirTemp.SetTextColor(down);
                        outletAirTemp.SetTextColor(down);

                        // The two airflow arrows also flip: the up drawables are used while
                        // cooling and the down drawables otherwise. Note that in and out swap
                        // their one/two drawable between the cases.
                        if (x)
                        {
                            imgAirFlowIn.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.up_one, Theme));
                            imgAirFlowOut.SetImageDrawable(DroidResourcesHelper.GetDrawable( Resource.Drawable.up_two, Theme));
                        }
                        else
                        {
                            imgAirFlowIn.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.down_two,Theme));
                            imgAirFlowOut.SetImageDrawable(DroidResourcesHelper.GetDrawable(Resource.Drawable.down_one, Theme));
                        }
                    })
                    .Add();

                // The spinner follows the Reload command's Running state, so it clears when the
                // reload ends, whichever way the reload was started.
                m_bindingList.Binding(x => x.Reload.Running)
                    .ToUIElement(x => this.SwipeGesture.Refreshing = x)
                    .Add();

                // Subscribed once in OnCreate, so each pull gesture runs Reload a single time.
                this.SwipeGesture.Refresh += delegate
                {
                    m_viewModel.Reload.Execute();
                };
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Listening starts before RefreshUI, so the views first get the current values and
            // later changes arrive through OnPropertyChanged.
            m_viewModel.StartListeningDbEvents();
            m_bindingList.RefreshUI();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // After stopping, no updates arrive while the screen is hidden. The next OnStart
            // restarts listening and refreshes the views again.
            m_viewModel.StopListeningDbEvents();
        }

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // Notifications may come from a non-UI thread, so only the UI propagation is
            // marshalled. The message helper runs on the calling thread.
            this.RunOnUiThreadIfRequired(() => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
            MessageBoxHelper.EventuallyShowMessage(MessageBox._, this, sender, propertyName);
        }

        public static void StartMe(Context context, Zone zone)
        {
            var intent = new Intent(context, typeof(VmcActivity));
            // Only the zone number travels in the intent. The target activity re-reads the zone
            // from the database for the current gateway.
            intent.PutExtra(IntentKeys.ZoneNumber, zone.ZoneNumber);
            context.StartActivity(intent);
        }

        /// <summary>
        /// Each of these properties calls FindViewById on every access, with no caching, so they
        /// work only after SetContentView.
        /// </summary>
        public LinearLayout indicatorContainer => FindViewById<LinearLayout>(Resource.Id.vmc_indicatorContainer);
        public LinearLayout buttonsLayout => FindViewById<LinearLayout>(Resource.Id.vmc_buttons_layout);
        public ImageView houseSkeleton => FindViewById<ImageView>(Resource.Id.vmc_skeleton);
        public ImageView humidity_icon => FindViewById<ImageView>(Resource.Id.vmc_air_humidity_icon);
        public ImageView nose_icon => FindViewById<ImageView>(Resource.Id.vmc_air_nose_icon);
        public ImageView imgAirFlowOut => FindViewById<ImageView>(Resource.Id.vmc_air_out);
        public ImageView imgAirFlowIn => FindViewById<ImageView>(Resource.Id.vmc_air_in);
        public TextView humidity_text => FindViewById<TextView>(Resource.Id.vmc_air_humidity_text);
        public TextView nose_text => FindViewById<TextView>(Resource.Id.vmc_air_nose_text);
        public TextView externalAirTemp => FindViewById<TextView>(Resource.Id.vmc_external_air_temp);
        public TextView ejectedAirTemp => FindViewById<TextView>(Resource.Id.vmc_ejected_air_temp);
        public TextView outletAirTemp => FindViewById<TextView>(Resource.Id.vmc_filtered_air_out);
        public TextView inletAirTemp => FindViewById<TextView>(Resource.Id.vmc_filtered_air_in);
        public LinearLayout houseSkeletonContainer => FindViewById<LinearLayout>(Resource.Id.vmc_skeleton_container);
        public AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout SwipeGesture => FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipe_gesture_vmc);

    }
}
