/*
 * Lets the user set a time program's comfort and reduced temperatures on two sliders, then save or
 * cancel the change. StartMe stores the program id as an int intent extra, and IntentValues reads
 * it back; that id selects the view model, slider colours, description text, slider scale and
 * number of decimals shown. Model properties reach the views through a binding list, which is set
 * up in OnCreate, refreshed in OnStart and fed from OnPropertyChanged on the UI thread. A slider
 * position is the distance from the wide range's lower bound multiplied by the scale factor. A
 * released slider that lands outside its attempted range is animated back to the nearest bound of
 * that range.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
    /// <summary>
    /// Portrait screen holding both sliders; it also receives the view model's change notifications
    /// as its IPropertyChangedListener.
    /// </summary>
    [Activity(
        Theme = "@style/AppThemeCaret",
         ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait
    )]
    public class BsbTimeProgChangeTempActivity : FragmentActivityBase, IPropertyChangedListener
    {
        /// <summary>
        /// Built in OnCreate for the intent's program id; the OK and cancel buttons run its Save
        /// and Cancel commands.
        /// </summary>
        private BsbTimeProgChangeTempViewModel m_model;

        /// <summary>
        /// Created from m_model with this activity as listener; the bindings registered in
        /// _EventsAndModelBindings are applied to the views by RefreshUI and
        /// PropagateModelChangesToUI.
        /// </summary>
        private UIBindingList<BsbTimeProgChangeTempViewModel> m_bindingList;

        /// <summary>
        /// Sliders the user is touching now, added when tracking starts and removed when it stops;
        /// while a bar is in the set, _BounceToNearestValue leaves it alone.
        /// </summary>
        private readonly HashSet<SeekBar> m_draggingBars = new HashSet<SeekBar>();

        /// <summary>
        /// Read once from the starting intent; its ProgId drives scale, decimals, colours and
        /// texts.
        /// </summary>
        private IntentValues m_intentValues;

        /// <summary>
        /// Set by the first OnStart and never reset, so _Handle_SeekBar_ValueChanged ignores
        /// progress events raised before then.
        /// </summary>
        private bool m_started;

        public override string ScreenName { get { return ScreenClassName._.BsbTimeProgChangeTemp; } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Read first because the model, the content description, the slider scale and the
            // styles all depend on ProgId.
            m_intentValues = new IntentValues(Intent);

            m_model = new BsbTimeProgChangeTempViewModel(progId: m_intentValues.ProgId);
            m_bindingList = m_model.BindingList(listener: this);

            SetContentView(Resource.Layout.BsbTimeProgChangeTempLayout);

            _SetToolbarAsActionBar(true);

            _SetActionBarTitle(this._PageTitle);

            TxtTitle.Text = _ContentTitle;
            TxtDescription.Text = _ContentDescription;

            // Bindings need the views, so they are registered only after SetContentView has
            // inflated the layout.
            _EventsAndModelBindings();
            _SetTrackbarsStyles();
            _LayoutVisibilities();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Database listening lasts from OnStart to the matching stop in OnStop; RefreshUI then
            // fills the bound views with the model's current values.
            m_model.StartListeningDbEvents();
            m_bindingList.RefreshUI();
            m_started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            // A touch cut short by the activity stopping may never raise StopTrackingTouch, so the
            // drag set is emptied here.
            m_draggingBars.Clear();
            m_model.StopListeningDbEvents();
        }

        private void _EventsAndModelBindings()
        {
            // WideRange sets each slider's Max; the reduced slider has its own binding below, so a
            // range change resizes both.
            m_bindingList.Binding(x => x.WideRange)
                         .ToUIElement(_ => { _SetSeekbarRange(ComfortSlider); }).Add();

            m_bindingList.Binding(x => x.Comfort)
                         .ToUIElement(_UpdateComfortSeekBar)
                         .Add();

            // Sets the slider's key increment to one model step converted to progress units; the
            // step is scaled before the cast to int.
            m_bindingList.Binding(x => x.Step)
                         .ToUIElement(x => { ComfortSlider.KeyProgressIncrement = (int)(x * _ScaleFactor); })
                         .Add();

            // The attempted range appears only in the title text here; the check against it
            // happens when a slider is released.
            m_bindingList.Binding(x => x.ComfortRangeAttempted)
                         .ToUIElement(_UpdateComfortTitle)
                         .Add();

            // Both sliders share these three handlers, which tell them apart by comparing the
            // sender with ComfortSlider or ReducedSlider.
            ComfortSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
            ComfortSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
            ComfortSlider.ProgressChanged += _Handle_SeekBar_ValueChanged;

            m_bindingList.Binding(x => x.WideRange)
                         .ToUIElement(_ => { _SetSeekbarRange(ReducedSlider); }).Add();

            m_bindingList.Binding(x => x.Reduced)
                         .ToUIElement(_UpdateReducedSeekBar)
                         .Add();

            // Hides the whole reduced block, title and value included, whenever the model marks
            // Reduced as not visible.
            m_bindingList.Binding(x => x.Reduced.IsVisible)
                         .ToUIElement(x => LytReducedSlider.VisibleOrGone(visible: x))
                         .Add();

            m_bindingList.Binding(x => x.ReducedRangeAttempted)
                         .ToUIElement(_UpdateReducedTitle)
                         .Add();

            m_bindingList.Binding(x => x.Step)
                         .ToUIElement(x => { ReducedSlider.KeyProgressIncrement = (int)(x * _ScaleFactor); })
                         .Add();

            ReducedSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
            ReducedSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
            ReducedSlider.ProgressChanged += _Handle_SeekBar_ValueChanged;

            m_bindingList.Binding(x => x.IsLoading)
                         .ToUIElement(_IsLoading)
                         .Add();


            // The buttons start hidden by _LayoutVisibilities and appear once a slider release
            // changes a value.
            BtnCancel.Click += _Handle_BtnCancel_Click;

            BtnOk.Click += _Handle_BtnOk_Click;
        }

        /// <summary>
        /// Max is the width of the wide range in progress units. For example, 5 to 30 at scale 2
        /// gives 50, so each unit is half a degree. An empty range leaves Max unchanged.
        /// </summary>
        private void _SetSeekbarRange(SeekBar seekBar)
        {
            Range<decimal> range = m_model.WideRange.Value;
            if (range.IsEmpty() == true)
                return;

            decimal diff = range.UpperBound - range.LowerBound;
            seekBar.Max = (int)(diff * _ScaleFactor);
        }

        /// <summary>
        /// Title is the Comfort label followed by the attempted range's bounds in brackets, each
        /// formatted with _Decimals and a degree sign.
        /// </summary>
        private void _UpdateComfortTitle(Range<decimal> range)
        {
            TxtComfortTitle.Text = GetString(Resource.String.Comfort) + " (" + TemperatureFormatter.FormatTemperature(value: range.LowerBound, _Decimals, "°", false) + " - " + TemperatureFormatter.FormatTemperature(value: range.UpperBound, _Decimals, "°", false) + ")";
        }

        /// <summary>
        /// Same layout as _UpdateComfortTitle, using the Reduced label and the reduced attempted
        /// range.
        /// </summary>
        private void _UpdateReducedTitle(Range<decimal> range)
        {
            TxtReducedTitle.Text = GetString(Resource.String.Reduced) + " (" + TemperatureFormatter.FormatTemperature(value: range.LowerBound, _Decimals, "°", false) + " - " + TemperatureFormatter.FormatTemperature(value: range.UpperBound, _Decimals, "°", false) + ")";
        }

        /// <summary>
        /// Without a wide range there is no zero point for the slider, so neither the position nor
        /// the value text changes. For example, at scale 2 a comfort value of 21.5 over a lower
        /// bound of 5 gives progress 33.
        /// </summary>
        private void _UpdateComfortSeekBar(decimal value)
        {
            if (m_model.WideRange.IsNull() == true)
                return;

            // The difference is scaled before the cast to int, so a fractional part of the comfort
            // value or the lower bound is kept in the slider position.
            ComfortSlider.Progress = (int)((m_model.Comfort.Value - m_model.WideRange.Value.LowerBound) * _ScaleFactor);
            TxtComfortValue.Text = TemperatureFormatter.FormatTemperature(value: value, _Decimals, "°", false);
        }

        /// <summary>
        /// Mirrors _UpdateComfortSeekBar for the reduced slider: 16.0 over a lower bound of 5 gives
        /// progress 22 at scale 2.
        /// </summary>
        private void _UpdateReducedSeekBar(decimal value)
        {
            if (m_model.WideRange.IsNull() == true)
                return;

            ReducedSlider.Progress = (int)((m_model.Reduced.Value - m_model.WideRange.Value.LowerBound) * _ScaleFactor);
            TxtReducedValue.Text = TemperatureFormatter.FormatTemperature(value: value, _Decimals, "°", false);
        }

        /// <summary>
        /// Shows or hides the loading screen over this activity as the model's IsLoading changes.
        /// </summary>
        private void _IsLoading(bool value)
        {
            LoadingActivity.ShowOrHide(context: this, show: value, bindingList: m_bindingList);
        }

        /// <summary>
        /// Both callers invoke this only when the released value lies outside range, so a value
        /// below the lower bound snaps to it and any other value snaps to the upper bound. For
        /// example, at scale 2 with lower bound 5 and attempted range 19 to 24, progress 40 gives
        /// 25, which snaps to 24 and animates to progress 38.
        /// </summary>
        private void _BounceToNearestValue(SeekBar seekbar, Range<decimal> range)
        {
            decimal value = ((decimal)seekbar.Progress / _ScaleFactor) + m_model.WideRange.Value.LowerBound;
            value = value < range.LowerBound ? range.LowerBound : range.UpperBound;

            if (m_draggingBars.Contains(seekbar) == true)
            {
                // don't animate while the user is dragging the bars
                return;
            }            

            decimal wide = m_model.WideRange.Value.LowerBound;

            decimal val = (value - wide) * _ScaleFactor;

            if (seekbar == ComfortSlider)
            {
                ComfortSlider.SetProgressAnimated(value: (int)val, animated: true);
                TxtComfortValue.Text = TemperatureFormatter.FormatTemperature(value: value, 0, "°", false);
            }
            else if (seekbar == ReducedSlider)
            {
                ReducedSlider.SetProgressAnimated(value: (int)val, animated: true);
                TxtReducedValue.Text = TemperatureFormatter.FormatTemperature(value: value, 0, "°", false);
            }
        }

        /// <summary>
        /// DHW programs get the hot colours, cooling programs the cooling colours, and any other
        /// program the heating colours. Comfort tints its track and thumb with the thumb colour,
        /// while reduced uses the main colour, so the two sliders differ.
        /// </summary>
        private void _SetTrackbarsStyles()
        {
            if (ProgIdHelper.IsDhwProg(progId: m_intentValues.ProgId) == true)
            {
                Color colorThumb = DroidResourcesHelper.GetColor(Resource.Color.seekbarActiveCircleHotHorizonalHeating, Theme);
                Color colorProgres = DroidResourcesHelper.GetColor(Resource.Color.seekbarMainHotHorizonalHeating, Theme);

                ComfortSlider.ProgressTintList = ColorStateList.ValueOf(colorThumb);
                ComfortSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;

                ComfortSlider.Thumb.SetColorFilter(colorThumb, PorterDuff.Mode.SrcIn);

                ReducedSlider.ProgressTintList = ColorStateList.ValueOf(colorProgres);
                ReducedSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;

                ReducedSlider.Thumb.SetColorFilter(colorProgres, PorterDuff.Mode.SrcIn);
            }            
            else if (ProgIdHelper.IsCoolingProg(progId: m_intentValues.ProgId) == true)
            {
                Color colorThumb = DroidResourcesHelper.GetColor(Resource.Color.seekbarActiveCircleCooling, Theme);
                Color colorProgres = DroidResourcesHelper.GetColor(Resource.Color.seekbarMainCooling, Theme);

                ComfortSlider.ProgressTintList = ColorStateList.ValueOf(colorThumb);
                ComfortSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;

                ComfortSlider.Thumb.SetColorFilter(colorThumb, PorterDuff.Mode.SrcIn);

                ReducedSlider.ProgressTintList = ColorStateList.ValueOf(colorProgres);
                ReducedSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;

                ReducedSlider.Thumb.SetColorFilter(colorProgres, PorterDuff.Mode.SrcIn);
            }
            else
            {
                Color colorThumb = DroidResourcesHelper.GetColor(Resource.Color.seekbarActiveCircleHeating, Theme);
                Color colorProgres = DroidResourcesHelper.GetColor(Resource.Color.seekbarMainHeating, Theme);

                ComfortSlider.ProgressTintList = ColorStateList.ValueOf(colorThumb);
                ComfortSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;

                ComfortSlider.Thumb.SetColorFilter(colorThumb, PorterDuff.Mode.SrcIn);

                ReducedSlider.ProgressTintList = ColorStateList.ValueOf(colorProgres);
                ReducedSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;

                ReducedSlider.Thumb.SetColorFilter(colorProgres, PorterDuff.Mode.SrcIn);
                
            }
        }

        /// <summary>
        /// The top header stays hidden on this screen; the button bar stays hidden until a slider
        /// change shows it, and hides again after cancel.
        /// </summary>
        private void _LayoutVisibilities()
        {
            FindViewById<ViewGroup>(Resource.Id.TopHeader).Visibility = ViewStates.Gone;
            LytButtons.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Finish runs right after Execute returns, so the screen closes as soon as the save
        /// command has been started.
        /// </summary>
        private void _Handle_BtnOk_Click(object o, EventArgs eventArgs)
        {
            m_model.Save.Execute();
            Finish();
        }

        /// <summary>
        /// The handlers are attached only to the two sliders, so the sender is always a SeekBar.
        /// </summary>
        private void _Handle_SeekBar_StartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
        {
            SeekBar s = (SeekBar)sender;
            m_draggingBars.Add(s);
        }

        private void _Handle_SeekBar_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {
            SeekBar s = (SeekBar)sender;
            // Removed before any bounce call so the bounce below is animated; progress then
            // converts back to degrees, e.g. at scale 2 with lower bound 5, progress 33 becomes
            // 21.5.
            m_draggingBars.Remove(s);

            decimal newval = ((decimal)s.Progress / _ScaleFactor) + m_model.WideRange.Value.LowerBound;
            if (s == ComfortSlider)
            {
                if (m_model.ComfortRangeAttempted.Value.Contains(newval) == false)
                    _BounceToNearestValue(s, m_model.ComfortRangeAttempted.Value);

                // The save and cancel buttons appear only when the value changes, including a move
                // between 21.0 and 21.5.
                if (newval != m_model.Comfort.Value)
                    LytButtons.Visibility = ViewStates.Visible;

                m_model.Comfort.Value = ((decimal)s.Progress / _ScaleFactor) + m_model.WideRange.Value.LowerBound;
            }
            else if (s == ReducedSlider)
            {
                if (m_model.ReducedRangeAttempted.Value.Contains(newval) == false)
                    _BounceToNearestValue(s, m_model.ReducedRangeAttempted.Value);

                if (newval != m_model.Reduced.Value)
                    LytButtons.Visibility = ViewStates.Visible;

                m_model.Reduced.Value = ((decimal)s.Progress / _ScaleFactor) + m_model.WideRange.Value.LowerBound;
            }
        }

        /// <summary>
        /// Runs the model's Cancel command and hides the buttons; the sliders then follow whatever
        /// values the model reports through the bindings.
        /// </summary>
        private void _Handle_BtnCancel_Click(object sender, EventArgs e)
        {
            m_model.Cancel.Execute();
            LytButtons.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Keeps the value label under the thumb while sliding, before the model changes on
        /// release; at scale 2, progress 33 over a lower bound of 5 shows 21.5 with one decimal.
        /// </summary>
        private void _Handle_SeekBar_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (m_started == false) return;

            SeekBar s = (SeekBar)sender;
            decimal value = ((decimal)s.Progress / _ScaleFactor) + m_model.WideRange.Value.LowerBound;

            if (s == ComfortSlider)
            {
                TxtComfortValue.Text = TemperatureFormatter.FormatTemperature(value: value, _Decimals, "°", false);
            }
            else if (s == ReducedSlider)
            {
                TxtReducedValue.Text = TemperatureFormatter.FormatTemperature(value: value, _Decimals, "°", false);
            }
        }

        /// <summary>
        /// Each view property calls FindViewById on every access instead of keeping the view.
        /// </summary>
        private TextView TxtTitle => FindViewById<TextView>(Resource.Id.txtTitle);
        private TextView TxtDescription => FindViewById<TextView>(Resource.Id.txtDescription);

        private ViewGroup LytComfortSlider => FindViewById<ViewGroup>(Resource.Id.lytComfortSlider);
        /// <summary>
        /// The comfort and reduced blocks reuse the same child ids, so each lookup starts from its
        /// own container to reach the right view.
        /// </summary>
        private TextView TxtComfortTitle => LytComfortSlider.FindViewById<TextView>(Resource.Id.txtTitle);
        private TextView TxtComfortValue => LytComfortSlider.FindViewById<TextView>(Resource.Id.txtValue);
        private SeekBar ComfortSlider => LytComfortSlider.FindViewById<SeekBar>(Resource.Id.seekbarSlider);

        private ViewGroup LytReducedSlider => FindViewById<ViewGroup>(Resource.Id.lytReducedSlider);
        private TextView TxtReducedTitle => LytReducedSlider.FindViewById<TextView>(Resource.Id.txtTitle);
        private TextView TxtReducedValue => LytReducedSlider.FindViewById<TextView>(Resource.Id.txtValue);
        private SeekBar ReducedSlider => LytReducedSlider.FindViewById<SeekBar>(Resource.Id.seekbarSlider);

        private ViewGroup LytButtons => FindViewById<ViewGroup>(Resource.Id.lytButtons);
        private Button BtnCancel => FindViewById<Button>(Resource.Id.btnCancel);
        private Button BtnOk => FindViewById<Button>(Resource.Id.btnOk);

        private string _PageTitle => GetString(Resource.String.TimeProgram);
        private string _ContentTitle => GetString(Resource.String.TimeProgram);
        /// <summary>
        /// Tries the heating text, then the cooling text; any other program id falls back to the
        /// DHW text.
        /// </summary>
        private string _ContentDescription
        {
            get
            {
                if (ProgIdHelper.IsHeatingProg(progId: m_intentValues.ProgId) == true)
                    return GetString(Resource.String.TimeProgChangeTempInfoHeating);

                if (ProgIdHelper.IsCoolingProg(progId: m_intentValues.ProgId) == true)
                    return GetString(Resource.String.TimeProgChangeTempInfoCooling);

                return GetString(Resource.String.TimeProgChangeTempInfoDhw);
            }
        }

        /// <summary>
        /// Progress units per degree: DHW programs move in whole degrees, all others in half
        /// degrees.
        /// </summary>
        private int _ScaleFactor
        {
            get
            {
                if (ProgIdHelper.IsDhwProg(progId: m_intentValues.ProgId) == true) return 1;
                return 2;
            }
        }
        /// <summary>
        /// Matches _ScaleFactor: DHW values show no decimals, while the half-degree programs show
        /// one.
        /// </summary>
        private int _Decimals
        {
            get
            {
                if (ProgIdHelper.IsDhwProg(progId: m_intentValues.ProgId) == true) return 0;
                return 1;
            }
        }

        #region Help classes

        /// <summary>
        /// Key under which StartMe stores the program id and from which IntentValues reads it back.
        /// </summary>
        private static class IntentKeys
        {
            public const string ProgId = "ProgId";
        }

        private class IntentValues
        {
            public IntentValues(Intent intent)
            {
                // A missing extra reads as 0, which is then cast to eProgId.
                ProgId = (eProgId)intent.GetIntExtra(name: IntentKeys.ProgId, defaultValue: 0);
            }

            public eProgId ProgId { get; }
        }

        #endregion

        /// <summary>
        /// Entry point for other screens; the program id travels as an int extra because the intent
        /// stores it that way.
        /// </summary>
        public static void StartMe(Context context, eProgId progId)
        {
            Intent intent = new Intent(context, typeof(BsbTimeProgChangeTempActivity));
            intent.PutExtra(IntentKeys.ProgId, (int)progId);
            context.StartActivity(intent);
        }

        /// <summary>
        /// RunOnUiThreadIfRequired moves the update onto the UI thread when needed before any view
        /// is touched; the same change may also show a message box.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(this, () =>
            {
                m_bindingList.PropagateModelChangesToUI(source: sender, propertyName: propertyName);
                MessageBoxHelper.EventuallyShowMessage(MessageBox._, this, sender, propertyName);
            });
        }
    }
}
