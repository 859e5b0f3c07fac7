/*
 * Displays system information as up to thirteen label/value rows: row 0 shows the boiler type, and
 * rows 1 to 12 show view-model properties named Device followed by a row number. OnCreate adds the
 * row fragments, then binds the view-model state, the user message and each row's value,
 * visibility and label to the UI; OnStart refreshes the UI and asks the view model to load.
 * View-model changes arrive through OnPropertyChanged, which pushes them to the bindings on the UI
 * thread. Back navigation cancels the view model's token.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using System;
using System.Linq;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.RaldetraDiagnostics
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RaldetraSystemInfoActivity : FragmentActivityBase, IPropertyChangedListener
    {
        private readonly RaldetraSystemInfoViewModel m_viewModel = new RaldetraSystemInfoViewModel();

        /// <summary>
        /// These three properties look up their view on every access instead of caching it, so they
        /// are only usable after SetContentView.
        /// </summary>
        public ProgressBar ProgressBar1 => FindViewById<ProgressBar>(Resource.Id.ProgressBar1);
        public ScrollView ScrollView => FindViewById<ScrollView>(Resource.Id.ScrollView);
        public TextView TxtMessage => FindViewById<TextView>(Resource.Id.txt_message);


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.RaldetraSystemInfoLayout);

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.MenuDiagnoseSystemInformation));

            // All thirteen rows go into one transaction, tagged line_0 to line_12; the tag is the
            // only link between a row and its bindings.
            FragmentTransaction fTrans = SupportFragmentManager.BeginTransaction();

            // Row 0 takes its prompt from a resource and keeps it, because the label binding in
            // _AddBinding ignores row 0.
            _SafeAddFragment(RaldetraDiagnosticsLineFragment.NewInstance(Resources.GetText(Resource.String.lb_Device_SUFFIX), false), k_lineTag + 0, fTrans, Resource.Id.lineGroup);

            for (int i = 0; i < 12; ++i)
            {
                _SafeAddFragment(RaldetraDiagnosticsLineFragment.NewInstance(String.Empty, false), k_lineTag + (i + 1), fTrans, Resource.Id.lineGroup);
            }

            fTrans.Commit();

            // This activity is passed in, which matches the IPropertyChangedListener interface it
            // implements.
            m_bindingList =
                m_viewModel.BindingList(this);

            // Each non-idle state shows exactly one of progress bar, scroll view and message, and
            // Idle shows none; any other state value throws.
            m_bindingList.Binding(x => x.State).ToUIElement(
                x => {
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
                }
                ).Add();

            m_bindingList.Binding(x => x.UserMessage).ToUIElement(
                x =>
                {
                    // A null message leaves the previous text in place rather than clearing it.
                    if (x != null)
                    {
                        TxtMessage.Text = x.Message;
                    }
                })
                .Add();


            _AddBinding(m_viewModel.BoilerType, 0);

            // This is the length of the "Device" prefix, 6, so the row number is whatever follows
            // it: "Device7" gives row 7.
            int indexDevice = "Device".Length;

            // Int32.Parse throws FormatException for any Device-prefixed name whose remainder is
            // not an integer; a number outside 0 to 12 has no matching fragment, so its bindings
            // do nothing.
            foreach (IObservablePropertyEx prop in m_viewModel.ObservableProperties.OfType<IObservablePropertyEx>().Where(p => p.Name.Value.StartsWith("Device")))
            {
                int lineno_device = Int32.Parse(prop.Name.Value.Substring(indexDevice));
                _AddBinding(prop, lineno_device);
            }
        }


        /// <summary>
        /// RefreshUI runs before EnsureLoaded, so the views show the current view-model values
        /// before loading starts, and this happens on every start, not only the first.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            m_bindingList.RefreshUI();
            m_viewModel.EnsureLoaded();
        }

        /// <summary>
        /// This method may be called off the UI thread; only the binding update is marshalled, and
        /// the message helper runs on the calling thread.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            this.RunOnUiThreadIfRequired(() =>
            {
                m_bindingList.PropagateModelChangesToUI(sender, propertyName);
            });

            MessageBoxHelper.EventuallyShowMessage(MessageBox._, this, sender, propertyName);
        }

        /// <summary>
        /// Base handling runs first and then the view model's token is cancelled, so work that
        /// observes that token can stop once the user leaves with back.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();

            m_viewModel.CancellationTokenSource.Cancel();
        }

        public override string ScreenName
        {
            get
            {
                return ScreenClassName._.RaldetraSystemInfo;
            }
        }

        public override View OnCreateView(string name, Android.Content.Context context, IAttributeSet attrs)
        {
            return base.OnCreateView(name, context, attrs);
        }

        /// <summary>
        /// Adds three bindings per row, each resolving its fragment by tag when it fires instead of
        /// holding a reference; a null lookup, for example before the asynchronous Commit has run,
        /// is skipped.
        /// </summary>
        private void _AddBinding(IObservablePropertyEx prop, int lineNo)
        {
            m_bindingList.Add(new UIBinding<string>(prop, x =>
            {
                var fragment = SupportFragmentManager.FindFragmentByTag(k_lineTag + lineNo) as RaldetraDiagnosticsLineFragment;
                if (fragment == null)
                {
                    return;
                }
                fragment.SetValue(x);
            }, null));
            m_bindingList.Add(new UIBinding<bool>(prop.IsVisible, x =>
            {
                var fragment = SupportFragmentManager.FindFragmentByTag(k_lineTag + lineNo) as RaldetraDiagnosticsLineFragment;
                if (fragment == null)
                {
                    return;
                }
                fragment.VisibleOrGone(x);
            }, null));
            m_bindingList.Add(new UIBinding<string>(prop.Label, x =>
            {
                var fragment = SupportFragmentManager.FindFragmentByTag(k_lineTag + lineNo) as RaldetraDiagnosticsLineFragment;
                if (fragment == null)
                {
                    return;
                }
                if (lineNo > 0)
                {
                    fragment.SetPrompt(x);
                }
            }, null));
        }

        /// <summary>
        /// Joined with a row number to form each fragment tag, for example line_3.
        /// </summary>
        const string k_lineTag = "line_";

        UIBindingList<RaldetraSystemInfoViewModel> m_bindingList;
    }
}
