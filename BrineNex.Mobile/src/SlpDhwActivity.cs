/*
 * Shows the domestic hot water settings held in a SlpDhwSettingsViewModel and lets the user change
 * each one through a child activity. OnCreate sets the layout, builds a binding list from the
 * model, registers the bindings and click handlers, and sets which rows are visible. OnStart and
 * OnStop turn the model's database listening on and off. Model changes arrive through
 * OnPropertyChanged and are applied to the views on the UI thread. Each row click starts a child
 * activity whose static callback writes the returned value into the model, runs the matching save
 * command, and shows a notice when ReducedControl is set.
 */
using System;
using System.Linq;
using Android.App;
using UtilsLite.Droid;
using Com.Google.Android.Material.ProgressIndicator;
using UtilsLite;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite.Patterns.Mvvm;
using Android.Runtime;
using UtilsLite.Extensions;
using AndroidX.SwipeRefreshLayout.Widget;

namespace BrineNex.Mobile
{
	/// <summary>
	/// Portrait-only screen that uses the app theme.
	/// </summary>
	[Android.App.Activity(
		Theme = "@style/AppTheme", 
		ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait
	)]
	public class SlpDhwActivity : ActivityWithDrawerBase, IPropertyChangedListener, DhwModalityItemFragment.IEventHandler
	{
		/// <summary>
		/// Created once per activity instance and shared by the bindings, the click handlers and
		/// the static result callbacks.
		/// </summary>
		private readonly SlpDhwSettingsViewModel m_model = new SlpDhwSettingsViewModel();
		/// <summary>
		/// Assigned in OnCreate, so OnStart and OnPropertyChanged depend on OnCreate having run
		/// first.
		/// </summary>
		private UIBindingList<SlpDhwSettingsViewModel> m_bindingList;
		public override string ScreenName => ScreenClassName._.SlpDhw;

		#region BASIC APP LOGIC

		/// <summary>
		/// Order matters here. The view properties call FindViewById, so SetContentView must run
		/// before any binding touches a view. The binding list must also exist before
		/// _EventsAndModelBindings registers anything on it.
		/// </summary>
		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.SlpDhwActivityLytBound);
			_SetToolbarWithDrawer();
			_SetAndShowToolbarTitle(GetString(Resource.String.SlpDhw));

			// Passes this activity, which implements IPropertyChangedListener, so model changes
			// can be sent back to OnPropertyChanged.
			m_bindingList = m_model.BindingList(this);

