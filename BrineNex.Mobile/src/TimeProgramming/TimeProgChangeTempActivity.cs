/*
 * Runs an Android screen where the user edits the comfort and reduced temperatures of a time
 * program with seek bars bound to a view model. OnCreate reads the program id from the intent,
 * picks display decimals and a tick scale, creates the model, binds its properties to view updates
 * and wires the seek bar events. A bar's integer progress maps to a temperature as progress /
 * scale + lower bound, and model values map back the other way. While a bar is dragged, model
 * changes update only its text; on release a delayed message asks the model to round the value.
 * OnStart and OnStop switch database listening on and off and gate whether bar changes reach the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;

namespace BrineNex.Mobile.TimeProgramming
{
  [Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
  public class TimeProgChangeTempActivity : FragmentActivityBase, IPropertyChangedListener
  {
    /// <summary>
    /// Keys for intent extras. StartMe writes ProgId and OnCreate reads it back, getting 0 when the
    /// extra is absent.
    /// </summary>
    public static class IntentKeys
    {
      public const string ProgId = "ProgId";
    }

    /// <summary>
    /// Holds the bars that edit the comfort value. Any bar in m_allSeekBars that is not in this set
    /// is treated as a reduced bar when ranges, progress and model values are mapped.
    /// </summary>
    private readonly HashSet<SeekBar> m_comfortBars = new HashSet<SeekBar>();  
    /// <summary>
    /// Holds the bars under the user's finger. A bar is added on StartTrackingTouch, removed on
    /// StopTrackingTouch and the set is cleared in OnStop. While a bar is in it, model changes
    /// update its text but not its progress, so the thumb does not jump under the finger.
    /// </summary>
    private readonly HashSet<SeekBar> m_draggingBars = new HashSet<SeekBar>();
    /// <summary>
    /// Filled once in OnCreate with every SeekBar found under the content view.
    /// </summary>
    private readonly List<SeekBar> m_allSeekBars = new List<SeekBar>();
    private TimeProgChangeTempViewModel m_model;
    private UIBindingList<TimeProgChangeTempViewModel> m_bindingList;

    override public string ScreenName => this.ScreenClassName.@_.TimeProgChangeTemp;

    /// <summary>
    /// Each read calls FindViewById again; none of these views are cached.
    /// </summary>
    public SeekBar SeekBarReduced => FindViewById<SeekBar>(Resource.Id.SeekBarReduced);
    public SeekBar SeekBarComfort => FindViewById<SeekBar>(Resource.Id.SeekBarComfort);

    public TextView TxtValueComfort => FindViewById<TextView>(Resource.Id.TxtValueComfort);
    public TextView TxtTitleComfort => FindViewById<TextView>(Resource.Id.TxtTitleComfort);
    public TextView TxtValueReduced => FindViewById<TextView>(Resource.Id.TxtValueReduced);
    public TextView TxtTitleReduced => FindViewById<TextView>(Resource.Id.TxtTitleReduced);

    public ViewGroup TempReducedCard => FindViewById<ViewGroup>(Resource.Id.TempReducedCard);
    public AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout SwipeGesture => FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipe_gesture);

    /// <summary>
    /// Set in OnStart and cleared in OnStop; while false, progress changes are not written to the
    /// model.
    /// </summary>
    private bool m_started;
    private PauseHandlerDelegate m_pauseHandler;
    /// <summary>
    /// Message codes sent by StopTrackingTouch and handled in _OnMessageReceived.
    /// </summary>
    private const int k_roundComfortMessage = 1;
    private const int k_roundReducedMessage = 2;
    /// <summary>
    /// Digits shown in the value text: 0 for DHW programs, 1 for all others.
    /// </summary>
    private int m_decimals;
    /// <summary>
    /// Ticks per degree: 1 for DHW programs and 2 for all others, so a non-DHW bar moves in
    /// half-degree ticks.
    /// </summary>
    private int m_scaleFactor;

    #region - Methods -

    override protected void OnCreate (Bundle bundle)
    {
      base.OnCreate (bundle);
      m_pauseHandler = new PauseHandlerDelegate (_OnMessageReceived);

      SetContentView (Resource.Layout.TimeProgChangeTempActivity);
      _SetToolbarAsActionBar ();
      _SetActionBarTitle (Resources.GetString (Resources.GetIdentifier(@"menu_Temperature", @"string", Android.App.Application.Context.PackageName)));
      // Needs the layout set above, and must run before the step binding and the event wiring
      // below, which both walk this list.
      m_allSeekBars.AddRange (FindViewById<ViewGroup> (Android.Resource.Id.Content).Descendants ().OfType<SeekBar> ());
      // Only the comfort bar is added; the reduced bar is found by not being in this set.
      m_comfortBars.Add (SeekBarComfort);

      // The extra is stored as an int and cast back to the enum; a missing extra gives value 0.
      eProgId progId = (eProgId)Intent.GetIntExtra (IntentKeys.ProgId, 0);
      Boolean isDhw = ProgIdHelper.IsDhwProg (progId),
              isCooling = ProgIdHelper.IsCoolingProg (progId),
              isHeating = ProgIdHelper.IsHeatingProg (progId);

      TextView txtSubtitle = FindViewById<TextView> (Resource.Id.TxtSubtitle);
      // Heating is checked first, then cooling; any other program gets the generic subtitle.
      if (isHeating) txtSubtitle.Text = Resources.GetString (Resources.GetIdentifier(@"saveTemperaturesHeating", @"string", Android.App.Application.Context.PackageName));
      else if (isCooling) txtSubtitle.Text = Resources.GetString (Resources.GetIdentifier(@"saveTemperaturesCooling", @"string", Android.App.Application.Context.PackageName));
      else txtSubtitle.Text = Resources.GetString (Resources.GetIdentifier(@"saveTemperatures", @"string", Android.App.Application.Context.PackageName));

      m_decimals = isDhw ? 0 : 1;
      m_scaleFactor = isDhw ? 1 : 2;

      // A range change sets the Max of its bar and rewrites its title.
      m_model = TimeProgChangeTempViewModelFactory.Create (progId);
      m_bindingList = m_model.BindingList (this);
      m_bindingList.Binding ( x => x.ReducedRange ).ToUIElement ( x => _SetSeekbarRange (SeekBarReduced) ).Add ();
      m_bindingList.Binding ( x => x.ReducedRange ).ToUIElement ( x => _UpdateReducedTitle (x, progId) ).Add ();

      m_bindingList.Binding ( x => x.ComfortRange ).ToUIElement ( x => _SetSeekbarRange (SeekBarComfort) ).Add ();
      m_bindingList.Binding ( x => x.ComfortRange ).ToUIElement ( x => _UpdateComfortTitle (x, progId) ).Add ();

      // The step is scaled to ticks so that the arrow keys move by one model step. For example, a
      // step of 0.5 with a factor of 2 gives 1 tick. The step is scaled before the cast to int.
      m_bindingList.Binding ( x => x.Step ).ToUIElement ( step => { m_allSeekBars.Each ( x => x.KeyProgressIncrement = (int)(step * m_scaleFactor) ); }).Add ();
      // Value changes always refresh the text; the bar's progress changes only when that bar is
      // not being dragged.
      m_bindingList.Binding ( x => x.Comfort ).ToUIElement ( _UpdateComfortSeekBar ).Add ();
      m_bindingList.Binding ( x => x.Reduced ).ToUIElement ( _UpdateReducedSeekBar ).Add ();

      // When the reduced value is not visible, its whole card is set to Gone, so it takes no
      // space.
      m_bindingList.Binding ( x => x.Reduced.IsVisible ).ToUIElement ( x => TempReducedCard.Visibility = x ? ViewStates.Visible : ViewStates.Gone ).Add ();
      m_bindingList.Binding ( x => x.IsLoading ).ToUIElement ( _IsLoading ).Add ();

      // The pull-to-refresh spinner follows the model's Reload command while it runs.
      m_bindingList.Binding ( x => x.Reload.Running ).ToUIElement ( x => SwipeGesture.Refreshing = x ).Add ();

      foreach (SeekBar bar in m_allSeekBars)
      {
        bar.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
        bar.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
        bar.ProgressChanged += _Handle_SeekBar_ValueChanged;
      }

      SwipeGesture.Refresh += (sender, args) => m_model.Reload.Execute ();

      FindViewById<Button> (Resource.Id.Btn_Cancel).Click += _Handle_BtnCancel_Click;
      // Save runs the model's Save and closes the screen straight away, whereas Cancel only runs
      // the model's Cancel and leaves the screen open.
      FindViewById<Button> (Resource.Id.Btn_Save).Click += (sender, args) => { m_model.Save.Execute (); Finish (); };

      _SetTrackbarsStyles (progId);
    }

    override protected void OnStart ()
    {
      base.OnStart ();
      // m_started is set only after RefreshUI, so progress set by that refresh is never written
      // back to the model.
      m_model.StartListeningDbEvents ();
      m_bindingList.RefreshUI ();
      m_started = true;
    }

    override protected void OnStop ()
    {
      base.OnStop ();
      // Clearing the drag set means a drag cut off by the stop does not leave a bar marked as
      // dragged, which would block model-driven progress after a restart.
      m_draggingBars.Clear ();
      m_started = false;
      m_model.StopListeningDbEvents ();
    }

    override protected void OnResume ()
    {
      base.OnResume ();
      // The pause handler is paused and resumed together with the activity.
      m_pauseHandler.Resume ();
    }

    override protected void OnPause ()
    {
      base.OnPause ();
      m_pauseHandler.Pause ();
    }

    private void _UpdateComfortTitle (Range<decimal> range, eProgId progId)
    {
      // Only CoolingSchedule3 adds the range to the title, with both bounds formatted with 0
      // decimals and no unit label.
      if (progId == eProgId.CoolingSchedule3)
      {
        TxtTitleComfort.Text = Resources.GetString (Resources.GetIdentifier(@"menu_Temperature_Comfort", @"string", Android.App.Application.Context.PackageName)) + " (" +
                               TemperatureFormatter.FormatTemperature (range.LowerBound, 0, unitLabel : "") + " - " +
                               TemperatureFormatter.FormatTemperature (range.UpperBound, 0, unitLabel : "") + ")";
      }
      else
      {
        TxtTitleComfort.Text = Resources.GetString (Resources.GetIdentifier(@"menu_Temperature_Comfort", @"string", Android.App.Application.Context.PackageName));
      }
    }

    private void _UpdateReducedTitle (Range<decimal> range, eProgId progId)
    {
      // Same rule as the comfort title: only CoolingSchedule3 shows the range.
      if (progId == eProgId.CoolingSchedule3)
      {
        TxtTitleReduced.Text = Resources.GetString (Resources.GetIdentifier(@"commonReducedTemp", @"string", Android.App.Application.Context.PackageName)) + " (" +
                               TemperatureFormatter.FormatTemperature (range.LowerBound, 0, unitLabel : "") + " - " +
                               TemperatureFormatter.FormatTemperature (range.UpperBound, 0, unitLabel : "") + ")";
      }
      else
      {
        TxtTitleReduced.Text = Resources.GetString (Resources.GetIdentifier(@"commonReducedTemp", @"string", Android.App.Application.Context.PackageName));
      }
    }

    private void _IsLoading (bool value)
    {
      LoadingActivity.ShowOrHide (this, value, m_bindingList);
    }

    private void _OnMessageReceived (Message obj) 
    {
      // Codes other than the two rounding messages are ignored.
      switch (obj.What)
      {
        case k_roundComfortMessage: 
        {
          m_model.RoundComfort.Execute ();
        }
        break;
        case k_roundReducedMessage:
        {
          m_model.RoundReduced.Execute ();
        }
        break;
      }
    }

    private void _UpdateReducedSeekBar(decimal value)
    {
      TxtValueReduced.Text = TemperatureFormatter.FormatTemperature (value, m_decimals, unitLabel : "");

      // During a drag the progress is left to the user, and only the text follows the model.
      if (!m_draggingBars.Contains (SeekBarReduced))
      {
        _SetSeekBarProgressFromModel (m_model.Reduced);
      }
    }

    private void _UpdateComfortSeekBar(decimal value)
    {
      TxtValueComfort.Text = TemperatureFormatter.FormatTemperature (value, m_decimals, unitLabel : "");

      if (!m_draggingBars.Contains (SeekBarComfort))
      {
        _SetSeekBarProgressFromModel (m_model.Comfort);
      }
    }

    private void _SetSeekbarRange(SeekBar seekBar)
    {
      Range<decimal> range;
      // The range is chosen by set membership, so every bar outside m_comfortBars uses the reduced
      // range.
      if (m_comfortBars.Contains (seekBar))
      {
        range = m_model.ComfortRange.Value;
      }
      else
      {
        range = m_model.ReducedRange.Value;
      }

      // For example, a range of 10 to 30 with a factor of 2 gives a Max of 40 ticks; a fractional
      // product is cut off by the int cast.
      decimal difference = range.UpperBound - range.LowerBound;
      seekBar.Max = (int)(difference * m_scaleFactor);
    }

    private void _SetTrackbarsStyles(eProgId progId)
    {
      // DHW is checked before cooling; every other program gets the heating colors. Each bar's
      // progress tint and its thumb are colored.
      if (ProgIdHelper.IsDhwProg (progId))
      {
        Color comfortColor = DroidResourcesHelper.GetColor (Resource.Color.WaterTint, Theme);
        Color reducedColor = DroidResourcesHelper.GetColor (Resource.Color.WaterTint_Reduced, Theme);
        SeekBarComfort.ProgressTintList = ColorStateList.ValueOf (comfortColor);
        SeekBarComfort.ProgressTintMode = PorterDuff.Mode.SrcIn;
        SeekBarComfort.Thumb.SetColorFilter (comfortColor, PorterDuff.Mode.SrcIn);

        SeekBarReduced.ProgressTintList = ColorStateList.ValueOf (reducedColor);
        SeekBarReduced.ProgressTintMode = PorterDuff.Mode.SrcIn;
        SeekBarReduced.Thumb.SetColorFilter (reducedColor, PorterDuff.Mode.SrcIn);
      }
      else if (ProgIdHelper.IsCoolingProg (progId))
      {
        Color comfortColor = DroidResourcesHelper.GetColor (Resource.Color.CoolingOrange, Theme);
        Color reducedColor = DroidResourcesHelper.GetColor (Resource.Color.CoolingOrange_Reduced, Theme);
        SeekBarComfort.ProgressTintList = ColorStateList.ValueOf (comfortColor);
        SeekBarComfort.ProgressTintMode = PorterDuff.Mode.SrcIn;
        SeekBarComfort.Thumb.SetColorFilter (comfortColor, PorterDuff.Mode.SrcIn);

        SeekBarReduced.ProgressTintList = ColorStateList.ValueOf (reducedColor);
        SeekBarReduced.ProgressTintMode = PorterDuff.Mode.SrcIn;
        SeekBarReduced.Thumb.SetColorFilter (reducedColor, PorterDuff.Mode.SrcIn);
      }
      else // Default to heating
      {
        Color comfortColor = DroidResourcesHelper.GetColor (Resource.Color.HeatingRed, Theme);
        Color reducedColor = DroidResourcesHelper.GetColor (Resource.Color.HeatingRed_Reduced, Theme);
        SeekBarComfort.ProgressTintList = ColorStateList.ValueOf (comfortColor);
        SeekBarComfort.ProgressTintMode = PorterDuff.Mode.SrcIn;
        SeekBarComfort.Thumb.SetColorFilter (comfortColor, PorterDuff.Mode.SrcIn);

        SeekBarReduced.ProgressTintList = ColorStateList.ValueOf (reducedColor);
        SeekBarReduced.ProgressTintMode = PorterDuff.Mode.SrcIn;
        SeekBarReduced.Thumb.SetColorFilter (reducedColor, PorterDuff.Mode.SrcIn);
      }
    }

    private void _SetModelTempFromSeekBar(SeekBar seekBar)
    {
      if (m_comfortBars.Contains (seekBar))
      {
        // Decimal division keeps half degrees: a progress of 7 with a factor of 2 and a lower
        // bound of 10 gives 3.5 + 10 = 13.5.
        m_model.Comfort.Value = (decimal)seekBar.Progress / m_scaleFactor + m_model.ComfortRange.Value.LowerBound;
      }
      else
      {
        m_model.Reduced.Value = (decimal)seekBar.Progress / m_scaleFactor + m_model.ReducedRange.Value.LowerBound;
      }
    }

    private void _SetSeekBarProgressFromModel(ObservableProperty<decimal> observable)
    {
      // This compares references, so any observable other than m_model.Comfort is treated as the
      // reduced value.
      Boolean isComfort = observable == m_model.Comfort;
      decimal value = observable.Value;
      decimal lowerBound = isComfort ? m_model.ComfortRange.Value.LowerBound : m_model.ReducedRange.Value.LowerBound;
      // For example, a value of 13.5 with a lower bound of 10 and a factor of 2 gives a progress
      // of 7. A value between ticks is cut down by the int cast below.
      decimal progress = (value - lowerBound) * m_scaleFactor;

      if (isComfort)
      {
        m_comfortBars.Each ( x => x.SetProgressAnimated ((int)progress, true) );
      }
      else
      {
        // Every non-comfort bar gets the reduced progress.
        m_allSeekBars.Where ( x => !m_comfortBars.Contains (x) ).Each ( x => x.SetProgressAnimated((int)progress, true) );
      }
    }

    #endregion

    #region - Event Handlers -

    private void _Handle_SeekBar_StartTrackingTouch (object sender, SeekBar.StartTrackingTouchEventArgs e)
    {
      SeekBar seekBar = (SeekBar)sender;
      m_draggingBars.Add (seekBar);
      // Pull-to-refresh is turned off during a drag so a vertical finger movement on the bar does
      // not start a reload; it is turned back on at release.
      SwipeGesture.Enabled = false;
    }

    private void _Handle_SeekBar_StopTrackingTouch (object sender, SeekBar.StopTrackingTouchEventArgs e)
    {
      SeekBar seekBar = (SeekBar)sender;

      // The rounding message is sent 200 ms after release. The bar has left the drag set by then,
      // so the rounded model value can move its thumb.
      if (m_comfortBars.Contains (seekBar))
      {
        m_pauseHandler.SendMessageDelayed (k_roundComfortMessage, 200L);
      }
      else
      {
        m_pauseHandler.SendMessageDelayed (k_roundReducedMessage, 200L);
      }

      m_draggingBars.Remove (seekBar);
      SwipeGesture.Enabled = true;
    }

    private void _Handle_BtnCancel_Click (object sender, EventArgs e)
    {
      m_model.Cancel.Execute ();
    }

    private void _Handle_SeekBar_ValueChanged (object sender, SeekBar.ProgressChangedEventArgs e)
    {
      // ProgressChanged also fires when the range, step and initial progress are set during
      // OnCreate, before any model value should be written. Until OnStart has run, those changes
      // must not reach the model. m_started is reset in OnStop, and only progress changes made by
      // the user are written through.
      if (!m_started || !e.FromUser)
      {
        return;
      }

      SeekBar seekBar = (SeekBar)sender;
      _SetModelTempFromSeekBar (seekBar);
    }

    #endregion

    #region - Static Methods -

    /// <summary>
    /// The program id is passed as an int extra, which OnCreate casts back to eProgId.
    /// </summary>
    public static void StartMe (Context context, eProgId progId)
    {
      Intent intent = new Intent (context, typeof(TimeProgChangeTempActivity));
      intent.PutExtra (IntentKeys.ProgId, (int)progId);
      context.StartActivity (intent);
    }

    #endregion

    #region - IPropertyChangedListener -

    public void OnPropertyChanged (VwModel sender, string propertyName)
    {
      // Property changes can arrive from outside the UI thread. They are moved onto it before the
      // views are updated and before any message tied to that property is shown.
      this.RunOnUiThreadIfRequired (() => 
        { 
          m_bindingList.PropagateModelChangesToUI (sender, propertyName); 
          MessageBoxHelper.EventuallyShowMessage (MessageBox.@_, this, sender, propertyName);
        }
      );
    }

    #endregion
  }
}
