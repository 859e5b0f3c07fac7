/*
 * Displays and edits the DHW settings held in a BsbDhwSettingsViewModel. OnCreate binds model
 * properties (accordion temperature and mode, settable mode options, storage temperature, reload
 * and loading state) to views. Model changes come back through OnPropertyChanged, which applies
 * them on the UI thread. The model listens for database events only between OnStart and OnStop,
 * and OnStart refreshes every binding so the screen catches up on changes made while it was
 * stopped. Tapping the mode row opens a RadioButtonActivity picker and, on an OK result, stores
 * the chosen mode and runs SaveMode; the temperature row opens BsbSliderActivity and a swipe-down
 * runs Reload.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.Infrastructure;
using System.Linq;
using AndroidX.SwipeRefreshLayout.Widget;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile
{
    [Activity(
         Theme = "@style/AppTheme",
         ScreenOrientation = ScreenOrientation.Portrait)]
    public class BsbDhwActivity : ActivityWithDrawerBase, IPropertyChangedListener, DhwModalityItemFragment.IEventHandler
    {
        /// <summary>
        /// One model instance for the activity's whole lifetime, so the bindings built in OnCreate
        /// always point at the object the handlers change.
        /// </summary>
        private readonly BsbDhwSettingsViewModel m_model = new BsbDhwSettingsViewModel();
        /// <summary>
        /// Assigned in OnCreate; OnStart, _IsLoading and OnPropertyChanged use it, so they depend
        /// on OnCreate having run first.
        /// </summary>
        private UIBindingList<BsbDhwSettingsViewModel> m_bindingList = null;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ActivityBsbDhw);
            this._SetToolbarWithDrawer();
            this._SetAndShowToolbarTitle(GetString(Resource.String.Bsb_ControlPanel_Dhw_Title));
            // Passes the activity as the IPropertyChangedListener, whose OnPropertyChanged
            // forwards model changes into these bindings.
            m_bindingList = this.m_model.BindingList(this);
            m_bindingList.Binding(x => x.AccordionTemp).ToUIElement(x => { TxtAccordionTemp.Text = TemperatureFormatter.FormatTemperature(x); }).Add();
            m_bindingList.Binding(x => x.AccordionMode).ToUIElement(x => { TxtAccordionModality.Text = x; }).Add();
            m_bindingList.Binding(x => x.DhwModeSettableOptions).ToUIElement(x =>
            {
                // The arrow appears only with two or more options, matching
                // _Handle_ModalityAccordion_Click. With a single option the arrow is gone and a
                // tap does nothing.
                ImgModalityAccordionArrow.VisibleOrGone(x.Count > 1);
            }).Add();
            m_bindingList.Binding(x => x.StorageTemp.IsVisible).ToUIElement(x => { LytStorageTemp.VisibleOrGone(x); }).Add();
            m_bindingList.Binding(x => x.StorageTemp).ToUIElement(x => { TxtStorageTemp.Text = TemperatureFormatter.FormatTemperature(x); }).Add();
            // The spinner follows Reload.Running, so it stops when the command finishes rather
            // than when the gesture ends.
            m_bindingList.Binding(x => x.Reload.Running).ToUIElement(x => { SwipeGesture.Refreshing = x; }).Add();
            m_bindingList.Binding(x => x.IsLoading).ToUIElement(_IsLoading).Add();

            LytAccordionTempTitle.Click += _Handle_TempAccordion_Click;
            LytAccordionModalityTitle.Click += _Handle_ModalityAccordion_Click;

            SwipeGesture.Refresh += (sender, args) => { this.m_model.Reload.Execute(); };
        }

        public override string ScreenName => ScreenClassName._.BsbDhw;

        protected override void OnStart()
        {
            base.OnStart();

            m_model.StartListeningDbEvents();
            // Pushes current model values to every bound view, covering changes that happened
            // while no listener was active.
            m_bindingList.RefreshUI();
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Stops database events once the activity is stopped, until OnStart resumes them.
            m_model.StopListeningDbEvents();
        }

        private void _IsLoading(bool value)
        {
            LoadingActivity.ShowOrHide(this, value, m_bindingList);
        }

        private void _Handle_ModalityAccordion_Click(object sender, EventArgs eventArgs)
        {
            // EmptyIfNull treats a null option list as empty. With zero or one option there is
            // nothing to pick, so no picker opens.
            if (m_model.DhwModeSettableOptions.Value.EmptyIfNull().Count() <= 1)
                return;

            // Each mode key, cast to int, becomes the item id, so the id returned by the picker
            // can be cast back to eBsbDhwMode.
            var modes = m_model.DhwModeSettableOptions.Value.Select(x =>
            {
                return new RadioButtonActivity.Item((int)x.Key, x.Value, string.Empty);
            }).ToList();

            // The current DhwMode is passed as the preselected id.
            var intent = RadioButtonActivity.BuildIntent(this, Resources.GetString(Resource.String.Dhw_DetailsModalityTitle), string.Empty, modes, (int)m_model.DhwMode.Value, false, "dhw-mode-");

            this.MyStartActivityForResult(intent, (result, intentRes, argRes) =>
            {
                // On cancel or any other result the stored mode stays unchanged.
                if (result != Result.Ok) return;

                // A missing result extra reads as -1. The mode is assigned before SaveMode runs,
                // so the save sees the new value.
                var selectedValue = EnumHelper<eBsbDhwMode>.ParseOrInvalid(intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1));
                m_model.DhwMode.Value = selectedValue;
                m_model.SaveMode.Execute();
            });
        }

        private void _Handle_TempAccordion_Click(object sender, EventArgs eventArgs)
        {
            BsbSliderActivity.StartMe(this);
        }

        /// <summary>
        /// Handles a tap from DhwModalityItemFragment. Each fragment is found by the tag made from
        /// its mode key, and only the one whose key equals index stays checked. For example, index
        /// 2 checks the fragment tagged with mode 2's key and unchecks the rest.
        /// </summary>
        public void OnClick(int index)
        {
            foreach (var item in m_model.DhwModeSettableOptions.Value.EmptyIfNull())
            {
                (SupportFragmentManager.FindFragmentByTag(item.Key.ToString()) as DhwModalityItemFragment).Checked = (index == (int)item.Key);
            }
        }

        /// <summary>
        /// May be called off the UI thread, so the binding update and any message are run on the UI
        /// thread.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            this.RunOnUiThreadIfRequired(() =>
            {
                m_bindingList.PropagateModelChangesToUI(sender, propertyName);

                // Runs after the views are updated; MessageBox is given the changed property to
                // decide whether a message applies.
                MessageBox._.EventuallyShowMessage(this, sender, propertyName);
            });
        }

        /// <summary>
        /// These view properties call FindViewById on every access and cache nothing.
        /// </summary>
        public ViewGroup LytTempAccordion => FindViewById<ViewGroup>(Resource.Id.lytTempAccordion);

        public ViewGroup LytModalityAccordion => FindViewById<ViewGroup>(Resource.Id.lytModalityAccordion);

        public TextView TxtAccordionTemp => FindViewById<TextView>(Resource.Id.txtAccordionTemp);

        public TextView TxtAccordionModality => FindViewById<TextView>(Resource.Id.txtAccordionModality);

        public ViewGroup LytStorageTemp => FindViewById<ViewGroup>(Resource.Id.lytStorageTemp);

        public TextView TxtStorageTemp => FindViewById<TextView>(Resource.Id.txtStorageTemp);

        public ViewGroup LytAccordionTempTitle => FindViewById<ViewGroup>(Resource.Id.lytAccordionTempTitle);

        public ViewGroup LytAccordionModalityTitle => FindViewById<ViewGroup>(Resource.Id.lytAccordionModalityTitle);

        public SwipeRefreshLayout SwipeGesture => FindViewById<SwipeRefreshLayout>(Resource.Id.swipeGesture);

        public ImageView ImgModalityAccordionArrow => FindViewById<ImageView>(Resource.Id.imgModalityAccordionArrow);
    }
}
