/*
 * Shows a thermostat diagnostics screen. On creation it adds one captioned line fragment per
 * diagnostic field, tagged by index, and binds the view model's load state and message so that the
 * screen shows a progress bar, the scrolling lines or an error text. Each _AddBinding call claims
 * the next line tag and wires a property's value, visibility and unit to that fragment, which is
 * looked up by tag at update time. On start it fills in the app version, refreshes the UI and asks
 * the view model to load. Change notifications are moved onto the UI thread; pressing back cancels
 * the view model's token source.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.RaldetraDiagnostics
{
  [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
  public class RaldetraThermostatInfoActivity : FragmentActivityBase, IPropertyChangedListener
  {
    /// <summary>
    /// Created together with the activity and shared by every binding, by the load call in OnStart
    /// and by the cancel call in OnBackPressed.
    /// </summary>
    private readonly RaldetraThermostatInfoViewModel m_viewModel = new RaldetraThermostatInfoViewModel();

    public RaldetraThermostatInfoActivity()
    {
    }

    /// <summary>
    /// These view lookups run on every access, so they return null if they are used before
    /// SetContentView has run in OnCreate.
    /// </summary>
    public ProgressBar ProgressBar1
    {
      get { return FindViewById<ProgressBar>(Resource.Id.progressBar1); }
    }

    public ScrollView ScrollView
    {
      get { return FindViewById<ScrollView>(Resource.Id.scrollView); }
    }

    public TextView TxtMessage
    {
      get { return FindViewById<TextView>(Resource.Id.txtMessage); }
    }

    #region fields

    /// <summary>
    /// Prefix for the fragment tags: OnCreate adds the lines as line_0 to line_4, and _AddBinding
    /// finds them under the same names.
    /// </summary>
    private const string k_lineTag = "line_";

    #endregion

    #region event-overriden methods

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(Resource.Layout.RaldetraThermostatInfoActivity);
      _SetToolbarAsActionBar();
      _SetActionBarTitle(Resources.GetString(Resource.String.RaldetraThermostatInfo_TitleCaption));

      // A single transaction adds all five line fragments. Commit only schedules it, so tag
      // lookups can miss a fragment until the transaction has run.
      FragmentTransaction tr = SupportFragmentManager.BeginTransaction();

      string[] lineCaptions = new[]
      {
        Resources.GetString(Resource.String.RaldetraThermostatInfo_SsidCaption),
        Resources.GetString(Resource.String.RaldetraThermostatInfo_GwMacAddressCaption),
        Resources.GetString(Resource.String.RaldetraThermostatInfo_GwSerialCaption),
        Resources.GetString(Resource.String.RaldetraThermostatInfo_SignalStrengthCaption),
        Resources.GetString(Resource.String.RaldetraThermostatInfo_GwFwVersionCaption)
      };

      // The index i becomes the tag suffix, so the caption at index 2 goes into the fragment
      // tagged line_2.
      for (int i = 0; i < lineCaptions.Length; i++)
      {
        _SafeAddFragment(
          RaldetraDiagnosticsLineFragment.NewInstance(lineCaptions[i], true),
          k_lineTag + i, tr,
          Resource.Id.lineGroup);
      }

      tr.Commit();

      // The binding list is stored in the field here. OnStart, OnPropertyChanged and _AddBinding
      // all use it, so it must exist before any of them runs.
      var bindingList = m_bindingList = VwModelHelper.BindingList(m_viewModel, this); 
      bindingList.Binding(x => x.State).ToUIElement(x =>
      {
        // Idle hides all three views, and each of the other states shows exactly one of the
        // progress bar, the scrolling lines or the message text. Any unlisted state throws.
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
      }).Add();

      bindingList.Binding(x => x.UserMessage).ToUIElement(x =>
      {
        // A null message leaves the previous text in place.
        if (x is not null)
        {
          TxtMessage.Text = x.Message;
        }
      }).Add();

      // Order matters here: each call takes the next tag index, so the first call binds to line_0
      // and the fifth to line_4.
      _AddBinding(m_viewModel.GwMacAddress);
      _AddBinding(m_viewModel.GwSerial);
      _AddBinding(m_viewModel.SignalStrength);
      _AddBinding(m_viewModel.AppVersion);
      _AddBinding(m_viewModel.GwFwVersion);
    }

    public override void OnBackPressed()
    {
      // Cancellation is signalled after the base back handling has run.
      base.OnBackPressed();
      m_viewModel.CancellationTokenSource.Cancel();
    }

    protected override void OnStart()
    {
      base.OnStart();
      m_viewModel.AppVersion.Value = Assembly.GetExecutingAssembly().GetName().Version.ToString();
      m_bindingList.RefreshUI();
      // EnsureLoaded runs last, after the UI has been refreshed with the current values.
      m_viewModel.EnsureLoaded();
    }

    #endregion

    #region Implementation of IPropertyChangedListener

    public void OnPropertyChanged(VwModel sender, string propertyName)
    {
      // Notifications may arrive off the UI thread, so the UI propagation is marshalled onto it.
      // The message helper below is called on the notifying thread.
      this.RunOnUiThreadIfRequired(() =>
      {
        m_bindingList.PropagateModelChangesToUI(sender, propertyName);
      });

      MessageBoxHelper.EventuallyShowMessage(MessageBox._, this, sender, propertyName);
    }

    #endregion

    public override string ScreenName => ScreenClassName._.RaldetraThermostatInfo;
    public override View OnCreateView(string name, Context context, IAttributeSet attrs)
    {
      return base.OnCreateView(name, context, attrs);
    }

    /// <summary>
    /// Wires one observable property to the next line fragment: its value as formatted text,
    /// IsVisible as the fragment's visibility, and Label as the unit text. Null values become empty
    /// strings.
    /// </summary>
    private void _AddBinding<T>(ObservablePropertyEx<T> prop)
    {
      // The tag is captured in a local so that each lambda keeps its own line even after
      // m_lineNumerBinding is incremented below.
      string tag = k_lineTag + m_lineNumerBinding;

      m_bindingList.Add(new UIBinding<T>(prop, x =>
      {
        // The fragment is looked up on every update; if none exists yet under the tag, the update
        // is dropped.
        if (SupportFragmentManager.FindFragmentByTag(tag) is not RaldetraDiagnosticsLineFragment fragment)
        {
          return;
        }

        if (x is not null)
        {
          fragment.SetValue(m_viewModel.Format(prop, x));
        }
        else
        {
          fragment.SetValue(string.Empty);
        }
      }, null));

      m_bindingList.Add(new UIBinding<bool>(prop.IsVisible, x =>
      {
        if (SupportFragmentManager.FindFragmentByTag(tag) is not RaldetraDiagnosticsLineFragment fragment)
        {
          return;
        }

        fragment.VisibleOrGone(x);
      }, null));

      m_bindingList.Add(new UIBinding<string>(prop.Label, x =>
      {
        if (SupportFragmentManager.FindFragmentByTag(tag) is not RaldetraDiagnosticsLineFragment fragment)
        {
          return;
        }

        if (x is not null)
        {
          fragment.SetUnit(x);
        }
        else
        {
          fragment.SetUnit(string.Empty);
        }
      }, null));

      // The counter advances only after all three bindings for this line have been added.
      m_lineNumerBinding++;
    }

    /// <summary>
    /// Count of lines bound so far; it also serves as the suffix of the next tag.
    /// </summary>
    private int m_lineNumerBinding = 0;
    private UIBindingList<RaldetraThermostatInfoViewModel> m_bindingList;
  }
}
