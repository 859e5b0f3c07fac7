using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Infrastructure;
using System;
using System.Linq;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
    [Android.App.Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class DhwActivity : ActivityWithDrawerBase, IPropertyChangedListener
    {
        DhwSettingsViewModel m_model;
        UIBindingList<DhwSettingsViewModel> m_bindingList;

        public override string ScreenName => ScreenClassName._.Dhw;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Layout_DhwInfo);
            _SetToolbarWithDrawer();
            _SetAndShowToolbarTitle(GetString(Resource.String.MenuDHW));

            // Features come from the local database for the gateway currently selected in
            // AppState; IsHpCascadeSystem picks which view-model variant the factory builds.
            var plantFeatures = Database._.PlantFeatures.GetOrDefault(AppState._.CurrentGatewayId);

            m_model = DhwSettingsViewModelFactory.Create(plantFeatures.IsHpCascadeSystem);
            // The binding list must exist before _EventsAndModelBindings registers bindings on it.
            m_bindingList = m_model.BindingList(this);

            _EventsAndModelBindings();
            // Pull-to-refresh runs Reload; the spinner is switched off through the Reload.Running
            // binding, not here.
            this.SwipeGesture.Refresh += (sender, args) => { m_model.Reload.Execute(); };
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Listening starts on every OnStart and stops in OnStop, so database events only
            // arrive while the screen is visible; RefreshUI then pushes any change missed while
            // stopped.
            m_model.StartListeningDbEvents();
            m_bindingList.RefreshUI();
        }

        protected override void OnStop()
        {
            base.OnStop();
            m_model.StopListeningDbEvents();
        }

        private void _EventsAndModelBindings()
        {
            m_bindingList.Binding(x => x.AccordionTemp)
                .ToUIElement(x => this.TxtTempValue.Text = TemperatureFormatter.FormatTemperature(x))
                .Add();

            m_bindingList.Binding(x => x.AccordionTemp.IsVisible)
                .ToUIElement(x => ViewHelper.VisibleOrGone(LytTemp, x))
                .Add();

            m_bindingList.Binding(x => x.AccordionTemp.IsVisible)
                .ToUIElement(x => ViewHelper.VisibleOrGone(this.TxtTemperatureCard, x))
                .Add();

            m_bindingList.Binding(x => x.AccordionMode)
                .ToUIElement(x => this.TxtModeValue.Text = x)
                .Add();

            m_bindingList.Binding(x => x.DhwModeOptions)
                .ToUIElement(x => ViewHelper.VisibleOrGone(this.ImgModalityAccordionArrow, (x.Count() > 1)))
                .Add();

            m_bindingList.Binding(x => x.IsBoost.IsVisible)
                .ToUIElement(x => ViewHelper.VisibleOrGone(LytDhwBoost, x))
                .Add();

            m_bindingList.Binding(x => x.IsBoost)
                .ToUIElement(x => this.TxtDhwBoostSubtitle.Text = GetString(x ? Resource.String.LblOn : Resource.String.LblOff))
                .Add();

            m_bindingList.Binding(x => x.HybridTankChargeMode.IsVisible)
                .ToUIElement(x => ViewHelper.VisibleOrGone(LytTankChargeMode, x))
                .Add();

            m_bindingList.Binding(x => x.HybridTankChargeMode.Label)
                .ToUIElement(x => this.TxtTankChargeModeSubtitle.Text = x)
                .Add();

            m_bindingList.Binding(x => x.StorageTemp.IsVisible)
                .ToUIElement(x => ViewHelper.VisibleOrGone(LytStorageTemp, x))
                .Add();

            m_bindingList.Binding(x => x.StorageTemp)
                 .ToUIElement(x => this.TxtStorageTemp.Text = TemperatureFormatter.FormatTemperature(x))
                 .Add();

            m_bindingList.Binding(x => x.Reload.Running)
                .ToUIElement(x => SwipeGesture.Refreshing = x)
                .Add();

            m_bindingList.Binding(x => x.ShowOtherSettings)
                .ToUIElement(x => ViewHelper.VisibleOrGone(LytOtherSettingsContainer, x))
                .Add();

            m_bindingList.Binding(x => x.IsLoading)
                .ToUIElement(_IsLoading)
                .Add();

            LytTemp.Click += _Handle_TempAccordion_Click;
            this.LytMode.Click += _Handle_ModalityAccordion_Click;
            LytDhwBoost.Click += _Handle_LytDhwBoost_Click;
            this.LytTankChargeMode.Click += _Handle_LytTankChargeMode_Click;
        }

        void _IsLoading(bool value)
        {
            LoadingActivity.ShowOrHide(this, value, m_bindingList);
        }

        /// <summary>
        /// Result callbacks are static and get the activity as an argument, so they work on the
        /// instance passed back rather than a captured one.
        /// </summary>
        static void _OnTankModeChanged(Result result, Intent intentRes, Android.App.Activity arg)
        {
            var activity = (DhwActivity)arg;

            // Cancelled or back-pressed pickers leave the model untouched and show no warning.
            if (result != Result.Ok)
                return;

            // -1 is the fallback when the picker returned no value; it is cast to
            // eHybridTankChargeMode unchecked.
            int selectedValue = intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);

            activity.m_model.HybridTankChargeMode.Value = (eHybridTankChargeMode)selectedValue;
            activity.m_model.SaveTankChargeMode.Execute();

            // The reduced-control warning is shown after the save command has been started, so the
            // change is still sent.
            if (activity.m_model.ReducedControl)
                activity.MessageBox._.ShowInfo(activity, activity.GetString(Resource.String.MsgWarning), activity.GetString(Resource.String.Err_Reduced_Control_Info), null);
        }

        static void _OnBoostChanged(Result result, Intent intentRes, Android.App.Activity arg) 
        {
            var activity = (DhwActivity)arg;

            if (result != Result.Ok)
                return;

            // When the extra is missing, the current boost value is kept, so saving sends no
            // change.
            var value = intentRes.GetBooleanExtra(SettingsSwitchActivity.ResultIntentKey.Result, activity.m_model.IsBoost);

            activity.m_model.IsBoost.Value = value;
            activity.m_model.SaveBoost.Execute();

            if (activity.m_model.ReducedControl)
                activity.MessageBox._.ShowInfo(activity, activity.GetString(Resource.String.MsgWarning), activity.GetString(Resource.String.Err_Reduced_Control_Info), null);
        }

        static void _OnModeChanged(Result result, Intent intentRes, Android.App.Activity arg)
        {
            var activity = (DhwActivity)arg;

            if (result != Result.Ok)
                return;

            // The selected key is stored as is; -1 means no key was returned.
            int selectedKey = intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);

            activity.m_model.DhwMode.Value = selectedKey;
            activity.m_model.SaveMode.Execute();

            if (activity.m_model.ReducedControl)
                activity.MessageBox._.ShowInfo(activity, activity.GetString(Resource.String.MsgWarning), activity.GetString(Resource.String.Err_Reduced_Control_Info), null);
        }

        /// <summary>
        /// The slider dialog saves the temperature itself; this callback only adds the
        /// reduced-control warning.
        /// </summary>
        static void _OnTempChanged(Result result, Intent intent, Android.App.Activity arg)
        {
            var activity = (DhwActivity)arg;

            if (result != Result.Ok)
                return;

            if (activity.m_model.ReducedControl)
                activity.MessageBox._.ShowInfo(activity, activity.GetString(Resource.String.MsgWarning), activity.GetString(Resource.String.Err_Reduced_Control_Info), null);
        }

        void _Handle_LytTankChargeMode_Click(object sender, EventArgs eventArgs)
        {
            var items = m_model.HybridTankChargeModeOptions.Value.Select(x => new RadioButtonActivity.Item(x)).ToList();
            // string.Empty is passed as the picker's second text; the current mode is sent as an
            // int so the matching radio button starts checked.
            var intent = RadioButtonActivity.BuildIntent(this, GetString(Resource.String.LblTankChargeMode), string.Empty, items, (int)m_model.HybridTankChargeMode.Value);

            this.MyStartActivityForResult(intent, _OnTankModeChanged);
        }

        void _Handle_LytDhwBoost_Click(object sender, EventArgs eventArgs)
        {
            var intent = new Intent(this, typeof(SettingsSwitchActivity));
            intent.PutExtra(SettingsSwitchActivity.IntentKeys.PageTitle, GetString(Resource.String.LblBoostDhw));
            intent.PutExtra(SettingsSwitchActivity.IntentKeys.Title, GetString(Resource.String.LblBoostDhw));
            intent.PutExtra(SettingsSwitchActivity.IntentKeys.Description, GetString(Resource.String.LblBoostDhwInfo));
            intent.PutExtra(SettingsSwitchActivity.IntentKeys.StartValue, m_model.IsBoost.Value);

            //NOTA: senza questa riga, nessun valore viene restituito dall'activity al richiamo di OnActivityResult
            //      https://stackoverflow.com/questions/28885895/onactivityresult-is-not-called-when-usinstartactivityforresult-back-button-is-p
            intent.SetFlags(ActivityFlags.SingleTop);

            this.MyStartActivityForResult(intent, _OnBoostChanged);
        }

        void _Handle_ModalityAccordion_Click(object sender, EventArgs eventArgs)
        {
            //if dhw mode options is less than two, nothing to do
            if (m_model.DhwModeOptions.Value.EmptyIfNull().Count() <= 1)
                return;

            var items = m_model.DhwModeOptions.Value.Select(x => new RadioButtonActivity.Item(x)).ToList();
            // The "dhw-mode-" argument is passed together with false to the radio picker for this
            // list.
            var intent = RadioButtonActivity.BuildIntent(this, GetString(Resource.String.LblDhwMode), string.Empty, items, m_model.DhwMode.Value, false, "dhw-mode-");

            this.MyStartActivityForResult(intent, _OnModeChanged);
        }

        void _Handle_TempAccordion_Click(object sender, EventArgs eventArgs)
        {
            this.MyStartActivityForResult(SliderDialogActivity.IntentForDhwChangeTemp(this), _OnTempChanged);
        }

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // Model events can arrive off the UI thread, while view updates must run on it.
            this.RunOnUiThreadIfRequired(() =>
            {
                m_bindingList.PropagateModelChangesToUI(sender, propertyName);
            });
        }

        /// <summary>
        /// Views are looked up on every access, with no caching; each one is null until
        /// SetContentView has run.
        /// </summary>
        public ViewGroup LytDhwBoost => FindViewById<ViewGroup>(Resource.Id.LytDhwBoost);

        public TextView TxtDhwBoostSubtitle => FindViewById<TextView>(Resource.Id.TxtDhwBoostSubtitle);

        public ViewGroup LytTankChargeMode => FindViewById<ViewGroup>(Resource.Id.LytTankChargeMode);

        public TextView TxtTankChargeModeSubtitle => FindViewById<TextView>(Resource.Id.TxtTankChargeModeSubtitle);

        public ViewGroup LytMode => FindViewById<ViewGroup>(Resource.Id.LytMode);

        public TextView TxtModeValue => FindViewById<TextView>(Resource.Id.TxtModeValue);

        public ImageView ImgModalityAccordionArrow => FindViewById<ImageView>(Resource.Id.ImgModalityAccordionArrow);

        public ViewGroup LytStorageTemp => FindViewById<ViewGroup>(Resource.Id.LytStorageTemp);

        public TextView TxtStorageTemp => FindViewById<TextView>(Resource.Id.TxtStorageTemp);

        public ViewGroup LytTemp => FindViewById<ViewGroup>(Resource.Id.LytTemp);

        public TextView TxtTempValue => FindViewById<TextView>(Resource.Id.TxtTempValue);

        public TextView TxtTemperatureCard => FindViewById<TextView>(Resource.Id.TxtTemperatureCard);

        public AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout SwipeGesture => FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.SwipeGesture);

        public ViewGroup LytOtherSettingsContainer => FindViewById<ViewGroup>(Resource.Id.LytOtherSettingsContainer);
    }
}
