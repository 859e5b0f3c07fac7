/*
 * Shows a read-only diagnostics screen for the current gateway's heating plant. The screen is a
 * column of line fragments tagged "line_0", "line_1" and so on, paired by position with view-model
 * properties. OnCreate adds the fragments and builds bindings, OnStart pushes current values and
 * starts loading, and OnPropertyChanged forwards each view-model change to the UI thread. A state
 * binding switches between a progress bar, the scrolling list of lines and a message text. Back
 * navigation cancels the view model's pending work.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.RaldetraDiagnostics
{
    [Activity(Theme = "@style/AppTheme",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    // ReSharper disable once UnusedMember.Global
    public class RaldetraBoilerDiagnosticActivity : FragmentActivityBase, IPropertyChangedListener
    {
        /// <summary>
        /// Each of these three accessors calls FindViewById on every read, so they are only
        /// meaningful after SetContentView in OnCreate.
        /// </summary>
        public ProgressBar ProgressBar1 => FindViewById<ProgressBar>(Resource.Id.progressBar1);

        public ScrollView ScrollView => FindViewById<ScrollView>(Resource.Id.scrollView1);

        public TextView TxtMessage => FindViewById<TextView>(Resource.Id.txtMessage);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.raldetra_diagnostics);

            _SetToolbarAsActionBar(true);

            // The plant features for the current gateway decide only the action bar title: hybrid
            // or heat-pump systems get the "diagnostics" string, and every other plant gets
            // "titleDiagnostic".
            var plantFeatures = Database._.PlantFeatures.Get(AppState._.CurrentGatewayId);
            if (plantFeatures.IsHybridSystem || plantFeatures.IsHpSystem)
                _SetActionBarTitle(Resources.GetString(Resource.String.diagnostics));
            else
                _SetActionBarTitle(Resources.GetString(Resource.String.titleDiagnostic));

            var transaction = SupportFragmentManager.BeginTransaction();

            // Every entry becomes one line fragment, in this order. The position is the fragment's
            // tag suffix, and the _AddBinding calls below count up in the same order, so adding,
            // removing or reordering an entry here needs the same change in the binding list. The
            // last four entries fill one template with 1, 2 and 3, then add the clear line.
            var resources = new[]
            {
                Resources.GetString(Resource.String.room) + "1",
                Resources.GetString(Resource.String.room) + "2",
                Resources.GetString(Resource.String.room) + "3",
                Resources.GetString(Resource.String.room) + "4",
                Resources.GetString(Resource.String.room) + "5",
                Resources.GetString(Resource.String.room) + "6",
                Resources.GetText(Resource.String.outsideTemp),
                Resources.GetText(Resource.String.outsideTempInternet),
                Resources.GetText(Resource.String.chFlowSetpointTemp),
                Resources.GetText(Resource.String.chFlowTemp),
                Resources.GetText(Resource.String.chReturnTemp),
                Resources.GetText(Resource.String.dhwSetTemp),
                Resources.GetText(Resource.String.dhwFlowTemp),
                Resources.GetText(Resource.String.dhwFlowRate),
                Resources.GetText(Resource.String.dhwStorageTemperature),
                Resources.GetText(Resource.String.heatingCircuitPressure),
                Resources.GetText(Resource.String.flameSensor),
                Resources.GetText(Resource.String.gasPower),
                Resources.GetText(Resource.String.hybridEnergyManagerStatus),
                Resources.GetText(Resource.String.heatingPumpMode),
                Resources.GetText(Resource.String.hpActualCompressorFrequency),
                Resources.GetText(Resource.String.diverterValvePos),
                Resources.GetText(Resource.String.boilerPumpControl),
                Resources.GetText(Resource.String.hybridHpHeatingRunningHours),
                Resources.GetText(Resource.String.hybridHpBoilBothOnRunningHours),
                Resources.GetText(Resource.String.hpRunningHours),
                Resources.GetText(Resource.String.hpOnCycles),
                Resources.GetText(Resource.String.hpDefrostHours),
                Resources.GetText(Resource.String.hpCoolingHours),
                Resources.GetText(Resource.String.hoursBurnerOnCh),
                Resources.GetText(Resource.String.hoursBurnerOnDhw),
                Resources.GetText(Resource.String.chRunningHours),
                Resources.GetText(Resource.String.dhwRunningHours),
                Resources.GetText(Resource.String.emChRunningHours),
                Resources.GetText(Resource.String.emDhwRunningHours),
                Resources.GetText(Resource.String.boilerFaultCodeHistoryLine1).FormatMe(1),
                Resources.GetText(Resource.String.boilerFaultCodeHistoryLine1).FormatMe(2),
                Resources.GetText(Resource.String.boilerFaultCodeHistoryLine1).FormatMe(3),
                Resources.GetText(Resource.String.boilerFaultCodeHistoryClear)
            };

            // Tags run from "line_0" to "line_38" for the 39 labels above, and all fragments go
            // into the one transaction.
            for (var i = 0; i < resources.Length; i++)
            {
                _SafeAddFragment(RaldetraDiagnosticsLineFragment.NewInstance(resources[i], true),
                    k_lineTag + i,
                    transaction,
                    Resource.Id.diagnosticsContainer,
                    null);
            }

            // The fragments are created by a single commit, and the binding callbacks look them up
            // by tag later. A lookup that finds nothing makes that update do nothing.
            transaction.Commit();

            // Bindings are registered against this activity as listener, so OnPropertyChanged
            // below is the path by which view-model changes reach these handlers.
            m_bindingList = m_viewModel.BindingList(this);
            m_bindingList
                .Binding(x => x.State)
                .ToUIElement(x =>
                {
                    // Exactly one of progress bar, scroll view and message is visible in each
                    // non-idle state, and Idle hides all three. A state value outside the four
                    // known cases throws rather than leaving the views unchanged.
                    switch (x)
                    {
                        case RaldetraDiagnosticsViewModelBase.eState.Idle:
                            ProgressBar1.VisibleOrGone(false);
                            ScrollView.VisibleOrGone(false);
                            TxtMessage.VisibleOrGone(false);
                            break;

                        case RaldetraDiagnosticsViewModelBase.eState.Loading:
                            ProgressBar1.VisibleOrGone(true);
                            ScrollView.VisibleOrGone(false);
                            TxtMessage.VisibleOrGone(false);
                            break;

                        case RaldetraDiagnosticsViewModelBase.eState.Loaded:
                            ProgressBar1.VisibleOrGone(false);
                            ScrollView.VisibleOrGone(true);
                            TxtMessage.VisibleOrGone(false);
                            break;

                        case RaldetraDiagnosticsViewModelBase.eState.Error:
                            ProgressBar1.VisibleOrGone(false);
                            ScrollView.VisibleOrGone(false);
                            TxtMessage.VisibleOrGone(true);
                            break;

                        default:
                            throw new ArgumentOutOfRangeException(nameof(x), x, null);
                    }
                })
                .Add();

            m_bindingList
                .Binding(x => x.UserMessage)
                .ToUIElement(x =>
                {
                    // A null user message leaves the previous text in place instead of clearing
                    // it.
                    if (x == null) return;

                    TxtMessage.Text = x.Message;
                })
                .Add();

            // Each call binds the next fragment in sequence: the first call drives "line_0", the
            // second "line_1", and so on. The pairing depends only on call order, not on the
            // property or its label.
            _AddBinding(m_viewModel.RoomTemp1);
            _AddBinding(m_viewModel.RoomTemp2);
            _AddBinding(m_viewModel.RoomTemp3);
            _AddBinding(m_viewModel.RoomTemp4);
            _AddBinding(m_viewModel.RoomTemp5);
            _AddBinding(m_viewModel.RoomTemp6);
            _AddBinding(m_viewModel.OutsideTemp);
            _AddBinding(m_viewModel.OutsideTempInternet);
            _AddBinding(m_viewModel.ChFlowSetpointTemp);
            _AddBinding(m_viewModel.ChFlowTemp);
            _AddBinding(m_viewModel.ChReturnTemp);
            _AddBinding(m_viewModel.DhwSetTemp);
            _AddBinding(m_viewModel.DhwFlowTemp);
            _AddBinding(m_viewModel.DhwFlowRate);
            _AddBinding(m_viewModel.DhwStorageTemperature);
            _AddBinding(m_viewModel.HeatingCircuitPressure);
            _AddBinding(m_viewModel.FlameSensor);
            _AddBinding(m_viewModel.GasPower);
            _AddBinding(m_viewModel.HybridEnergyManagerStatus);
            _AddBinding(m_viewModel.HeatingPumpMode);
            _AddBinding(m_viewModel.HpActualCompressorFrequency);
            _AddBinding(m_viewModel.DiverterValvePos);
            _AddBinding(m_viewModel.BoilerPumpControl);
            _AddBinding(m_viewModel.HybridHpHeatingRunningHours);
            _AddBinding(m_viewModel.HybridHpBoilBothOnRunningHours);
            _AddBinding(m_viewModel.HpRunningHours);
            _AddBinding(m_viewModel.HpOnCycles);
            _AddBinding(m_viewModel.HpDefrostHours);
            _AddBinding(m_viewModel.HpCoolingHours);
            _AddBinding(m_viewModel.HoursBurnerOnCh);
            _AddBinding(m_viewModel.HoursBurnerOnDhw);
            _AddBinding(m_viewModel.HybridChRunningHours);
            _AddBinding(m_viewModel.HybridDhwRunningHours);
            _AddBinding(m_viewModel.HpEmChRunningHours);
            _AddBinding(m_viewModel.HpEmDhwRunningHours);
            _AddBinding(m_viewModel.HpResistorStage1RunningHours);
            _AddBinding(m_viewModel.HpResistorStage2RunningHours);
            _AddBinding(m_viewModel.HpResistorStage3RunningHours);
            _AddBinding(m_viewModel.HpResistorStage1OnCycles);
        }

        public override void OnBackPressed()
        {
            // The base call runs first, then the view model's token source is cancelled.
            base.OnBackPressed();

            m_viewModel.CancellationTokenSource.Cancel();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // RefreshUI pushes the current binding values to the views. When OnStart runs after
            // OnCreate's commit, the tag lookups in the line bindings can find their fragments.
            m_bindingList.RefreshUI();

            // Loading is started on every start, and EnsureLoaded decides whether work is actually
            // needed.
            m_viewModel.EnsureLoaded();
        }

        private const string k_lineTag = "line_";

        /// <summary>
        /// Property changes may arrive off the UI thread, so view updates are marshalled there. The
        /// MessageBox call runs on the caller's thread, outside that marshalling.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            this.RunOnUiThreadIfRequired(() =>
            {
                m_bindingList.PropagateModelChangesToUI(sender, propertyName);
            });

            MessageBox._.EventuallyShowMessage(this, sender, propertyName);
        }

        public override string ScreenName => ScreenClassName._.RaldetraBoilerDiagnostic;

        #region Non Public Members

        private readonly RaldetraBoilerDiagnosticsViewModel m_viewModel = new RaldetraBoilerDiagnosticsViewModel();
        private UIBindingList<RaldetraBoilerDiagnosticsViewModel> m_bindingList;
        /// <summary>
        /// Counter consumed by _AddBinding to assign consecutive line tags. It starts at 0 and is
        /// only ever incremented.
        /// </summary>
        private int m_lineNumerBinding;

        /// <summary>
        /// Registers three bindings for one property, all aimed at the fragment tagged with the
        /// current counter value: the value, the visibility and the unit text. The tag is captured
        /// in a local before the counter is incremented, so each closure keeps its own line even
        /// after later calls advance the counter.
        /// </summary>
        private void _AddBinding<T>(ObservablePropertyEx<T> prop)
        {
            var tag = k_lineTag + m_lineNumerBinding;
            m_bindingList.Add(new UIBinding<T>(prop, x =>
            {
                // The fragment is fetched by tag on every update rather than held as a reference,
                // and the update is skipped when no fragment with that tag exists.
                var fragment = SupportFragmentManager.FindFragmentByTag(tag) as RaldetraDiagnosticsLineFragment;
                if (fragment == null) return;

                if (x != null)
                {
                    // Formatting is delegated to the view model with the property itself, so the
                    // same raw value can render differently per property. A null value clears the
                    // line's value text.
                    fragment.SetValue(m_viewModel.Format(prop, x));
                }
                else
                {
                    fragment.SetValue(string.Empty);
                }
            }, null));

            m_bindingList.Add(new UIBinding<bool>(prop.IsVisible, x =>
            {
                var fragment = SupportFragmentManager.FindFragmentByTag(tag) as RaldetraDiagnosticsLineFragment;
                if (fragment == null) return;

                // This binding follows the property's IsVisible flag. When it is false the whole
                // line is hidden with VisibleOrGone.
                fragment.VisibleOrGone(x);
            }, null));

            // The property's Label drives the fragment's unit text, not its title. The title comes
            // from the resource string given at creation, and a null label clears the unit.
            m_bindingList.Add(new UIBinding<string>(prop.Label, x =>
            {
                var fragment = SupportFragmentManager.FindFragmentByTag(tag) as RaldetraDiagnosticsLineFragment;
                if (fragment == null) return;

                if (x != null)
                {
                    fragment.SetUnit(x);
                }
                else
                {
                    fragment.SetUnit(string.Empty);
                }
            }, null));

            // Incremented after all three bindings are added, so the next property targets the
            // next fragment.
            ++m_lineNumerBinding;
        }

        #endregion Non Public Members
    }
}
