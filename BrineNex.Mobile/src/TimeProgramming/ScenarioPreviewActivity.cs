/*
 * Previews a stored scenario applied to a weekly program. From here the user can apply it or, if
 * it is user-defined, delete it. OnCreate reads the program and scenario ids from the intent that
 * StartMe builds, loads the scenario and applies it to a preview view model. It then binds each
 * weekday's time bar to a fragment tagged with that day's name. Model changes reach the UI through
 * OnPropertyChanged, and database events are listened to only between OnStart and OnStop.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.TimeProgramming
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ScenarioPreviewActivity : FragmentActivityBase<ScenarioPreviewActivity.MyState>, IPropertyChangedListener
    {
        /// <summary>
        /// Only decides whether the remove item is visible. Its OnOptionsItemSelected returns
        /// false, so item selection falls through to the activity.
        /// </summary>
        public class ActionBarMenuManager : IActionBarMenuManager
        {
            readonly ScenarioPreviewActivity m_activity;

            public IDatabase Database => m_activity.Database.Value;
            public IReadOnlyAppState AppState => m_activity.AppState.Value;

            public ActionBarMenuManager(ScenarioPreviewActivity activity)
            {
                m_activity = activity;
            }

            public bool OnPrepareOptionsMenu(IMenu menu)
            {
                // The remove item is shown only for user-defined scenarios. IsUserDefined is
                // assigned in OnCreate, so it is set before any menu preparation after creation.
                menu.FindItem(Resource.Id.btn_remove).SetVisible(m_activity.IsUserDefined);
                return true;
            }

            public bool OnOptionsItemSelected(IMenuItem item)
            {
                return false;
            }
        }

        /// <summary>
        /// Kept by the base class across recreation. RunOnce records that the day fragments were
        /// already added, so a recreated activity does not add them twice.
        /// </summary>
        public class MyState
        {
            public MyState()
            {
                Value = new WeeklyProgViewModel.SerializableState();
            }

            public bool RunOnce { get; set; }
            public WeeklyProgViewModel.SerializableState Value { get; set; }
        }

        public interface IActionBarMenuManager
        {
            bool OnPrepareOptionsMenu(IMenu menu);
            bool OnOptionsItemSelected(IMenuItem item);
        }

        /// <summary>
        /// Extra keys shared by StartMe, which writes the intent, and OnCreate, which reads it.
        /// </summary>
        public static class IntentKeys
        {
            public const string ProgId = "ProgId";
            public const string ScenarioId = "ScenarioId";
            public const string IsRemoveable = "IsRemoveable";
        }

        eProgId m_progId;
        string m_scenarioId;
        WeeklyProgViewModel m_viewModel;
        UIBindingList<WeeklyProgViewModel> m_bindingList;
        IMenu m_menu;
        IActionBarMenuManager m_actionBarMenuManager;
        /// <summary>
        /// Last value pushed by the CanChangeTemperatures binding. _RefreshBar reads it to decide
        /// which temperature labels to hide.
        /// </summary>
        bool m_canChangeTemperatures;

        public override string ScreenName => ScreenClassName.Value.ScenarioPreview;
        public bool IsUserDefined { get; private set; }
        ViewGroup m_linearList => FindViewById<ViewGroup>(Resource.Id.linearList);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // If the extra is missing, the default 0 is cast to eProgId.
            m_progId = (eProgId) Intent.GetIntExtra(IntentKeys.ProgId, default(int));
            m_scenarioId = Intent.GetStringExtra(IntentKeys.ScenarioId);
            SetContentView(Resource.Layout.act_scenario_preview);
            _SetToolbarAsActionBar(true);
            // The scenario is used for its name and UserDefined flag without a null check, so the
            // id must resolve to a stored scenario.
            var scenario = Database.Value.Scenarios.Get(m_scenarioId);
            _SetActionBarTitle(Resources.GetString(Resource.String.scenario_preview_title).FormatMe(ScenarioHelper.NameAsLabel(scenario)));
            m_actionBarMenuManager = new ActionBarMenuManager(this);
            IsUserDefined = scenario.UserDefined;
            m_viewModel = WeeklyProgViewModelFactory.CreateScenarioPreview(m_progId);
            m_viewModel.Refresh();
            // The scenario is applied only to the preview view model. Nothing is persisted until
            // the Apply button runs Save.
            m_viewModel.ApplyScenario.Execute(scenario);
            m_bindingList = m_viewModel.BindingList(this);
            // Each weekday binding redraws the fragment tagged with that day's name. _RefreshBar
            // looks fragments up by day.ToString(), so the TimeBars keys used as tags below must
            // produce the same strings.
            m_bindingList.Binding(x => x.Monday).ToUIElement(x => _RefreshBar(DayOfWeek.Monday, x)).Add();
            m_bindingList.Binding(x => x.Tuesday).ToUIElement(x => _RefreshBar(DayOfWeek.Tuesday, x)).Add();
            m_bindingList.Binding(x => x.Wednesday).ToUIElement(x => _RefreshBar(DayOfWeek.Wednesday, x)).Add();
            m_bindingList.Binding(x => x.Thursday).ToUIElement(x => _RefreshBar(DayOfWeek.Thursday, x)).Add();
            m_bindingList.Binding(x => x.Friday).ToUIElement(x => _RefreshBar(DayOfWeek.Friday, x)).Add();
            m_bindingList.Binding(x => x.Saturday).ToUIElement(x => _RefreshBar(DayOfWeek.Saturday, x)).Add();
            m_bindingList.Binding(x => x.Sunday).ToUIElement(x => _RefreshBar(DayOfWeek.Sunday, x)).Add();
            m_bindingList.Binding(x => x.CanChangeTemperatures).ToUIElement(x => m_canChangeTemperatures = x).Add();
            m_bindingList.Binding(x => x.IsLoading).ToUIElement(_IsLoading).Add();
            // After recreation the fragment manager restores the fragments on its own. The RunOnce
            // guard keeps them from being added a second time.
            if (!_State.RunOnce)
            {
                var transaction = SupportFragmentManager.BeginTransaction();
                m_viewModel.TimeBars().Each(x =>
                {
                    // Reuses a fragment already registered under the tag, otherwise creates a new
                    // one. All additions go through a single transaction committed once.
                    var fragment = (TimeProgItemFragment) SupportFragmentManager.FindFragmentByTag(x.Key.ToString()) ??
                                   TimeProgItemFragment.NewIstance(x.Key, false);
                    transaction.Add(m_linearList.Id, fragment, x.Key.ToString());
                });
                transaction.Commit();
                _State.RunOnce = true;
            }

            FindViewById<Button>(Resource.Id.btn_apply).Click += _Handle_BtnApply_Click;
        }

        void _IsLoading(bool value)
        {
            LoadingActivity.ShowOrHide(this, value, m_bindingList);
        }

        void _Handle_BtnApply_Click(object sender, EventArgs e)
        {
            m_viewModel.Save.Execute();
            var it = new Intent(this, typeof(TimeProgActivity));
            // ClearTop together with SingleTop returns to an existing TimeProgActivity in the task
            // and closes the activities above it, including this preview, instead of stacking a
            // new instance.
            it.AddFlags(ActivityFlags.ClearTop);
            it.AddFlags(ActivityFlags.SingleTop);
            StartActivity(it);
        }

        void _RefreshBar(DayOfWeek day, WeeklyProgViewModel.Timebar timebar)
        {
            // Relies on the day's fragment having been added in OnCreate under the tag
            // day.ToString().
            var fragment = (TimeProgItemFragment) SupportFragmentManager.FindFragmentByTag(day.ToString());
            // Without permission to change temperatures, both temperatures are hidden. Otherwise
            // comfort is shown, and reduced is hidden only for cooling programs.
            if (!m_canChangeTemperatures)
            {
                fragment.HideComfortTemp = true;
                fragment.HideReducedTemp = true;
            }
            else
            {
                fragment.HideComfortTemp = false;
                fragment.HideReducedTemp = m_viewModel.ProgId.IsCoolingProg();
            }

            // Pool programs use the heating and off colours. Other programs pick the cooling or
            // comfort palette from IsCooling.
            if (m_viewModel.ProgId == eProgId.Pool)
            {
                fragment.ComfortColor = DroidResourcesHelper.GetColor(Resource.Color.progress_bar_heating, Theme);
                fragment.ReducedColor = DroidResourcesHelper.GetColor(Resource.Color.progress_bar_off, Theme);
            }
            else
            {
                fragment.ComfortColor = m_viewModel.IsCooling
                    ? DroidResourcesHelper.GetColor(Resource.Color.progress_bar_cooling, Theme)
                    : DroidResourcesHelper.GetColor(Resource.Color.progress_bar_comfort, Theme);
                fragment.ReducedColor = m_viewModel.IsCooling
                    ? DroidResourcesHelper.GetColor(Resource.Color.progress_bar_reduced_cooling, Theme)
                    : DroidResourcesHelper.GetColor(Resource.Color.progress_bar_reduced, Theme);
            }
            // Visibility and colours are set first, so the redraw from Update uses them.
            fragment.Update(timebar);
        }

        public static void StartMe(Context context, eProgId progId, string scenarioId, bool isRemoveable)
        {
            var it = new Intent(context, typeof(ScenarioPreviewActivity));
            it.PutExtra(IntentKeys.ProgId, (int)progId);
            it.PutExtra(IntentKeys.ScenarioId, scenarioId);
            it.PutExtra(IntentKeys.IsRemoveable, isRemoveable);
            context.StartActivity(it);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Paired with OnStop, so database events reach the view model only while the screen is
            // visible. RefreshUI pushes the current values again, since changes made while stopped
            // were not propagated.
            m_viewModel.StartListeningDbEvents();
            m_bindingList.RefreshUI();
        }

        protected override void OnStop()
        {
            base.OnStop();
            m_viewModel.StopListeningDbEvents();
        }

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // Property changes can arrive off the UI thread, so propagation to the views is
            // marshalled onto it when needed.
            this.RunOnUiThreadIfRequired(() => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            return m_actionBarMenuManager.OnPrepareOptionsMenu(menu);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_preview, menu);
            m_menu = menu;
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The manager here always returns false, so removal is handled below by the activity.
            if (m_actionBarMenuManager.OnOptionsItemSelected(item))
                return true;
            if (Resource.Id.btn_remove == item.ItemId)
            {
                var x = Database.Value.Scenarios.Get(m_scenarioId);
                var result = Database.Value.Scenarios.Remove(x);
                if (!result)
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.info_delete_scenario_error));
                // Finish runs whether or not removal succeeded. On failure, an info message is
                // shown first.
                Finish();
            }

            return false;
        }
    }
}
