/*
 * Shows two seek bars for editing a comfort and a reduced temperature held by a
 * BsbDhwSettingsViewModel, with OK/Cancel buttons to save or discard the changes. Each slider's
 * progress is the temperature minus the lower bound of the model's WideRange, so the full bar
 * spans that wide range. A binding list pushes model changes into the views, and touch handlers
 * write released values back to the model. A value released outside the slider's allowed sub-range
 * is snapped to that sub-range's nearer bound. Model events are listened to only between OnStart
 * and OnStop.
 */
namespace BrineNex.Mobile;

using System;
using Core;
using Infrastructure;
using Presentation.Heating;
using Presentation.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite.Patterns.Mvvm;

/// <summary>
/// Slider component for the time prog settings for Bsb
/// </summary>
[Activity(
	Theme = "@style/AppTheme",
	ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait
		)]
public class BsbSliderActivity : FragmentActivityBase, IPropertyChangedListener
{
	/// <summary>
	/// Created with the activity; m_bindingList and every binding are built from it in OnCreate.
	/// </summary>
	private readonly BsbDhwSettingsViewModel m_model = new BsbDhwSettingsViewModel();
	private UIBindingList<BsbDhwSettingsViewModel> m_bindingList;
	/// <summary>
	/// Set by the start-touch handler and cleared by the stop-touch handler; while set, model
	/// updates and bounces leave the thumb where the finger is.
	/// </summary>
	private bool m_draggingBars; // true while either of the trackbars is being dragged
	/// <summary>
	/// True only between OnStart and OnStop; the progress handlers ignore events outside that
	/// window.
	/// </summary>
	private bool m_started;

	/// <inheritdoc />
	public override string ScreenName => ScreenClassName._.BsbSlider;

	private string _PageTitle => GetString(Resource.String.screen_sp_title);

	private string _ContentTitle => GetString(Resource.String.lbl_comfort_title);

	/// <summary>
	/// Uses the multi-slider label when the reduced slider is visible, otherwise the single-slider
	/// label.
	/// </summary>
	private string ContentDescription(bool multipleSliders) =>
		GetString(multipleSliders ? Resource.String.lbl_rs_temp : Resource.String.lbl_chr_temp);


	//
	// FragmentActivityBase methods
	//

	/// <inheritdoc />
	protected override void OnCreate(Bundle bundle)
	{
		base.OnCreate(bundle);

		SetContentView(Resource.Layout.BsbSliderActivity);
		_SetToolbarAsActionBar(true);
		_SetActionBarTitle(_PageTitle);

		// Must be built before the binding and label setup below, which all use m_bindingList.
		m_bindingList = m_model.BindingList(this);

		_TranslateLabels();
		_LayoutVisibilities();
		_EventsAndModelBindings();
		_SetTrackbarsStyles();
	}

	/// <inheritdoc />
	protected override void OnStart()
	{
		base.OnStart();
		// Set before RefreshUI so that progress changes caused by the refresh also update the
		// value labels.
		m_started = true;
		m_model.StartListeningDbEvents();
		// Pushes all current model values into the bound views, so the screen is up to date after
		// each restart.
		m_bindingList.RefreshUI();
	}

	/// <inheritdoc />
	protected override void OnStop()
	{
		base.OnStop();
		m_model.StopListeningDbEvents();
		m_started = false;
	}

	/// <summary>
	/// Translate the labels in the screen
	/// </summary>
	private void _TranslateLabels()
	{
		TxtTitle.Text = _ContentTitle;
	}

	private void _LayoutVisibilities()
	{
		// The key/value section is unused here, and the OK/Cancel bar stays hidden until a slider
		// is released at a different whole-degree value.
		FindViewById<ViewGroup>(Resource.Id.lytKeyValue).Visibility = Android.Views.ViewStates.Gone;
		LytButtons.Visibility = Android.Views.ViewStates.Gone;
	}

