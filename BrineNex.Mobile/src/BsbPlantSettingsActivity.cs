/*
 * Shows the plant settings screen by binding view-model properties to views, wiring taps that open
 * other screens or show info dialogs, and offering pull-to-refresh. OnCreate registers every
 * binding on m_bindingList and then pushes the current values once. Model changes come back
 * through OnPropertyChanged and are applied on the UI thread. Database event listening is active
 * only between OnStart and OnStop. The view properties at the end look up their view on each
 * access, so they only work after SetContentView.
 */
using System;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Demo;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using ActivityHelper = UtilsLite.Droid.ActivityHelper;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme",   ScreenOrientation   = Android.Content.PM.ScreenOrientation.Portrait)]
    public class BsbPlantSettingsActivity : ActivityWithDrawerBase, IPropertyChangedListener
    {
        public override String ScreenName => ScreenClassName._.BsbPlantSettings;

        /// <summary>
        /// Created with the activity; m_bindingList is built from it in OnCreate and every handler
        /// reads state from it.
        /// </summary>
        private readonly BsbPlantSettingsViewModel m_model = new BsbPlantSettingsViewModel();
        public readonly Injectable<GooglePlayServicesHelper> GooglePlayServicesHelper = new Injectable<GooglePlayServicesHelper>();

        /// <summary>
        /// Null until OnCreate assigns it; OnStart uses it, which is safe because Android calls
        /// OnCreate first.
        /// </summary>
        private UIBindingList<BsbPlantSettingsViewModel> m_bindingList;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Must come before any view property is read, since each one calls FindViewById on
            // this layout.
            SetContentView(Resource.Layout.bsb_plant_settings);

            _SetToolbarWithDrawer();

            _SetAndShowToolbarTitle(GetString(Resource.String.PlantSettings));

            // The activity is passed in and implements IPropertyChangedListener, whose
            // OnPropertyChanged forwards model changes to this list.
            m_bindingList = m_model.BindingList(this);

            m_bindingList.Binding(x => x.IconCount).ToUIElement(_SetLytStates).Add();

            // Each state card has two bindings: the visibility one toggles the card and also
            // redraws its content, and the value one redraws only the content.
            m_bindingList.Binding(x => x.IsFlameOn.IsVisible).ToUIElement(x => _UpdateStateCardsVisibility(eStateTypes.Flame, x)).Add();
            m_bindingList.Binding(x => x.IsFlameOn).ToUIElement(x => _UpdateStateCards(eStateTypes.Flame)).Add();

            m_bindingList.Binding(x => x.IsHeatingPumpOn.IsVisible).ToUIElement(x => _UpdateStateCardsVisibility(eStateTypes.HeatingPump, x)).Add();
            m_bindingList.Binding(x => x.IsHeatingPumpOn).ToUIElement(x => _UpdateStateCards(eStateTypes.HeatingPump)).Add();

            m_bindingList.Binding(x => x.PlantName).ToUIElement(x => TxtPlantName.Text = x).Add();

            // The pressure text depends on both the value and the unit system, so both bindings
            // call the same formatter.
            m_bindingList.Binding(x => x.Pressure).ToUIElement(_ => _UpdatePressureText()).Add();
            m_bindingList.Binding(x => x.MeasurementSystem).ToUIElement(_ => _UpdatePressureText()).Add();
            // One visibility flag drives both the pressure value and its label, so they never show
            // apart.
            m_bindingList.Binding(x => x.Pressure.IsVisible).ToUIElement(x => TxtPressure.VisibleOrGone(x)).Add();
            m_bindingList.Binding(x => x.Pressure.IsVisible).ToUIElement(x => LblPressure.VisibleOrGone(x)).Add();

            m_bindingList.Binding(x => x.ChFlowTemp).ToUIElement(x => TxtFlowTemp.Text = x).Add();
            m_bindingList.Binding(x => x.ChFlowTemp.IsVisible).ToUIElement(x => LytFlowTemp.Visibility = x ? ViewStates.Visible : ViewStates.Gone).Add();

            // The swipe spinner follows the Reload command's running state, so it stops when the
            // command finishes rather than when the gesture ends.
            m_bindingList.Binding(x => x.Reload.Running).ToUIElement(x => SwipeGesture.Refreshing = x).Add();

            m_bindingList.Binding(x => x.IsLoading).ToUIElement(_IsLoading).Add();

            // Pushes the current model values through all the bindings registered above, so the
            // screen is filled before any change event arrives.
            m_bindingList.RefreshUI();

            LytOpHistory.Click  += (sender, args) => ActionHistoryActivity.StartMe(this);
            LytPlantName.Click  += (sender, args) => _Handle_PlantName_Click();
            LytZonesName.Click  += (sender, args) => _Handle_ZoneName_Click();

            LytPlantPosition.Click   += (sender, args) =>
            {
                // In demo mode, tapping the position row does nothing.
                if (AppState._.DemoMode) return;

                // Opens the map-based location editor when Google Play services are available, and
                // the Geonames editor otherwise; both get the current gateway id.
                if (GooglePlayServicesHelper._.IsGooglePlayServicesAvailable())
                {
                    EditGmapsLocationActivity.StartMe(this, false, AppState._.CurrentGatewayId, false, false, 0);
                }
                else
                {
                    EditGeonamesLocationActivity.StartMe(this, false, AppState._.CurrentGatewayId);
                }
            };


            lytSendErrorReport.Click    += _Handle_SendErrorReport_Click;

            // The error-report row appears only when the app option enables it; its click handler
            // is attached either way.
            lytSendErrorReport.VisibleOrGone(AppState._.AppOptions.SendErrorReportEnabled);

            SingleCardState.Click           += _Handle_SingleCardState_Click;
            CardFlameState.Click            += _Handle_CardFlameState_Click;
            CardHeatingPumpState.Click      += _Handle_CardHeatingPumpState_Click;

            // Pull-to-refresh only starts Reload; the spinner is turned off by the Reload.Running
            // binding.
            SwipeGesture.Refresh            += (sender, args) => m_model.Reload.Execute();
        }

        private void _UpdatePressureText()
        {
            // Metric maps to "bar" and any other system to "psi". The number is not converted,
            // only labelled: a value of 1.5 under Metric shows as "1.5 bar".
            String  unit    = m_model.MeasurementSystem.Value == eMeasurementSystem.Metric ? "bar" : "psi";
            TxtPressure.Text    = m_model.Pressure.Value + " " + unit;
        }

        private void _IsLoading(Boolean value) => LoadingActivity.ShowOrHide(this, value, m_bindingList);

      

        /// <summary>
        /// Says which of the two state cards an update or visibility change targets.
        /// </summary>
        enum eStateTypes
        {
            Flame,
            HeatingPump
        }

        private void _UpdateStateCardsVisibility(eStateTypes state, Boolean isVisible)
        {
            // Showing either card makes SingleCardState visible, but hiding one never hides it;
            // which layout is used is decided by _SetLytStates.
            if (isVisible)
            {
                SingleCardState.Visible(true);
            }

            switch (state)
            {
                case eStateTypes.Flame:
                    CardFlameState.VisibleOrGone(isVisible);
                    break;
                case eStateTypes.HeatingPump:
                    CardHeatingPumpState.VisibleOrGone(isVisible);
                    break;
            }

            // Redraws the card after a visibility change, because _UpdateStateCards skips cards
            // that were hidden when their value last changed.
            _UpdateStateCards(state);
        }

        private void _Handle_SendErrorReport_Click(Object sender, EventArgs e) => SendErrorReportActivity.StartMe(this);

        /// <summary>
        /// iconCount is the number of state cards to show.
        /// </summary>
        private void _SetLytStates(Int32 iconCount)
        {
            // Exactly one icon selects the single-card layout; any other count, including 0,
            // selects the multi-card layout. For example, an IconCount of 2 shows LytMultiCard and
            // hides LytSingleCard.
            LytSingleCard.VisibleOrGone(iconCount == 1);
            LytMultiCard.VisibleOrGone(iconCount != 1);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Events are not received while stopped, so the RefreshUI after subscribing picks up
            // any changes made in the meantime.
            m_model.StartListeningDbEvents();
            m_bindingList.RefreshUI();
        }

        protected override void OnStop()
        {
            base.OnStop();
            m_model.StopListeningDbEvents();
        }

        private void _Handle_CardHeatingPumpState_Click(Object sender, EventArgs e)
        {
            // The info dialog reports the pump state as it is in the model at the moment of the
            // tap.
            String value = m_model.IsHeatingPumpOn ? GetString(Resource.String.HeatingPump_On) : GetString(Resource.String.HeatingPump_Off);
           MessageBox._.ShowInfo(this, value, GetString(Resource.String.HeatingPumpState), GetString(Resource.String.OK));
        }

        private void _Handle_CardFlameState_Click(Object sender, EventArgs e)
        {
            String value = GetString(m_model.IsFlameOn.Value ? Resource.String.Flame_On : Resource.String.Flame_Off);
            MessageBox._.ShowInfo(this, value, GetString(Resource.String.FlameState), GetString(Resource.String.OK));
        }


        private void _Handle_SingleCardState_Click(Object sender, EventArgs e)
        {
            String value;
            String title;
            // The single card's dialog text follows the model's SingleCardState, not the image
            // last drawn on the card. Any value other than Flame or HeatingPump throws.
            switch (m_model.SingleCardState.Value)
            {
                case BsbPlantSettingsViewModel.eSingleStateCard.Flame:
                    value = GetString(m_model.IsFlameOn.Value ? Resource.String.Flame_On : Resource.String.Flame_Off);
                    title = GetString(Resource.String.FlameState);
                    break;
                case BsbPlantSettingsViewModel.eSingleStateCard.HeatingPump:
                    value = GetString(m_model.IsHeatingPumpOn.Value ? Resource.String.HeatingPump_On : Resource.String.HeatingPump_Off);
                    title = GetString(Resource.String.HeatingPumpState);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            MessageBox._.ShowInfo(this, value, title, GetString(Resource.String.OK));
        }

        private void _Handle_ZoneName_Click()
        {
            base.StartActivity(typeof(ZoneListActivity));
        }

        private void _Handle_PlantName_Click()
        {
            // Opens a text editor prefilled with the current plant name, with a limit of 12
            // characters. ClearTop removes any activities above an existing SettingsStringActivity
            // instance.
            Intent intent = new Intent(this, typeof(SettingsStringActivity));
                intent.PutExtra(SettingsStringActivity.IntentKeys.Title,         GetString(Resource.String.GatewayNickName));
                intent.PutExtra(SettingsStringActivity.IntentKeys.Hint,          GetString(Resource.String.GatewayNickNameHint));
                intent.PutExtra(SettingsStringActivity.IntentKeys.StartValue, (String) m_model.PlantName);
                intent.PutExtra(SettingsStringActivity.IntentKeys.Subtitle,      GetString(Resource.String.GatewayNameIsRequired));
                intent.PutExtra(SettingsStringActivity.IntentKeys.MaxStringSize,  12);
                intent.SetFlags(ActivityFlags.ClearTop);

            ActivityHelper.MyStartActivityForResult(this, intent, (result, intentRes, argRes) =>
            {
                // Only an Ok result saves the name; a cancelled edit leaves the plant name
                // unchanged.
                if (result == Result.Ok)
                {
                    String nickname = intentRes.GetStringExtra(SettingsStringActivity.ResultIntentKey.Result);
                    m_model.SavePlantName.Execute(nickname);
                }
            });
        }

        /// <summary>
        /// Redraws the dedicated card for the given state and also the shared single card, so the
        /// single card shows whichever visible state was updated last. On means the On drawable and
        /// white20 text, and off means the Off drawable and darkgray_weblike text, with the label
        /// from BooleanHelper.ToOnOff. Hidden states are skipped.
        /// </summary>
        private void _UpdateStateCards(eStateTypes stateType)
        {
            switch (stateType)
            {
                case eStateTypes.Flame:
                    if (m_model.IsFlameOn.IsVisible)
                    {
                        Boolean flameIsOn = m_model.IsFlameOn.Value;
                        ImgFlameState.SetImageResource(flameIsOn ? Resource.Drawable.FlameOn : Resource.Drawable.FlameOff);
                        TxtFlameState.SetTextColor(DroidResourcesHelper.GetColor(flameIsOn ? Resource.Color.white20 : Resource.Color.darkgray_weblike, Theme));
                        TxtFlameState.Text = BooleanHelper.ToOnOff(flameIsOn);

                        ImgSingleCardState.SetImageResource(flameIsOn ? Resource.Drawable.FlameOn : Resource.Drawable.FlameOff);
                        TxtSingleCardState.SetTextColor(DroidResourcesHelper.GetColor(flameIsOn ? Resource.Color.white20 : Resource.Color.darkgray_weblike, Theme));
                        TxtSingleCardState.Text = BooleanHelper.ToOnOff(flameIsOn);

                        // The single card's title is set together with its image, so the title
                        // always matches the state drawn on it.
                        TxtTitleSingleCardState.Text = GetString(Resource.String.PlantFlameState);
                    }
                    break;
                case eStateTypes.HeatingPump:
                    if (m_model.IsHeatingPumpOn.IsVisible)
                    {
                        Boolean heatingPumpIsOn = m_model.IsHeatingPumpOn.Value;
                        ImgHeatingPump.SetImageResource(heatingPumpIsOn ? Resource.Drawable.PumpOn : Resource.Drawable.PumpOff);
                        TxtHeatingPump.SetTextColor(DroidResourcesHelper.GetColor(heatingPumpIsOn ? Resource.Color.white20 : Resource.Color.darkgray_weblike, Theme));
                        TxtHeatingPump.Text = BooleanHelper.ToOnOff(heatingPumpIsOn);

                        ImgSingleCardState.SetImageResource(heatingPumpIsOn ? Resource.Drawable.PumpOn : Resource.Drawable.PumpOff);
                        TxtSingleCardState.SetTextColor(DroidResourcesHelper.GetColor(heatingPumpIsOn ? Resource.Color.white20 : Resource.Color.darkgray_weblike, Theme));
                        TxtSingleCardState.Text = BooleanHelper.ToOnOff(heatingPumpIsOn);

                        TxtTitleSingleCardState.Text = GetString(Resource.String.PlantHeatingPumpState);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(stateType), stateType, null);
            }
        }

        /// <summary>
        /// Property changes may arrive off the UI thread; they are moved to it before they touch
        /// any view through the binding list.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, String propertyName) => this.RunOnUiThreadIfRequired(() => m_bindingList.PropagateModelChangesToUI(sender, propertyName));

        /// <summary>
        /// Not cached: each read calls FindViewById again, so it returns null before SetContentView
        /// or if the id is missing from the layout.
        /// </summary>
        public ViewGroup    LytOpHistory            => FindViewById<ViewGroup>(Resource.Id.LytOpHistory);

        public ViewGroup LytMultiCard => FindViewById<ViewGroup>(Resource.Id.LytMultiCard);

        public TextView TxtFlowTemp => FindViewById<TextView>(Resource.Id.TxtFlowTemp);

        public ViewGroup LytFlowTemp => FindViewById<ViewGroup>(Resource.Id.LytFlowTemp);

        public ViewGroup LytFlameState => FindViewById<ViewGroup>(Resource.Id.LytFlameState);

        public AndroidX.CardView.Widget.CardView CardFlameState => FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.CardFlameState);

        public ImageView ImgFlameState => FindViewById<ImageView>(Resource.Id.ImgFlameState);

        public TextView TxtFlameState => FindViewById<TextView>(Resource.Id.TxtFlameState);

        public ViewGroup LytHeatingPump => FindViewById<ViewGroup>(Resource.Id.LytHeatingPump);

        public AndroidX.CardView.Widget.CardView CardHeatingPumpState => FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.CardHeatingPumpState);

        public ImageView ImgHeatingPump => FindViewById<ImageView>(Resource.Id.ImgHeatingPump);

        public TextView TxtHeatingPump => FindViewById<TextView>(Resource.Id.TxtHeatingPump);

        public ViewGroup LytSingleCard => FindViewById<ViewGroup>(Resource.Id.LytSingleCard);

        public AndroidX.CardView.Widget.CardView SingleCardState => FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.SingleCardState);

        public ImageView ImgSingleCardState => FindViewById<ImageView>(Resource.Id.ImgSingleCardState);

        public TextView TxtSingleCardState => FindViewById<TextView>(Resource.Id.TxtSingleCardState);

        public TextView TxtTitleSingleCardState => FindViewById<TextView>(Resource.Id.TxtTitleSingleCardState);

        public TextView TxtPlantName => FindViewById<TextView>(Resource.Id.TxtPlantName);

        public ViewGroup LytPlantName => FindViewById<ViewGroup>(Resource.Id.LytPlantName);

        public TextView TxtHybridMode => FindViewById<TextView>(Resource.Id.TxtHybridMode);

        public ViewGroup LytHybridMode => FindViewById<ViewGroup>(Resource.Id.LytHybridMode);

        public TextView TxtPressure => FindViewById<TextView>(Resource.Id.TxtPressure);

        public TextView LblPressure => FindViewById<TextView>(Resource.Id.LblPressure);

        public ViewGroup LytZonesName => FindViewById<ViewGroup>(Resource.Id.LytZonesName);

        public ViewGroup LytPlantPosition => FindViewById<ViewGroup>(Resource.Id.LytPlantPosition);

        public AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout SwipeGesture => FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.SwipeGesture);
        
        
        public ViewGroup lytSendErrorReport => FindViewById<ViewGroup>(Resource.Id.lytSendErrorReport);
    }
}