			_EventsAndModelBindings();
			_LayoutVisibilities();
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Listening runs only while the screen is visible and is paired with
			// StopListeningDbEvents in OnStop.
			m_model.StartListeningDbEvents();
			// Pushes the current model values through every registered binding, so the screen
			// catches up on changes made while listening was stopped.
			m_bindingList.RefreshUI();
		}

		protected override void OnStop()
		{
			base.OnStop();

			// Stops database events from driving view updates while the screen is not visible.
			m_model.StopListeningDbEvents();
		}

		#region INTERFACES


		#region IPROPERTYCHANGEDLISTENER

		public void OnPropertyChanged(VwModel sender, string propertyName)
		{
			// Callbacks may arrive off the UI thread, and views may only be changed on it. Both
			// the binding update and the optional message run inside the marshalled block.
			this.RunOnUiThreadIfRequired(() =>
			{
				m_bindingList.PropagateModelChangesToUI(sender, propertyName);
				MessageBox._.EventuallyShowMessage(this, sender, propertyName);
			});
		}

		#endregion IPROPERTYCHANGEDLISTENER


		#region DHWMODALITYITEMFRAGMENT.IEVENTHANDLER

		// Prop radio selezionato
		public void OnClick(int index)
		{
			// Each option key is the tag of one fragment, and only the fragment whose key equals
			// index is checked. For example, with keys 0, 1 and 2 and index 1, fragment "1"
			// becomes checked and fragments "0" and "2" become unchecked. If the options are null,
			// EmptyIfNull makes the loop do nothing.
			foreach(var (i, _) in m_model.SlpModeProgramOrManualOptions.Value.EmptyIfNull())
			{
				// Expects a fragment to have been added under the string form of each key.
				var fragment = (DhwModalityItemFragment) SupportFragmentManager.FindFragmentByTag(i.ToString());
				fragment.Checked = (index == i);
			}
		}

		#endregion DHWMODALITYITEMFRAGMENT.IEVENTHANDLER

		#endregion INTERFACES

		#endregion BASIC APP LOGIC


		#region VISTA

		private void _SlpOperativeMode()
		{
			// While the full option list is not yet loaded, the subtitle is left as it is.
			if(m_model.SlpDhwOperativeModeFullOptions.IsNull()) return;

			// Looks up the label for the current mode value. A value with no entry in the list
			// shows an empty string instead of failing.
			TxtSlpOperModeSubtitle.Text = m_model.SlpDhwOperativeModeFullOptions.Value.TryGetValueForKey(m_model.SlpDhwOperativeMode.Value).GetOrElse(String.Empty);
		}

		/// <summary>
		/// Works like _SlpOperativeMode, but for the program or manual accordion label.
		/// </summary>
		private void _ProgramOrManualModeValue()
		{
			if(m_model.SlpModeProgramOrManualFullOptions.IsNull()) return;

			TxtAccordionProgramManual.Text = m_model.SlpModeProgramOrManualFullOptions.Value.TryGetValueForKey(m_model.SlpModeProgramOrManual.Value).GetOrElse(String.Empty);
		}

		/// <summary>
		/// Hands the binding list to LoadingActivity along with the flag that shows or hides the
		/// loading state.
		/// </summary>
		private void _IsLoading(bool value)
		{
			LoadingActivity.ShowOrHide(this, value, m_bindingList);
		}

		#endregion VISTA


		#region BINDINGS

		/// <summary>
		/// Registers each binding and click handler once per activity instance. The value and its
		/// full option list are both bound to the same label refresh, so the label is right
		/// whichever of the two arrives last.
		/// </summary>
		private void _EventsAndModelBindings()
		{
			// Only the storage temperature row has its visibility bound to the model. The other
			// rows get their visibility once, in _LayoutVisibilities.
			m_bindingList
				.Binding(x => x.MeasuredTemp.IsVisible)
				.ToUIElement(x => LytSlpStorageTemp.VisibleOrGone(x))
				.Add()
			;

			m_bindingList
				.Binding(x => x.MeasuredTemp)
				.ToUIElement(x => TxtSlpStorageTemp.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(x))
				.Add()
			;

			m_bindingList
				.Binding(x => x.DesiredTemp)
				.ToUIElement(x => TxtSlpDesiredTemp.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(x))
				.Add()
			;

			// Opens the temperature slider. The result callback only shows a notice and writes
			// nothing to the model.
			LytSlpDesiredTempTitle.Click += _Handle_TempAccordion_Click;

			m_bindingList
				.Binding(x => x.SlpModeProgramOrManualFullOptions)
				.ToUIElement(_ => _ProgramOrManualModeValue())
				.Add();

			m_bindingList
				.Binding(x => x.SlpModeProgramOrManual)
				.ToUIElement(_ => _ProgramOrManualModeValue())
				.Add();

			LytAccordionProgramManual.Click += _Handle_ProgramOrManualAccordion_Click;
			
			m_bindingList
				.Binding(x => x.SlpDhwOperativeMode)
				.ToUIElement(_ => _SlpOperativeMode())
				.Add()
			;

			m_bindingList
				.Binding(x => x.SlpDhwOperativeModeFullOptions)
				.ToUIElement(_ => _SlpOperativeMode())
				.Add();

			LytSlpOperativeMode.Click += _Handle_LytSlpOperativeMode_Click;
			
			m_bindingList
				.Binding(x => x.MaxTemp)
				.ToUIElement(x => TxtAccordionMaxTemp.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(x))
				.Add()
			;

			m_bindingList
				.Binding(x => x.MinTemp)
				.ToUIElement(x => TxtAccordionMinTemp.Text = Presentation.Infrastructure.TemperatureFormatter.FormatTemperature(x))
				.Add()
			;

			LytAccordionMaxTempTitle.Click += _Handle_LytAccordionMaxTempTitle_Click;
			LytAccordionMinTempTitle.Click += _Handle_LytAccordionMinTempTitle_Click;

			m_bindingList
				.Binding(x => x.IsBoost)
				.ToUIElement(x => TxtSlpDhwBoostSubtitle.Text = x.ToOnOff())
				.Add()
			;

			LytSlpDhwBoost.Click += _Handle_LytSlpDhwBoost_Click;

			m_bindingList
				.Binding(x => x.IsAntilegionellaOn)
				.ToUIElement(x => TxtSlpAntilegionellaSubtitle.Text = x.ToOnOff())
				.Add()
			;

			LytSlpAntilegionella.Click += _Handle_LytSlpAntilegionella_Click;

			LytSlpResetIMemory.Click += _Handle_LytSlpResetIMemory_Click;

			// Keeps the pull-to-refresh spinner in step with the Reload command, so the spinner
			// stops when the reload finishes.
			m_bindingList
				.Binding(x => x.Reload.Running)
				.ToUIElement(x => SwipeGesture.Refreshing = x)
				.Add();

			m_bindingList
				.Binding(x => x.IsLoading)
				.ToUIElement(_IsLoading)
				.Add();

			// A pull-down gesture runs the model's Reload command.
			SwipeGesture.Refresh += (object sender, EventArgs args) => m_model.Reload.Execute();
		}

		#endregion BINDINGS


		#region LAYOUT VISIBILITIES

		/// <summary>
		/// Reads each row's visibility flag once, when the activity is created. Apart from the
		/// storage temperature row, later changes to these flags do not hide or show the rows.
		/// </summary>
		private void _LayoutVisibilities()
		{
			LytSlpStorageTemp.VisibleOrGone(m_model.MeasuredTemp.IsVisible.Value);
			LytSlpDesiredTempTitle.VisibleOrGone(m_model.DesiredTemp.IsVisible.Value);
			LytSlpOperativeMode.VisibleOrGone(m_model.SlpDhwOperativeMode.IsVisible.Value);
			LytSlpDhwBoost.VisibleOrGone(m_model.IsBoost.IsVisible.Value);
			LytAccordionMaxTempTitle.VisibleOrGone(m_model.MaxTemp.IsVisible.Value);
			LytAccordionMinTempTitle.VisibleOrGone(m_model.MinTemp.IsVisible.Value);
			LytSlpAntilegionella.VisibleOrGone(m_model.IsAntilegionellaOn.IsVisible.Value);
		}

		#endregion LAYOUT VISIBILITIES


		#region START ACTIVITY FOR RESULT

		/// <summary>
		/// The result callbacks are static and get the activity as an argument, which is cast back
		/// to reach its private model. This callback ignores result and intent and only shows the
		/// notice when ReducedControl is set.
		/// </summary>
		static void _OnTempChanged(Result result, Android.Content.Intent intent, Activity arg)
		{
			var a = (SlpDhwActivity)arg;
			if (a.m_model.ReducedControl)
				a.MessageBox._.ShowInfo(
					context: a, 
					title: a.GetString(Resource.String.ItalyReducedControlAdvice), 
					msg: a.GetString(Resource.String.XmppCommandSent));
		}

		/// <summary>
		/// Does nothing unless the result is Ok. A missing extra gives -1, which is still stored
		/// and saved.
		/// </summary>
		static void _OnProgOrManualChanged(Result result, Android.Content.Intent intentRes, Activity arg)
		{
			var a = (SlpDhwActivity)arg;
			if(result != Result.Ok) return;
			var resValue = intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);
			a.m_model.SlpModeProgramOrManual.Value = resValue;
			a.m_model.SaveProgramOrManual.Execute();
			if (a.m_model.ReducedControl)
				a.MessageBox._.ShowInfo(
					context: a, 
					title: a.GetString(Resource.String.ItalyReducedControlAdvice), 
					msg: a.GetString(Resource.String.XmppCommandSent));
		}

		/// <summary>
		/// Uses the current model value as the default, so a missing extra saves the unchanged
		/// state.
		/// </summary>
		static void _OnAntilegionellaChanged(Result result, Android.Content.Intent intentRes, Activity arg)
		{
			var a = (SlpDhwActivity)arg;
			if(result != Result.Ok) return;
			var resValue = intentRes.GetBooleanExtra(SettingsSwitchActivity.ResultIntentKey.Result, a.m_model.IsAntilegionellaOn);
			a.m_model.IsAntilegionellaOn.Value = resValue;
			a.m_model.SaveAntilegionella.Execute();
			if (a.m_model.ReducedControl)
				a.MessageBox._.ShowInfo(
					context: a, 
					title: a.GetString(Resource.String.ItalyReducedControlAdvice), 
					msg: a.GetString(Resource.String.XmppCommandSent));
		}

		/// <summary>
		/// Follows the same pattern as the antilegionella callback: on Ok it stores the returned
		/// flag and runs SaveBoost.
		/// </summary>
		static void _OnDhwBoostChanded(Result result, Android.Content.Intent intentRes, Activity arg)
		{
			var a = (SlpDhwActivity)arg;
			if(result != Result.Ok) return;
			var resValue = intentRes.GetBooleanExtra(SettingsSwitchActivity.ResultIntentKey.Result, a.m_model.IsBoost);
			a.m_model.IsBoost.Value = resValue;
			a.m_model.SaveBoost.Execute();
			if (a.m_model.ReducedControl)
				a.MessageBox._.ShowInfo(
					context: a, 
					title: a.GetString(Resource.String.ItalyReducedControlAdvice), 
					msg: a.GetString(Resource.String.XmppCommandSent));
		}

		/// <summary>
		/// On Ok it stores the chosen mode, which is -1 if the extra is missing, and runs
		/// SaveOperMode.
		/// </summary>
		static void _OnOperModeChanged(Result result, Android.Content.Intent intentRes, Activity arg)
		{
			var a = (SlpDhwActivity)arg;
			if(result != Result.Ok) return;
			var resValue = intentRes.GetIntExtra(SlpDhwOperativeModeActivity.ResultIntentKey.Result, -1);
			a.m_model.SlpDhwOperativeMode.Value = resValue;
			a.m_model.SaveOperMode.Execute();
			if (a.m_model.ReducedControl)
				a.MessageBox._.ShowInfo(
					context: a, 
					title: a.GetString(Resource.String.ItalyReducedControlAdvice), 
					msg: a.GetString(Resource.String.XmppCommandSent));
		}

		#endregion START ACTIVITY FOR RESULT


		#region EVENT HANDLERS

		/// <summary>
		/// The switch screen gets the same string for its page title and item title, plus a
		/// description and the current boost value. ClearTop is set on the intent.
		/// </summary>
		private void _Handle_LytSlpDhwBoost_Click(object sender, EventArgs e)
		{
			var intent = new Android.Content.Intent(this, typeof(SettingsSwitchActivity));
			intent.PutExtra(SettingsSwitchActivity.IntentKeys.PageTitle, GetString(Resource.String.SlpDhwBoost));
			intent.PutExtra(SettingsSwitchActivity.IntentKeys.Title, GetString(Resource.String.SlpDhwBoost));
			intent.PutExtra(SettingsSwitchActivity.IntentKeys.Description, GetString(Resource.String.SlpDhwBoostDesc));
			intent.PutExtra(SettingsSwitchActivity.IntentKeys.StartValue, m_model.IsBoost.Value);
			intent.SetFlags(Android.Content.ActivityFlags.ClearTop);

			this.MyStartActivityForResult(intent, _OnDhwBoostChanded);
		}

		/// <summary>
		/// The option keys are cast to eSlpOperMode. The options, the current value and the green
		/// temperature are each serialized as JSON, using the registry serializer when it can
		/// handle the type and Newtonsoft otherwise. The int cast drops any fraction of the green
		/// temperature, so 45.7 would be sent as 45.
		/// </summary>
		private void _Handle_LytSlpOperativeMode_Click(object sender, EventArgs e)
		{
			var intent = new Android.Content.Intent(this, typeof(SlpDhwOperativeModeActivity));
			var options = m_model.SlpDhwOperativeModeOptions.Value.EmptyIfNull().ToDictionary(x => (BrineNex.Mobile.Entities.eSlpOperMode)x.Key, x => x.Value);
			var val = m_model.SlpDhwOperativeMode.Value;
			var green = (int)m_model.GreenTemp.Value;
			var dic = JsonGen.JsonSerializerRegistry.Serializer;
			var optionsAscJson = dic.CanSerialize(options.GetType()) ? dic.Serialize(options) : Newtonsoft.Json.JsonConvert.SerializeObject(options);
			var valueAsJson = dic.CanSerialize(val.GetType()) ? dic.Serialize(val) : Newtonsoft.Json.JsonConvert.SerializeObject(val);
			var greenAsJson = dic.CanSerialize(green.GetType()) ? dic.Serialize(green) : Newtonsoft.Json.JsonConvert.SerializeObject(green);

			intent.PutExtra(SlpDhwOperativeModeActivity.IntentKeys.ItemsAsJson, optionsAscJson);
			intent.PutExtra(SlpDhwOperativeModeActivity.IntentKeys.SelectedItem, valueAsJson);
			intent.PutExtra(SlpDhwOperativeModeActivity.IntentKeys.GreenTemperature, greenAsJson);
			
			this.MyStartActivityForResult(intent, _OnOperModeChanged);
		}

		private void _Handle_LytSlpAntilegionella_Click(object sender, EventArgs e)
		{
			var intent = new Android.Content.Intent(this, typeof(SettingsSwitchActivity));
			intent.PutExtra(SettingsSwitchActivity.IntentKeys.PageTitle, GetString(Resource.String.SettingsAntiLegionella));
			intent.PutExtra(SettingsSwitchActivity.IntentKeys.Title, GetString(Resource.String.SettingsAntiLegionella));
			intent.PutExtra(SettingsSwitchActivity.IntentKeys.Description, GetString(Resource.String.SettingsAntiLegionellaDesc));
			intent.PutExtra(SettingsSwitchActivity.IntentKeys.StartValue, m_model.IsAntilegionellaOn.Value);
			intent.SetFlags(Android.Content.ActivityFlags.ClearTop);

			this.MyStartActivityForResult(intent, _OnAntilegionellaChanged);
		}

		private void _Handle_TempAccordion_Click(object sender, EventArgs e)
		{
			// Tells the slider whether the reduced temperature is visible.
			var intent = SlpSliderActivity.IntentForTemperatures(this, m_model.ReducedTemp.IsVisible);

			this.MyStartActivityForResult(intent, _OnTempChanged);
		}

		/// <summary>
		/// Each loaded option is wrapped as a radio item, and the current selection is passed in as
		/// the preselected value.
		/// </summary>
		private void _Handle_ProgramOrManualAccordion_Click(object sender, EventArgs e)
		{
			// Nothing opens until the option list is loaded.
			if(m_model.SlpModeProgramOrManualOptions.IsNull()) return;
			var list = m_model.SlpModeProgramOrManualOptions.Value.Select(x => new RadioButtonActivity.Item(x)).ToList();

			var intentRes = RadioButtonActivity.BuildIntent(this, GetString(Resource.String.AccordionProgramManual), string.Empty, list, m_model.SlpModeProgramOrManual.Value, false, "");

			this.MyStartActivityForResult(intentRes, _OnProgOrManualChanged);
		}

		private void _Handle_LytAccordionMaxTempTitle_Click(object sender, EventArgs e)
		{
			// The maximum and minimum temperature rows share _OnTempChanged, so they also only
			// trigger the notice.
			this.MyStartActivityForResult(SlpSliderActivity.IntentForMaxTemperature(this), _OnTempChanged);
		}

		private void _Handle_LytAccordionMinTempTitle_Click(object sender, EventArgs e)
		{
			this.MyStartActivityForResult(SlpSliderActivity.IntentForMinTemperature(this), _OnTempChanged);
		}

		/// <summary>
		/// Starts the reset screen without any result callback.
		/// </summary>
		private void _Handle_LytSlpResetIMemory_Click(object sender, EventArgs e) => ResetIMemoryActivity.StartMe(this);
		
		#endregion EVENT HANDLERS


		#region VIEWS

		// Root
		public Android.Views.ViewGroup LytSlpStorageTemp => FindViewById<Android.Views.ViewGroup>(Resource.Id.LytSlpStorageTemp);
		/// <summary>
		/// Every view property calls FindViewById on each access and caches nothing. These
		/// properties only work after SetContentView has run in OnCreate.
		/// </summary>
		public Android.Widget.TextView TxtSlpStorageTemp => FindViewById<Android.Widget.TextView>(Resource.Id.TxtSlpStorageTemp);

		public Android.Views.ViewGroup LytTempAccordion => FindViewById<Android.Views.ViewGroup>(Resource.Id.LytTempAccordion);

		public global::Android.Views.ViewGroup LytSlpDesiredTempTitle => FindViewById<global::Android.Views.ViewGroup>(Resource.Id.LytSlpDesiredTempTitle);
		public global::Android.Widget.TextView TxtSlpDesiredTemp => FindViewById<global::Android.Widget.TextView>(Resource.Id.TxtSlpDesiredTemp);

		public global::Android.Views.ViewGroup LytAccordionProgramManual => FindViewById<global::Android.Views.ViewGroup>(Resource.Id.LytAccordionProgramManual);
		public global::Android.Widget.TextView TxtAccordionProgramManual => FindViewById<global::Android.Widget.TextView>(Resource.Id.TxtAccordionProgramManual);

		public global::Android.Views.ViewGroup LytSlpOperativeMode => FindViewById<global::Android.Views.ViewGroup>(Resource.Id.LytSlpOperativeMode);
		public global::Android.Widget.TextView TxtSlpOperModeSubtitle => FindViewById<global::Android.Widget.TextView>(Resource.Id.TxtSlpOperModeSubtitle);

		public global::Android.Views.ViewGroup LytAccordionMaxTempTitle => FindViewById<global::Android.Views.ViewGroup>(Resource.Id.LytAccordionMaxTempTitle);
		public global::Android.Widget.TextView TxtAccordionMaxTemp => FindViewById<global::Android.Widget.TextView>(Resource.Id.TxtAccordionMaxTemp);

		public global::Android.Views.ViewGroup LytAccordionMinTempTitle => FindViewById<global::Android.Views.ViewGroup>(Resource.Id.LytAccordionMinTempTitle);
		public global::Android.Widget.TextView TxtAccordionMinTemp => FindViewById<global::Android.Widget.TextView>(Resource.Id.TxtAccordionMinTemp);

		public global::Android.Views.ViewGroup LytSlpDhwBoost => FindViewById<global::Android.Views.ViewGroup>(Resource.Id.LytSlpDhwBoost);
		public global::Android.Widget.TextView TxtSlpDhwBoostSubtitle => FindViewById<global::Android.Widget.TextView>(Resource.Id.TxtSlpDhwBoostSubtitle);

		public global::Android.Views.ViewGroup LytSlpAntilegionella => FindViewById<global::Android.Views.ViewGroup>(Resource.Id.LytSlpAntilegionella);
		public global::Android.Widget.TextView TxtSlpAntilegionellaSubtitle => FindViewById<global::Android.Widget.TextView>(Resource.Id.TxtSlpAntilegionellaSubtitle);

		public global::Android.Views.ViewGroup LytSlpResetIMemory => FindViewById<global::Android.Views.ViewGroup>(Resource.Id.LytSlpResetIMemory);

		/// <summary>
		/// Hosts the pull-to-refresh gesture that is wired to Reload in _EventsAndModelBindings.
		/// </summary>
		public SwipeRefreshLayout SwipeGesture => FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeGesture);

		#endregion VIEWS

	}
}