	/// <summary>
	/// Assign an event handler to the button and models bindings
	/// </summary>
	private void _EventsAndModelBindings()
	{
		//
		// Comfort temp bindings
		//

		m_bindingList.Binding(m => m.WideRange)
			.ToUIElement(x =>
			{
				// A change of WideRange alters the bar length, so the thumb is placed again from
				// the current comfort temperature.
				_SetTrackbarRange(ComfortSlider, TxtComfortValue, m_model.ComfortTemp, x);
			}).Add();

		m_bindingList.Binding(m => m.ComfortTemp)
			.ToUIElement(x => _UpdateSeekbarPosition(ComfortSlider, TxtComfortValue, x))
			.Add();

		// The allowed sub-range is shown in the slider title and is also the range checked when
		// the slider is released.
		m_bindingList.Binding(m => m.ComfortTempRangeAttempted)
			.ToUIElement(_UpdateComfortTitle)
			.Add();

		// The comfort slider layout is shown or hidden as the model says.
		m_bindingList.Binding(m => m.ComfortTemp.IsVisible)
			.ToUIElement(x => LytComfortSlider.VisibleOrGone(x))
			.Add();

		m_bindingList.Binding(m => m.ComfortTemp.IsEnabled)
			.ToUIElement(x => ComfortSlider.Enabled = x)
			.Add();

		// Trackbar event handlers
		ComfortSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
		ComfortSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
		ComfortSlider.ProgressChanged += _Handle_Comfort_ValueChanged;
		
		//
		// Reduced temp bindings
		//
		
		m_bindingList.Binding(m => m.WideRange)
			.ToUIElement(x =>
			{
				// Same as the comfort binding: a new WideRange changes the reduced bar's length
				// and places its thumb again.
				_SetTrackbarRange(ReducedSlider, TxtReducedValue, m_model.ReducedTemp, x);
			}).Add();

		m_bindingList.Binding(m => m.ReducedTemp)
			.ToUIElement(x => _UpdateSeekbarPosition(ReducedSlider, TxtReducedValue, x))
			.Add();

		m_bindingList.Binding(m => m.ReducedTempRangeAttempted)
			.ToUIElement(_UpdateReducedTitle)
			.Add();

		// Reduced visibility also switches the description text between its single and multiple
		// slider forms.
		m_bindingList.Binding(m => m.ReducedTemp.IsVisible)
			.ToUIElement(_OnReducedVisible)
			.Add();

		m_bindingList.Binding(m => m.ReducedTemp.IsEnabled)
			.ToUIElement(x => ReducedSlider.Enabled = x)
			.Add();

		// Trackbar event handlers
		ReducedSlider.StartTrackingTouch += _Handle_SeekBar_StartTrackingTouch;
		ReducedSlider.StopTrackingTouch += _Handle_SeekBar_StopTrackingTouch;
		ReducedSlider.ProgressChanged += _Handle_Reduced_ValueChanged;

		// Button event handler
		BtnOk.Click += _Handle_Ok_Click;
		BtnCancel.Click += _Handle_Cancel_Click;
	}

	/// <summary>
	/// Keeps the description and the reduced slider layout in step with the model's visibility
	/// flag.
	/// </summary>
	private void _OnReducedVisible(bool visible)
	{
		TxtDescription.Text = ContentDescription(visible);
		LytReducedSlider.VisibleOrGone(visible);
	}

	private void _SetTrackbarRange(SeekBar seekbar,
		TextView textview,
		ObservableProperty<decimal> modelComfortTemp,
		Range<decimal> range)
	{
		// Progress counts whole degrees from the wide lower bound; for a wide range of 5 to 30,
		// Max is 25.
		seekbar.Max = (int)(range.UpperBound - range.LowerBound);
		_UpdateSeekbarPosition(seekbar, textview, modelComfortTemp.Value);
	}

	private void _UpdateSeekbarPosition(SeekBar seekbar, TextView textview, decimal value)
	{
		// Skipped while a thumb is being dragged, so a model update doesn't pull the thumb from
		// under the finger.
		if (m_draggingBars)
		{
			return;
		}

		// Maps a temperature to progress: 21 with a wide lower bound of 5 gives 16; the int cast
		// truncates, so 21.5 also gives 16.
		var wide = m_model.WideRange.Value.LowerBound;
		var o = value - wide;
		SeekBarHelper.SetProgressAnimated(seekbar, (int)o, true);

		textview.Text = TemperatureFormatter.FormatTemperature(value);
	}

	private void _BounceToNearestValue(SeekBar seekbar, Range<decimal> range)
	{
		// Converts progress back to a temperature, the reverse of the mapping in
		// _UpdateSeekbarPosition.
		var value = seekbar.Progress + m_model.WideRange.Value.LowerBound;

		// Only called with values outside the range, so a value that isn't below the lower bound
		// is above the upper bound; with range 16 to 24, a released 27 becomes 24.
		value = value < range.LowerBound ? range.LowerBound : range.UpperBound;

		// Don't bounce right away while dragging, it can be annoying
		if (m_draggingBars)
		{
			return;
		}

		// Move the trackbar to the lower or upper limit whichever is closest
		var wide = m_model.WideRange.Value.LowerBound;
		var o = value - wide;

		// The seekbar is matched against the two sliders to pick which value label to update.
		if (seekbar == ComfortSlider)
		{
			SeekBarHelper.SetProgressAnimated(ComfortSlider, (int)o, true);
			TxtComfortValue.Text = TemperatureFormatter.FormatTemperature(value);
			return;
		}

		if (seekbar == ReducedSlider)
		{
			SeekBarHelper.SetProgressAnimated(ReducedSlider, (int)o, true);
			TxtReducedValue.Text = TemperatureFormatter.FormatTemperature(value);
		}
	}

	private void _UpdateComfortTitle(Range<decimal> range)
	{
		// Produces the temperature label followed by the allowed range in parentheses, such as the
		// lower and upper bounds formatted as temperatures.
		TxtComfortTitle.Text = Resources.GetString(Resource.String.lbl_comfort_temp) +
			" (" +
			TemperatureFormatter.FormatTemperature(range.LowerBound) +
			" - " +
			TemperatureFormatter.FormatTemperature(range.UpperBound) +
			")";
	}

	private void _UpdateReducedTitle(Range<decimal> range)
	{
		TxtReducedTitle.Text = Resources.GetString(Resource.String.lbl_reduced_temp) +
			" (" +
			TemperatureFormatter.FormatTemperature(range.LowerBound) +
			" - " +
			TemperatureFormatter.FormatTemperature(range.UpperBound) +
			")";
	}

	/// <summary>
	/// Choose a nice color for the handle and progress
	/// </summary>
	private void _SetTrackbarsStyles()
	{
		// Comfort is drawn in blue and reduced in orange; both bar and thumb are tinted.
		var comfortColor = DroidResourcesHelper.GetColor(Resource.Color.blue, Theme);
		var reducedColor = DroidResourcesHelper.GetColor(Resource.Color.orange, Theme);

		ComfortSlider.ProgressTintList = Android.Content.Res.ColorStateList.ValueOf(comfortColor);
		ComfortSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;
		ComfortSlider.Thumb.SetColorFilter(comfortColor, PorterDuff.Mode.SrcIn);
		
		ReducedSlider.ProgressTintList = Android.Content.Res.ColorStateList.ValueOf(reducedColor);
		ReducedSlider.ProgressTintMode = PorterDuff.Mode.SrcIn;
		ReducedSlider.Thumb.SetColorFilter(reducedColor, PorterDuff.Mode.SrcIn);
	}


	//
	// EVENT HANDLERS
	//

	/// <summary>
	/// Update the label next to the trackbar when the comfort trackbar value changes
	/// </summary>
	private void _Handle_Comfort_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
	{
		if (!m_started)
		{
			return;
		}
		// Runs for every progress change, both dragging and programmatic, so the label shows the
		// temperature under the thumb.
		TxtComfortValue.Text = TemperatureFormatter.FormatTemperature(ComfortSlider.Progress + m_model.WideRange.Value.LowerBound);
	}
	
	/// <summary>
	/// Update the label next to the trackbar when the reduced trackbar value changes
	/// </summary>
	private void _Handle_Reduced_ValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
	{
		if (!m_started)
		{
			return;
		}
		TxtReducedValue.Text =TemperatureFormatter.FormatTemperature(ReducedSlider.Progress + m_model.WideRange.Value.LowerBound);
	}

	/// <summary>
	/// Seekbar started moving; don't bounce yet
	/// </summary>
	private void _Handle_SeekBar_StartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
	{
		// Shared by both sliders; the flag doesn't record which one is being dragged.
		m_draggingBars = true;
	}

	/// <summary>
	/// Seek bar stopped moving finger: make sure the trackbar values are between the allowed values
	/// </summary>
	private void _Handle_SeekBar_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
	{
		var seekbar = (SeekBar)sender;
		// Cleared before the bounce below, since _BounceToNearestValue does nothing while
		// dragging.
		m_draggingBars = false;
		// Temperature at release, before any bounce.
		var value = seekbar.Progress + m_model.WideRange.Value.LowerBound;

		if (seekbar == ComfortSlider)
		{
			// Out-of-range releases are moved to the nearer bound of the allowed range.
			if (!m_model.ComfortTempRangeAttempted.Value.Contains(value))
			{
				_BounceToNearestValue(seekbar, m_model.ComfortTempRangeAttempted.Value);
			}
			var tempAsInt = (int)m_model.ComfortTemp.Value;
			// Whole-degree comparison of the released value against the model; any difference
			// reveals the OK/Cancel buttons.
			if ((int)value != tempAsInt)
			{
				LytButtons.Visibility = Android.Views.ViewStates.Visible;
			}
			// Reads Progress again after any bounce, so the model gets the bounced value as far as
			// the slider already reports it.
			m_model.ComfortTemp.Value = seekbar.Progress + m_model.WideRange.Value.LowerBound;
		}

		if (seekbar == ReducedSlider)
		{
			if (!m_model.ReducedTempRangeAttempted.Value.Contains(value))
			{
				_BounceToNearestValue(seekbar, m_model.ReducedTempRangeAttempted.Value);
			}
			var tempAsInt = (int)m_model.ReducedTemp.Value;
			if ((int)value != tempAsInt)
			{
				LytButtons.Visibility = Android.Views.ViewStates.Visible;
			}
			// As for comfort: the model takes the reduced temperature from the slider's current
			// progress.
			m_model.ReducedTemp.Value = seekbar.Progress + m_model.WideRange.Value.LowerBound;
		}
	}

	/// <summary>
	/// User clicked on the Cancel button
	/// </summary>
	private void _Handle_Cancel_Click(object sender, EventArgs eventArgs)
	{
		// Clearing both dirty flags and refreshing the model pushes the stored values back to the
		// sliders through the bindings.
		m_model.ComfortTemp.ResetDirty();
		m_model.ReducedTemp.ResetDirty();
		m_model.Refresh();
		LytButtons.Visibility = Android.Views.ViewStates.Gone;
	}

	/// <summary>
	/// User clicked on the OK button
	/// </summary>
	private void _Handle_Ok_Click(object sender, EventArgs eventArgs)
	{
		// Saves through the model's SaveTemp command and then leaves the screen.
		m_model.SaveTemp.Execute();
		OnBackPressed();
	}

	//
	// Public methods
	//

	/// <summary>
	/// Open the activity
	/// </summary>
	public static void StartMe(Activity context)
	{
		// Fails the precondition check when context is null.
		Check.That<PreCondition>().WithId("191010103229").IsNotNull(context);
		var intent = new Intent(context, typeof(BsbSliderActivity));
		context.StartActivity(intent);
	}


	//
	// IPropertyChangedListener
	// 

	/// <inheritdoc />
	public void OnPropertyChanged(VwModel sender, string propertyName)
	{
		// Model notifications may arrive off the UI thread, so view updates and messages are moved
		// onto it first.
		UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(this, () =>
		{
			m_bindingList.PropagateModelChangesToUI(sender, propertyName);
			MessageBox._.EventuallyShowMessage(this, sender, propertyName);
		});
	}


	//
	// UI Elements
	//

	private TextView TxtTitle => FindViewById<TextView>(Resource.Id.txtTitle);

	/// <summary>
	/// Each of these properties runs a fresh view lookup on every access.
	/// </summary>
	private TextView TxtDescription => FindViewById<TextView>(Resource.Id.txtDescription);

	private ViewGroup LytComfortSlider => FindViewById<ViewGroup>(Resource.Id.lytComfortSlider);
	/// <summary>
	/// The two slider layouts use the same child ids, so these lookups are scoped to the slider's
	/// own container.
	/// </summary>
	private TextView TxtComfortTitle => LytComfortSlider.FindViewById<TextView>(Resource.Id.txtTitle);
	private TextView TxtComfortValue => LytComfortSlider.FindViewById<TextView>(Resource.Id.txtValue);
	private SeekBar ComfortSlider => LytComfortSlider.FindViewById<SeekBar>(Resource.Id.sldSlider);

	private ViewGroup LytReducedSlider => FindViewById<ViewGroup>(Resource.Id.lytReducedSlider);
	private TextView TxtReducedTitle => LytReducedSlider.FindViewById<TextView>(Resource.Id.txtTitle);
	private TextView TxtReducedValue => LytReducedSlider.FindViewById<TextView>(Resource.Id.txtValue);
	private SeekBar ReducedSlider => LytReducedSlider.FindViewById<SeekBar>(Resource.Id.sldSlider);

	/// <summary>
	/// Bar holding the OK and Cancel buttons; it is shown after a changed release and hidden again
	/// on Cancel.
	/// </summary>
	private ViewGroup LytButtons => FindViewById<ViewGroup>(Resource.Id.lytButtons);
	private Button BtnCancel => FindViewById<Button>(Resource.Id.cancel);
	private Button BtnOk => FindViewById<Button>(Resource.Id.ok);
}
