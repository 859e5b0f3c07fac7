/*
 * Drives a plant settings screen for the current gateway: it shows live status cards (resistor,
 * flame, heating pump, ventilation, pressure) and rows for each editable plant setting. A
 * PlantSettingsViewModel holds the data, and every view update goes through the UIBindingList
 * built in OnCreate. The activity receives property changes through OnPropertyChanged, while
 * OnStart and OnStop switch the model's database listening on and off. Each editable row opens a
 * generic editor activity (switch, seekbar, string or radio list). A static callback then reads
 * that editor's result and passes it to the matching Save command on the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;
using Java.Lang;
using UtilsLite;
using UtilsLite.Droid;
using ActivityHelper = UtilsLite.Droid.ActivityHelper;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using Exception = System.Exception;
using IMessageBox = BrineNex.Mobile.Infrastructure.IMessageBox;
using eBrand = BrineNex.Mobile.Entities.eBrand;
using DroidResourcesHelper = BrineNex.Mobile.Infrastructure.DroidResourcesHelper;
namespace BrineNex.Mobile
{
	/// <summary>
	/// The screen is locked to portrait, so rotation never recreates this activity and the bindings
	/// set up in OnCreate are not rebuilt for that reason.
	/// </summary>
	[Activity(Theme = "@style/AppTheme",ScreenOrientation = ScreenOrientation.Portrait)]
	public class PlantSettingsActivity : ActivityWithDrawerBase, IPropertyChangedListener
	{
		/// <summary>
		/// Key under which this screen is reported, taken from the shared ScreenClassName table
		/// rather than computed from the type.
		/// </summary>
		public override string ScreenName => ScreenClassName._.PlantSettings;
		/// <summary>
		/// Each view property below calls FindViewById on every access instead of caching the view,
		/// so it only resolves after SetContentView in OnCreate has inflated the PlantSettings
		/// layout.
		/// </summary>
		public ViewGroup LytOpHistory => FindViewById<ViewGroup>(Resource.Id.lytOpHistory);
		public ViewGroup LytMultiCard => FindViewById<ViewGroup>(Resource.Id.lytMultiCard);
		public ViewGroup LytResistanceState => FindViewById<ViewGroup>(Resource.Id.lytResistanceState);
		public CardView CardResistanceState => FindViewById<CardView>(Resource.Id.cardResistanceState);
		public ImageView ImgResistanceState => FindViewById<ImageView>(Resource.Id.imgResistanceState);
		public TextView TxtReistanceState => FindViewById<TextView>(Resource.Id.txtReistanceState);
		public ViewGroup LytFlameState => FindViewById<ViewGroup>(Resource.Id.lytFlameState);
		public CardView CardFlameState => FindViewById<CardView>(Resource.Id.cardFlameState);
		public ImageView ImgFlameState => FindViewById<ImageView>(Resource.Id.imgFlameState);
		public TextView TxtFlameState => FindViewById<TextView>(Resource.Id.txtFlameState);
		public ViewGroup LytHeatingPump => FindViewById<ViewGroup>(Resource.Id.lytHeatingPump);
		public CardView CardHeatingPumpState => FindViewById<CardView>(Resource.Id.cardHeatingPumpState);
		public ImageView ImgHeatingPump => FindViewById<ImageView>(Resource.Id.imgHeatingPump);
		public TextView TxtHeatingPump => FindViewById<TextView>(Resource.Id.txtHeatingPump);
		public ViewGroup LytVmcState => FindViewById<ViewGroup>(Resource.Id.lytVmcState);
		public CardView CardVmcState => FindViewById<CardView>(Resource.Id.cardVmcState);
		public ImageView ImgVmcState => FindViewById<ImageView>(Resource.Id.imgVmcState);
		public TextView TxtVmcState => FindViewById<TextView>(Resource.Id.txtVmcState);
		public ViewGroup LytSingleCard => FindViewById<ViewGroup>(Resource.Id.lytSingleCard);
		public CardView SingleCardState => FindViewById<CardView>(Resource.Id.singleCardState);
		public ImageView ImgSingleCardState => FindViewById<ImageView>(Resource.Id.imgSingleCardState);
		public TextView TxtSingleCardState => FindViewById<TextView>(Resource.Id.txtSingleCardState);
		public TextView TxtTitleSingleCardState => FindViewById<TextView>(Resource.Id.txtTitleSingleCardState);
		public ViewGroup LytAutoThermoregulation => FindViewById<ViewGroup>(Resource.Id.lytAutoThermoregulation);
		public TextView TxtAutoThermoregulation => FindViewById<TextView>(Resource.Id.txtAutoThermoregulation);
		public TextView TxtPlantName => FindViewById<TextView>(Resource.Id.txtPlantName);
		public ViewGroup LytPlantName => FindViewById<ViewGroup>(Resource.Id.lytPlantName);
		public TextView TxtHybridMode => FindViewById<TextView>(Resource.Id.txtHybridMode);
		public ViewGroup LytHybridMode => FindViewById<ViewGroup>(Resource.Id.lytHybridMode);
		public TextView TxtSilentMode => FindViewById<TextView>(Resource.Id.txtSilentMode);
		public ViewGroup LytSilentMode => FindViewById<ViewGroup>(Resource.Id.lytSilentMode);
		public TextView TxtVmcBoostMode => FindViewById<TextView>(Resource.Id.txtVmcBoostMode);
		public ViewGroup LytVmcBoostMode => FindViewById<ViewGroup>(Resource.Id.lytVmcBoostMode);
		public TextView TxtVmcCov => FindViewById<TextView>(Resource.Id.txtVmcCov);
		public ViewGroup LytVmcCov => FindViewById<ViewGroup>(Resource.Id.lytVmcCov);
		public TextView TxtVmcHumidity => FindViewById<TextView>(Resource.Id.txtVmcHumidity);
		public ViewGroup LytVmcHumidity => FindViewById<ViewGroup>(Resource.Id.lytVmcHumidity);
		public TextView TxtVmcImmediateBoostMode => FindViewById<TextView>(Resource.Id.txtVmcImmediateBoostMode);
		public ViewGroup LytVmcImmediateBoostMode => FindViewById<ViewGroup>(Resource.Id.lytVmcImmediateBoostMode);
		public ViewGroup LytAntilegionella => FindViewById<ViewGroup>(Resource.Id.lytAntilegionella);
		public TextView TxtAntilegionella => FindViewById<TextView>(Resource.Id.txtAntilegionella);
		public ViewGroup LytBufferMode => FindViewById<ViewGroup>(Resource.Id.lytBufferMode);
		public TextView TxtBufferMode => FindViewById<TextView>(Resource.Id.txtBufferMode);
		public ViewGroup LytFreqAntilegionella => FindViewById<ViewGroup>(Resource.Id.lytFreqAntilegionella);
		public TextView TxtFreqAntilegionella => FindViewById<TextView>(Resource.Id.txtFreqAntilegionella);
		public ViewGroup LytTempAntilegionella => FindViewById<ViewGroup>(Resource.Id.lytTempAntilegionella);
		public TextView TxtTempAntilegionella => FindViewById<TextView>(Resource.Id.txtTempAntilegionella);
		public ViewGroup LytZonesName => FindViewById<ViewGroup>(Resource.Id.lytZonesName);
		public ViewGroup LytPlantPosition => FindViewById<ViewGroup>(Resource.Id.lytPlantPosition);
		/// <summary>
		/// Pull-to-refresh container; its Refreshing flag is driven by the Reload command's Running
		/// state in OnCreate, and its Refresh event starts that command.
		/// </summary>
		public AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout SwipeGesture => FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeGesture);
		public ViewGroup LytResetStatistics => FindViewById<ViewGroup>(Resource.Id.lytResetStatistics);
		public ViewGroup lytSendErrorReport => FindViewById<ViewGroup>(Resource.Id.lytSendErrorReport);
		public ViewGroup LytAdvancedSettings => FindViewById<ViewGroup>(Resource.Id.lytAdvancedSettings);
		public ViewGroup LytErrorHistory => FindViewById<ViewGroup>(Resource.Id.lytErrorHistory);
		public ViewGroup LytVirtualZonesSettings => FindViewById<ViewGroup>(Resource.Id.lytVirtualZonesSettings);
		public TextView txtVirtualTempTitle => FindViewById<TextView>(Resource.Id.txtVirtualTempTitle);
		public TextView txtVirtualTempSubtitle => FindViewById<TextView>(Resource.Id.txtVirtualTempSubtitle);
		public ViewGroup LytVirtualZonesManagement => FindViewById<ViewGroup>(Resource.Id.lytVirtualZonesManagement);
		public CardView CardPressureState => FindViewById<CardView>(Resource.Id.cardPressureState);
		public ImageView ImgPressureState => FindViewById<ImageView>(Resource.Id.imgPressureState);
		public TextView TxtPressureState => FindViewById<TextView>(Resource.Id.txtPressureState);
		public ViewGroup LytAutoThermoTempSettings => FindViewById<ViewGroup>(Resource.Id.lytAutoThermoTempSettings);
		public TextView txtAutoThermoTempTitle => FindViewById<TextView>(Resource.Id.txtAutoThermoTempTitle);
		public TextView txtAutoThermoTempSubtitle => FindViewById<TextView>(Resource.Id.txtAutoThermoTempSubtitle);
		public ViewGroup LytErrorNotificationSettings => FindViewById<ViewGroup>(Resource.Id.lytErrorNotificationSettings);
		/// <summary>
		/// Resolved lazily through Injectable; used only to choose between the map-based and the
		/// name-based location editor when the plant position row is tapped.
		/// </summary>
		public readonly Injectable<GooglePlayServicesHelper> GooglePlayServicesHelper = new Injectable<GooglePlayServicesHelper>();
		/// <summary>
		/// Used to check which zones run in flow offset temperature mode, both when deciding
		/// whether the virtual zone settings row is shown and when it is tapped.
		/// </summary>
		public readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper = new Injectable<IVirtualZonesHelper>();
		/// <summary>
		/// Single view model instance for the activity's lifetime; the static result callbacks
		/// reach it by casting the activity they receive.
		/// </summary>
		readonly PlantSettingsViewModel m_model = new PlantSettingsViewModel();
		/// <summary>
		/// Created in OnCreate from the model and this listener; OnStart and OnPropertyChanged rely
		/// on it already existing.
		/// </summary>
		UIBindingList<PlantSettingsViewModel> m_bindingList;
		/// <summary>
		/// Builds the UI in a fixed order: inflate the layout and toolbar, register every
		/// model-to-view binding, push current values once, then wire click handlers and brand or
		/// option based visibility.
		/// </summary>
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.PlantSettings);
			_SetToolbarWithDrawer();
			_SetAndShowToolbarTitle(GetString(Resource.String.PlantSettings));
			//Bindings
			m_bindingList = m_model.BindingList(this);
			// Visibility bindings for the state cards go through _UpdateStateCardsVisibility,
			// which also repaints the card, so a card that becomes visible immediately shows its
			// current on/off state.
			m_bindingList.Binding(x => x.IsResistorOn.IsVisible).ToUIElement(x => _UpdateStateCardsVisibility(eStateTypes.Resistor, x)).Add();
			// IconCount picks between the single-card layout and the multi-card layout; see
			// _SetLytStates.
			m_bindingList.Binding(x => x.IconCount).ToUIElement(_SetLytStates).Add();
			m_bindingList.Binding(x => x.VmcState.IsVisible).ToUIElement(x => _UpdateStateCardsVisibility(eStateTypes.Vmc, x)).Add();
			m_bindingList.Binding(x => x.VmcState).ToUIElement(_ => _UpdateStateCards(eStateTypes.Vmc)).Add();
			m_bindingList.Binding(x => x.VmcCov.IsVisible).ToUIElement(x => LytVmcCov.VisibleOrGone(x)).Add();
			// FormatTemperature is used here only for number formatting with zero decimals and a
			// ppm suffix; the same applies to humidity with a percent suffix.
			m_bindingList.Binding(x => x.VmcCov).ToUIElement(x => TxtVmcCov.Text = x.FormatTemperature(0, " ppm")).Add();
			m_bindingList.Binding(x => x.VmcHumidity.IsVisible).ToUIElement(x => LytVmcHumidity.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.VmcHumidity).ToUIElement(x => TxtVmcHumidity.Text = x.FormatTemperature(0, " %")).Add();
			m_bindingList.Binding(x => x.IsVmcBoostModeOn).ToUIElement(x => TxtVmcBoostMode.Text = x.ToOnOff()).Add();
			m_bindingList.Binding(x => x.IsVmcBoostModeOn.IsVisible).ToUIElement(x => LytVmcBoostMode.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.IsVmcImmediateBoostOn).ToUIElement(x => TxtVmcImmediateBoostMode.Text = x.ToOnOff()).Add();
			m_bindingList.Binding(x => x.IsVmcImmediateBoostOn.IsVisible).ToUIElement(x => LytVmcImmediateBoostMode.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.IsResistorOn).ToUIElement(_ => _UpdateStateCards(eStateTypes.Resistor)).Add();
			m_bindingList.Binding(x => x.IsFlameOn.IsVisible).ToUIElement(x => _UpdateStateCardsVisibility(eStateTypes.Flame, x)).Add();
			m_bindingList.Binding(x => x.IsFlameOn).ToUIElement(_ => _UpdateStateCards(eStateTypes.Flame)).Add();
			m_bindingList.Binding(x => x.IsHeatingPumpOn.IsVisible).ToUIElement(x => _UpdateStateCardsVisibility(eStateTypes.HeatingPump, x)).Add();
			m_bindingList.Binding(x => x.IsAutomaticThermoregulation.IsVisible).ToUIElement(x => LytAutoThermoregulation.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.HybridMode.IsVisible).ToUIElement(x => LytHybridMode.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.IsHeatingPumpOn).ToUIElement(_ => _UpdateStateCards(eStateTypes.HeatingPump)).Add();
			m_bindingList.Binding(x => x.IsQuiet.IsVisible).ToUIElement(x => LytSilentMode.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.AntilegionellaOnOff.IsVisible).ToUIElement(x => LytAntilegionella.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.AntilegionellaTemp.IsVisible).ToUIElement(x => LytTempAntilegionella.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.AntilegionellaFreq.IsVisible).ToUIElement(x => LytFreqAntilegionella.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.BufferMode.IsVisible).ToUIElement(x => LytBufferMode.VisibleOrGone(x)).Add();
			m_bindingList.Binding(x => x.IsAutomaticThermoregulation).ToUIElement(x => TxtAutoThermoregulation.Text = x.ToOnOff()).Add();
			m_bindingList.Binding(x => x.PlantName).ToUIElement(x => TxtPlantName.Text = x).Add();
			m_bindingList.Binding(x => x.HybridModeText).ToUIElement(x => TxtHybridMode.Text = x).Add();
			m_bindingList.Binding(x => x.BufferModeText).ToUIElement(x => TxtBufferMode.Text = x).Add();
			m_bindingList.Binding(x => x.IsQuiet).ToUIElement(x => TxtSilentMode.Text = x.ToOnOff()).Add();
			m_bindingList.Binding(x => x.AntilegionellaOnOff).ToUIElement(x => TxtAntilegionella.Text = x.ToOnOff()).Add();
			m_bindingList.Binding(x => x.AntilegionellaTemp).ToUIElement(x => TxtTempAntilegionella.Text = x.FormatTemperature(0, "°")).Add();
			// The frequency text combines the numeric value with the label the model attaches to
			// AntilegionellaFreq, the same label used as the slider unit in the frequency editor.
			m_bindingList.Binding(x => x.AntilegionellaFreq).ToUIElement(x => TxtFreqAntilegionella.Text = $"{x} {m_model.AntilegionellaFreq.Label}").Add();
			// Pressure and the measurement system both feed one refresh method, because the
			// displayed unit and the gauge thresholds depend on both values.
			m_bindingList.Binding(x => x.Pressure).ToUIElement(_ => _UpdatePressureTextAndImage()).Add();
			m_bindingList.Binding(x => x.MeasurementSystem).ToUIElement(_ => _UpdatePressureTextAndImage()).Add();
			m_bindingList.Binding(x => x.Pressure.IsVisible).ToUIElement(x => CardPressureState.VisibleOrGone(x)).Add();
			// Keeps the swipe spinner in step with the Reload command, so it stops once the
			// command is no longer running, whatever started it.
			m_bindingList.Binding(x => x.Reload.Running).ToUIElement(x => SwipeGesture.Refreshing = x).Add();
			// IsLoading shows or hides the shared loading overlay through LoadingActivity, which
			// also gets the binding list.
			m_bindingList.Binding(x => x.IsLoading).ToUIElement(_IsLoading).Add();
			m_bindingList.Binding(x => x.HasVirtualZones).ToUIElement(_UpdateHasVirtualZones).Add();
			m_bindingList.Binding(x => x.FirstVirtFlowOffZoneOpMode).ToUIElement(_UpdateVirtualZone).Add();
			// The first virtual zone's temperature is nullable: when it is null the subtitle is
			// cleared and hidden, and the title gets extra vertical margins from _CalcMargins so
			// it stays centred in the row.
			m_bindingList.Binding(x => x.FirstVirtFlowOffZoneTemp).ToUIElement(x =>
			{
				txtVirtualTempSubtitle.Text = x != null ? x.Value.FormatTemperature(1) : string.Empty;
				txtVirtualTempTitle.LayoutParameters = _CalcMargins(x != null);
				txtVirtualTempSubtitle.VisibleOrGone(x != null);
			}).Add();
			m_bindingList.Binding(x => x.ShowAutoThermoTemp).ToUIElement(x => LytAutoThermoTempSettings.VisibleOrGone(x)).Add();
			// The subtitle combines a localized prefix with the flow temperature at one decimal,
			// for example the prefix followed by 45.0 for a value of 45.
			m_bindingList.Binding(x => x.ChFlowTemp).ToUIElement(x => txtAutoThermoTempSubtitle.Text = GetString(Resource.String.DesiredValue) + " " + x.FormatTemperature(1)).Add();
			// Same margin trick as the virtual zone row: when the flow temperature is hidden the
			// title alone gets padded top and bottom.
			m_bindingList.Binding(x => x.ChFlowTemp.IsVisible).ToUIElement(x =>
			{
				txtAutoThermoTempTitle.LayoutParameters = _CalcMargins(x);
				txtAutoThermoTempSubtitle.VisibleOrGone(x);
			}).Add();
			// Automatic thermoregulation switches this row between an offset flow temperature
			// setpoint and an absolute one. The title and the accessibility content description
			// change together, using the same description strings as _UpdateVirtualZone.
			m_bindingList.Binding(x => x.IsAutomaticThermoregulation).ToUIElement(x =>
			{
				txtAutoThermoTempTitle.Text = x ? GetString(Resource.String.HeatingOffsetFlowTemp) : GetString(Resource.String.HeatingFlowTemp);
				LytAutoThermoTempSettings.ContentDescription = x ? "offset-flow-temp-setpoint-tab" : "flow-temp-setpoint-tab";
			}).Add();



			// Pushes every bound value to the views once now that all bindings exist; without it
			// the screen would show layout defaults until the model next raises a change.
			m_bindingList.RefreshUI();
			//events for show other view with its own setting when click on settings
			LytOpHistory.Click += (sender, args) => ActionHistoryActivity.StartMe(this);
			LytPlantName.Click += _Handle_PlantName_Click;
			LytAutoThermoregulation.Click += _Handle_AutoThermoregulation_Click;
			LytHybridMode.Click += _Handle_HybridMode_Click;
			LytBufferMode.Click += _Handle_BufferMode_Click;
			LytSilentMode.Click += _Handle_SilentMode_Click;
			LytAntilegionella.Click += _Handle_Antilegionella_Click;
			LytTempAntilegionella.Click += _Handle_TempAntilegionella_Click;
			LytFreqAntilegionella.Click += _Handle_FreqAntilegionella_Click;
			LytZonesName.Click += _Handle_ZoneName_Click;
			LytPlantPosition.Click += _Handle_PlantPosition_Click;
			// The advanced settings and error history rows exist only for the Raldetra brand. They
			// are hidden for every other brand regardless of the plant.
			LytAdvancedSettings.VisibleOrGone(AppSettings._.Brand == eBrand.Raldetra);
			LytErrorHistory.VisibleOrGone(AppSettings._.Brand == eBrand.Raldetra);
			LytVmcBoostMode.Click += _Handle_VmcBoostMode_Click;
			LytVmcImmediateBoostMode.Click += _Handle_VmcImmediateBoostMode_Click;
			LytVmcCov.Click += _Handle_VmcCov_Click;
			LytVmcHumidity.Click += _Handle_VmcHumidity_Click;
			LytErrorNotificationSettings.Click += _Handle_ErrorNotificationSettings_Click;
			LytResetStatistics.Click += _Handle_ResetStatistics_Click;
			lytSendErrorReport.Click += _Handle_SendErrorReport_Click;
			// Shown only when the app options enable error reports; like the brand check, this is
			// read once in OnCreate.
			lytSendErrorReport.VisibleOrGone(AppState._.AppOptions.SendErrorReportEnabled);
			// Tapping a status card only opens an explanatory info dialog; it never changes a
			// setting.
			SingleCardState.Click += _Handle_SingleCardState_Click;
			CardFlameState.Click += _Handle_CardFlameState_Click;
			CardResistanceState.Click += _Handle_CardResistanceState_Click;
			CardHeatingPumpState.Click += _Handle_CardHeatingPumpState_Click;
			CardVmcState.Click += _Handle_CardVmcState_Click;
			LytAdvancedSettings.Click += _Handle_LytAdvancedSettings_Click;
			LytErrorHistory.Click += _Handle_LytErrorHistory_Click;
			LytVirtualZonesSettings.Click += LytVirtualZonesSettings_Click;
			LytVirtualZonesManagement.Click += LytVirtualZonesManagement_Click;
			LytAutoThermoTempSettings.Click += LytAutoThermoTempSettings_Click;
			// Swiping down re-runs the model's Reload command; the Running binding above then
			// turns the spinner off.
			SwipeGesture.Refresh += (sender, args) => m_model.Reload.Execute();
		}



		/// <summary>
		/// Database listening starts here and stops in OnStop, so the model only reacts to database
		/// events while the screen is visible. RefreshUI then catches up on any values that changed
		/// while the activity was stopped.
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();
			m_model.StartListeningDbEvents();
			m_bindingList.RefreshUI();
		}

		protected override void OnStop()
		{
			base.OnStop();
			m_model.StopListeningDbEvents();
		}

		/// <summary>
		/// Builds full-width layout params with a vertical margin of 10 times the display density
		/// truncated to an int, applied only when the subtitle is hidden. For example density 2.75
		/// becomes 2, giving 20 px top and bottom; with the subtitle visible both margins are 0.
		/// </summary>
		private LinearLayout.LayoutParams _CalcMargins(bool visibile)
		{
			double density = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
			LinearLayout.LayoutParams layout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent,0);
			layout.SetMargins(0, 10 * (visibile ? 0 : (int)density), 0, 10 * (visibile ? 0 : (int)density));
			return layout;
		}

		/// <summary>
		/// Repaints one status card from the model. For the resistor, flame and heating pump cases
		/// it also writes the same state and title into the single card, so the single card shows
		/// whichever of these three was repainted last. Each case does nothing while its model
		/// value is not visible.
		/// </summary>
		private void _UpdateStateCards(eStateTypes stateType)
		{
			switch (stateType)
			{
				case eStateTypes.Resistor:
					if (m_model.IsResistorOn.IsVisible)
					{
						bool isOn = m_model.IsResistorOn.Value;
						ImgResistanceState.SetImageResource(isOn ? Resource.Drawable.on : Resource.Drawable.off);
						// Text colour flips between two theme colours by state, with the on state
						// using the grey one; the same pairing is repeated for every card.
						TxtReistanceState.SetTextColor(DroidResourcesHelper.GetColor(isOn ? Resource.Color.syvono_grey : Resource.Color.syvono_dark_blue, Theme));
						TxtReistanceState.Text = isOn.ToOnOff();

						ImgSingleCardState.SetImageResource(isOn ? Resource.Drawable.on : Resource.Drawable.off);
						TxtSingleCardState.SetTextColor(DroidResourcesHelper.GetColor(isOn ? Resource.Color.syvono_grey : Resource.Color.syvono_dark_blue, Theme));
						TxtSingleCardState.Text = isOn.ToOnOff();
						TxtTitleSingleCardState.Text = this.GetString(Resource.String.resistance_state);
					}
					break;
				case eStateTypes.Flame:
					if (m_model.IsFlameOn.IsVisible)
					{
						bool isOn = m_model.IsFlameOn.Value;
						ImgFlameState.SetImageResource(isOn ? Resource.Drawable.on : Resource.Drawable.off);
						TxtFlameState.SetTextColor(DroidResourcesHelper.GetColor(isOn ? Resource.Color.syvono_grey : Resource.Color.syvono_dark_blue, Theme));
						TxtFlameState.Text = isOn.ToOnOff();

						ImgSingleCardState.SetImageResource(isOn ? Resource.Drawable.on : Resource.Drawable.off);
						TxtSingleCardState.SetTextColor(DroidResourcesHelper.GetColor(isOn ? Resource.Color.syvono_grey : Resource.Color.syvono_dark_blue, Theme));
						TxtSingleCardState.Text = isOn.ToOnOff();
						TxtTitleSingleCardState.Text = this.GetString(Resource.String.FlameState);
					}
					break;
				case eStateTypes.HeatingPump:
					if (m_model.IsHeatingPumpOn.IsVisible)
					{
						bool isOn = m_model.IsHeatingPumpOn.Value;
						ImgHeatingPump.SetImageResource(isOn ? Resource.Drawable.on : Resource.Drawable.off);
						TxtHeatingPump.SetTextColor(DroidResourcesHelper.GetColor(isOn ? Resource.Color.syvono_grey : Resource.Color.syvono_dark_blue, Theme));
						TxtHeatingPump.Text = isOn.ToOnOff();

						ImgSingleCardState.SetImageResource(isOn ? Resource.Drawable.on : Resource.Drawable.off);
						TxtSingleCardState.SetTextColor(DroidResourcesHelper.GetColor(isOn ? Resource.Color.syvono_grey : Resource.Color.syvono_dark_blue, Theme));
						TxtSingleCardState.Text = isOn.ToOnOff();
						TxtTitleSingleCardState.Text = this.GetString(Resource.String.HeatingPump);
					}
					break;
				case eStateTypes.Vmc:
					// The ventilation card shows a mode icon, while its text is reduced to on/off:
					// Off gives off, and Auto, Min and Max all give on. Any other enum value
					// throws.
					if (m_model.VmcState.IsVisible)
					{
						var state = m_model.VmcState.Value;
						var visible = true;
						switch (state)
						{
							case eVmcState.Off:
								ImgVmcState.SetImageResource(Resource.Drawable.VmcStateOff);
								visible = false;
								break;
							case eVmcState.Auto:
								ImgVmcState.SetImageResource(Resource.Drawable.VmcStateAuto);
								break;
							case eVmcState.Min:
								ImgVmcState.SetImageResource(Resource.Drawable.VmcStateMin);
								break;
							case eVmcState.Max:
								ImgVmcState.SetImageResource(Resource.Drawable.VmcStateMax);
								break;
							default:
								throw new ArgumentOutOfRangeException();
						}
						TxtVmcState.SetTextColor(DroidResourcesHelper.GetColor(visible ? Resource.Color.syvono_grey : Resource.Color.syvono_dark_blue, Theme));
						TxtVmcState.Text = visible.ToOnOff();
					}
					break;
				default:
					// Only the four eStateTypes values are handled; a new member would throw here
					// until a case is added.
					throw new ArgumentOutOfRangeException(nameof(stateType), stateType, null);
			}
		}

		/// <summary>
		/// Shows the raw value with bar or psi depending on the measurement system, then converts
		/// psi to bar only to choose the gauge image. The bands in bar are below 0.3, 0.3 up to
		/// 0.6, 0.6 up to 3, and 3 or more. For example 5 psi is about 0.345 bar (medium gauge) and
		/// 50 psi is about 3.447 bar (high gauge).
		/// </summary>
		private void _UpdatePressureTextAndImage()
		{
			var unit = m_model.MeasurementSystem.Value == eMeasurementSystem.Metric ? "bar" : "psi";
			var pressure = m_model.Pressure.Value;
			TxtPressureState.Text = pressure + " " + unit;
			if (m_model.MeasurementSystem.Value != eMeasurementSystem.Metric)
			{
				//Calc bar
				pressure = pressure * 0.0689475728M;
			}
			if (pressure < 0.3M)
			{
				ImgPressureState.SetImageDrawable(GetDrawable(Resource.Drawable.PressureMinGauge));
			}
			else if (pressure >= 0.3M && pressure < 0.6M)
			{
				ImgPressureState.SetImageDrawable(GetDrawable(Resource.Drawable.PressureMedGauge));
			}
			else if (pressure >= 0.6M && pressure < 3)
			{
				ImgPressureState.SetImageDrawable(GetDrawable(Resource.Drawable.PressureMaxGauge));
			}
			else
			{
				ImgPressureState.SetImageDrawable(GetDrawable(Resource.Drawable.PressureHighGauge));
			}
		}

		/// <summary>
		/// Passes the binding list along with the activity so LoadingActivity can coordinate with
		/// this screen's bindings while the overlay is shown or hidden.
		/// </summary>
		private void _IsLoading(bool value) => LoadingActivity.ShowOrHide(this, value, m_bindingList);


		/// <summary>
		/// Sets the virtual zone row title and accessibility description from the first virtual
		/// zone's operative mode. Modes other than the two handled here leave the previous title
		/// and description unchanged.
		/// </summary>
		private void _UpdateVirtualZone(eVirtOperativeMode virtOperativeMode)
		{

			switch (virtOperativeMode)
			{
				case eVirtOperativeMode.FlowTemperature:
					txtVirtualTempTitle.Text = GetString(Resource.String.HeatingFlowTemp);
					LytVirtualZonesSettings.ContentDescription = "flow-temp-setpoint-tab";
					break;
				case eVirtOperativeMode.FlowOffsetTemperature:
					txtVirtualTempTitle.Text = GetString(Resource.String.HeatingOffsetFlowTemp);
					LytVirtualZonesSettings.ContentDescription = "offset-flow-temp-setpoint-tab";
					break;
			}
		}

		/// <summary>
		/// With virtual zones, the plain zone names row is replaced by the management row, and the
		/// settings row appears only if at least one non-hidden zone of the current gateway is in
		/// flow offset temperature mode. Without virtual zones, only the zone names row is shown.
		/// </summary>
		private void _UpdateHasVirtualZones(bool HasVirtualZones)
		{
			if (HasVirtualZones)
			{
				// This runs a database query from the binding callback each time HasVirtualZones
				// changes, using the same filter as LytVirtualZonesSettings_Click so the row's
				// visibility matches what the click can open.
				var zones = Database._.Zones.Where(AppState._.CurrentGatewayId)
					.Where(x => !x.IsHidden && VirtualZonesHelper._.IsOpModeFlowOffsetTemp(AppState._.CurrentGatewayId, x.ZoneNumber));
				LytVirtualZonesSettings.Visibility = zones.Count() > 0 ? ViewStates.Visible : ViewStates.Gone;
				LytVirtualZonesManagement.Visibility = ViewStates.Visible;
				LytZonesName.Visibility = ViewStates.Gone;
			}
			else
			{
				LytZonesName.Visibility = ViewStates.Visible;
				LytVirtualZonesManagement.Visibility = ViewStates.Gone;
				LytVirtualZonesSettings.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Shows or hides one card in the multi-card layout and then repaints it. The single card
		/// is made visible whenever any card becomes visible, but is never hidden here; which
		/// layout is on screen is decided by _SetLytStates.
		/// </summary>
		private void _UpdateStateCardsVisibility(eStateTypes state, bool isVisible)
		{
			if (isVisible)
			{
				//visibile state card 
				SingleCardState.Visible(true);
			}
			switch (state)
			{
				case eStateTypes.Resistor:
					CardResistanceState.VisibleOrGone(isVisible);
					break;
				case eStateTypes.Flame:
					CardFlameState.VisibleOrGone(isVisible);
					break;
				case eStateTypes.HeatingPump:
					CardHeatingPumpState.VisibleOrGone(isVisible);
					break;
				case eStateTypes.Vmc:
					CardVmcState.VisibleOrGone(isVisible);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(state), state, null);
			}
			_UpdateStateCards(state);
		}

		/// <summary>
		/// Exactly one icon selects the single-card layout; any other count, including 0, shows the
		/// multi-card layout.
		/// </summary>
		private void _SetLytStates(int iconCount)
		{
			var singleCard = iconCount == 1;

			LytSingleCard.VisibleOrGone(singleCard);
			LytMultiCard.VisibleOrGone(!singleCard);
		}
		#region Events Callback
		/// <summary>
		/// The result callbacks are static and receive the activity as an argument, so they reach
		/// the view model through a cast instead of a captured instance. Each ignores any result
		/// other than Ok, so a cancelled editor saves nothing.
		/// </summary>
		private static void _OnFreqAntilegionellaChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;
			// A missing extra reads as 0 and is saved as 0.
			var value = intentRes.GetIntExtra(SettingsSeekbarActivity.ResultIntentKey.Result,0);
			@this.m_model.SaveAntilegionellaFreq.Execute(value);
		}
		private static void _OnTempAntilegionellaChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;
			var value = intentRes.GetIntExtra(SettingsSeekbarActivity.ResultIntentKey.Result, 0);
			@this.m_model.SaveAntilegionellaTemp.Execute(value);
		}
		private static void _OnPlantNameChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;

			var value = intentRes.GetStringExtra(SettingsStringActivity.ResultIntentKey.Result);
			@this.m_model.SavePlantName.Execute(value);
		}
		private static void _OnAntilegionellaChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;

			// For switch editors the fallback for a missing extra is the model's current value, so
			// a missing result re-saves the existing setting instead of turning it off.
			var value = intentRes.GetBooleanExtra(SettingsSwitchActivity.ResultIntentKey.Result, @this.m_model.AntilegionellaOnOff);
			@this.m_model.SaveAntilegionellaOnOff.Execute(value);
		}
		private static void _OnAutoThermoChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity) arg;
			if (result != Result.Ok)
				return;

			var value = intentRes.GetBooleanExtra(SettingsSwitchActivity.ResultIntentKey.Result, @this.m_model.IsAutomaticThermoregulation);
			@this.m_model.SaveAutomaticThermoregulation.Execute(value);
		}
		private static void _OnSilentModeChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;

			var value = intentRes.GetBooleanExtra(SettingsSwitchActivity.ResultIntentKey.Result, @this.m_model.IsQuiet);
			@this.m_model.SaveQuiet.Execute(value);
		}
		private static void _OnHybridModeChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;

			// A missing radio selection reads as -1 and is still passed to the save command; the
			// buffer mode callback does the same.
			var value = intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);
			@this.m_model.SaveHybridMode.Execute(value);
		}
		private static void _OnVmcImmBoostChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;

			var value = intentRes.GetBooleanExtra(SettingsSwitchActivity.ResultIntentKey.Result, @this.m_model.IsVmcImmediateBoostOn);
			@this.m_model.SaveVmcImmediateBoost.Execute(value);
		}
		private static void _OnVmcBoostChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;

			var value = intentRes.GetBooleanExtra(SettingsSwitchActivity.ResultIntentKey.Result, @this.m_model.IsVmcBoostModeOn);
			@this.m_model.SaveVmcBoost.Execute(value);
		}
		private static void _OnVmcHumidityChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;

			var value = intentRes.GetIntExtra(SettingsSeekbarActivity.ResultIntentKey.Result, 0);
			@this.m_model.SaveVmcHumidity.Execute(value);
		}
		private static void _OnVmcCovChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;

			var value = intentRes.GetIntExtra(SettingsSeekbarActivity.ResultIntentKey.Result, 0);
			@this.m_model.SaveVmcCov.Execute(value);
		}
		private static void _OnBufferModeChanged(Result result, Intent intentRes, Activity arg)
		{
			var @this = (PlantSettingsActivity)arg;
			if (result != Result.Ok)
				return;

			var value = intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);
			@this.m_model.SaveBufferMode.Execute(value);
		}
		#endregion

		#region Handle Click
		/// <summary>
		/// Builds an explanatory message for the current ventilation mode and shows it in an info
		/// dialog with an Ok button; an unknown mode throws before any dialog appears.
		/// </summary>
		private void _Handle_CardVmcState_Click(object sender, EventArgs e)
		{
			string message;
			switch (m_model.VmcState.Value)
			{
				case eVmcState.Off:
					message = this.GetString(Resource.String.CardStateVmcOff);
					break;
				case eVmcState.Auto:
					message = this.GetString(Resource.String.CardStateVmcAuto);
					break;
				case eVmcState.Min:
					message = this.GetString(Resource.String.CardStateVmcLow);
					break;
				case eVmcState.Max:
					message = this.GetString(Resource.String.CardStateVmcHigh);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			MessageBox._.ShowInfo(this, message, this.GetString(Resource.String.VmcState), this.GetString(Resource.String.Ok));
		}

		/// <summary>
		/// Update view when click on cardheatingpump 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _Handle_CardHeatingPumpState_Click(object sender, EventArgs e)
		{
			// IsHeatingPumpOn is used directly as a bool here, while the flame handler reads
			// .Value; both pick the on or off message from the current model state.
			var message = GetString(m_model.IsHeatingPumpOn ? Resource.String.CardStateHeatingPumpOn : Resource.String.CardStateHeatingPumpOff);
			MessageBox._.ShowInfo(this, message, this.GetString(Resource.String.InfoSystemStatusHeatingPump), GetString(Resource.String.Ok));
		}
		/// <summary>
		/// Update view when click on resistance 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _Handle_CardResistanceState_Click(object sender, EventArgs e)
		{
			var message = GetString(m_model.IsResistorOn ? Resource.String.CardStateResistanceOn : Resource.String.CardStateResistanceOff);
			MessageBox._.ShowInfo(this, message, this.GetString(Resource.String.resistance_state), this.GetString(Resource.String.Ok));
		}
		/// <summary>
		/// Update view when click on flame status
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _Handle_CardFlameState_Click(object sender, EventArgs e)
		{
			var message = GetString(m_model.IsFlameOn.Value ? Resource.String.CardStateFlameOn : Resource.String.CardStateFlameOff);
			MessageBox._.ShowInfo(this, message, this.GetString(Resource.String.InfoSystemStatusFlame), this.GetString(Resource.String.Ok));
		}

		/// <summary>
		/// Update when click in single card state
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _Handle_SingleCardState_Click(object sender, EventArgs e)
		{
			string message;
			string title;
			// The message depends on which state the model says the single card represents, not on
			// which card was repainted last in _UpdateStateCards. A ventilation value is not
			// handled here and would throw.
			switch (m_model.SingleCardState.Value)
			{
				case PlantSettingsViewModel.eSingleStateCard.Resistor:
					message = GetString(m_model.IsResistorOn.Value ? Resource.String.CardStateResistanceOn : Resource.String.CardStateResistanceOff);
					title = GetString(Resource.String.resistance_state);
					break;
				case PlantSettingsViewModel.eSingleStateCard.Flame:
					message = GetString(m_model.IsFlameOn.Value ? Resource.String.CardStateFlameOn : Resource.String.CardStateFlameOff);
					title = GetString(Resource.String.InfoSystemStatusFlame);
					break;
				case PlantSettingsViewModel.eSingleStateCard.HeatingPump:
					message = GetString(m_model.IsHeatingPumpOn.Value ? Resource.String.CardStateHeatingPumpOn : Resource.String.CardStateHeatingPumpOff);
					title = GetString(Resource.String.InfoSystemStatusHeatingPump);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			MessageBox._.ShowInfo(this, message, title, GetString(Resource.String.Ok));
		}
		/// <summary>
		/// Update when click in Frequency Antilegionella cell 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void _Handle_FreqAntilegionella_Click(object sender, EventArgs eventArgs)
		{
			// The slider starts at the current frequency, raised to the range's lower bound when
			// it is at or below it. For example a current value of 0 with a lower bound of 1
			// starts the slider at 1. The cast to int truncates any fraction.
			var desiredTemp = m_model.AntilegionellaFreq.Value > m_model.AntilegionellaFreqRange.Value.LowerBound ? m_model.AntilegionellaFreq.Value : m_model.AntilegionellaFreqRange.Value.LowerBound;
			
			var myIntent = SettingsSeekbarActivity.IntentFor(this, new SettingsSeekbarActivity.SeekbarIntentParams
			{
				PageTitle = this.GetString(Resource.String.AntilegionellaFreq),
				Title = this.GetString(Resource.String.FrequencyAntilegionellaFunction),
				Description = this.GetString(Resource.String.DescriptionAntilegionellaFreq),
				SliderTitle = this.GetString(Resource.String.FrequencyAntilegionellaFunction),
				StartValue = (int)desiredTemp,
				MaxValue = (int)m_model.AntilegionellaFreqRange.Value.UpperBound,
				MinValue = (int)m_model.AntilegionellaFreqRange.Value.LowerBound,
				StepValue = (int)m_model.AntilegionellaFreqStep.Value,
				Decimals = 0,
				Unit = " " + m_model.AntilegionellaFreq.Label
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnFreqAntilegionellaChanged);
		}

		/// <summary>
		/// Update when click in temp Antilegionella cell 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void _Handle_TempAntilegionella_Click(object sender, EventArgs eventArgs)
		{
			// Same clamping as the frequency editor: a value at or below the lower bound starts
			// the slider at the lower bound. StartValue is cast to int even though the slider
			// shows one decimal, so a start of 60.5 becomes 60.
			decimal desiredTemp;
			if (m_model.AntilegionellaTemp.Value > m_model.AntilegionellaTempRange.Value.LowerBound)
			{
				desiredTemp = m_model.AntilegionellaTemp.Value;
			}
			else
			{
				desiredTemp = m_model.AntilegionellaTempRange.Value.LowerBound;
			}
			var myIntent = SettingsSeekbarActivity.IntentFor(this, new SettingsSeekbarActivity.SeekbarIntentParams
			{
				PageTitle = this.GetString(Resource.String.AntilegionellaTemp),
				Title = this.GetString(Resource.String.TemperatureAntilegionellaFunction),
				Description = this.GetString(Resource.String.DescriptionAntilegionellaTemp),
				SliderTitle = this.GetString(Resource.String.TemperatureAntilegionellaFunction),
				StartValue = (int)desiredTemp,
				MaxValue = (int)m_model.AntilegionellaTempRange.Value.UpperBound,
				MinValue = (int)m_model.AntilegionellaTempRange.Value.LowerBound,
				StepValue = (int)m_model.AntilegionellaTempStep.Value,
				Decimals = 1,
				Unit = "°"
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnTempAntilegionellaChanged);
		}
		/// <summary>
		/// Update when click in ZoneListActivity
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void _Handle_ZoneName_Click(object sender, EventArgs eventArgs) =>
			StartActivity(typeof(ZoneListActivity));
		/// <summary>
		/// Update when click in name Plant
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void _Handle_PlantName_Click(object sender, EventArgs eventArgs)
		{
			// The name editor caps input at 12 characters; the entered text comes back through
			// _OnPlantNameChanged and is saved without further checks here.
			const int maxPlantNameLength = 12;
			var intent = SettingsStringActivity.IntentFor(this,
				new SettingsStringActivity.StringIntentParameters()
				{
					Title = this.GetString(Resource.String.FullnameOfTheHome),
					Hint = this.GetString(Resource.String.InsertName),
					StartValue = m_model.PlantName,
					Subtitle = this.GetString(Resource.String.InsertNameOfYourHome),
					MaxStringSize = maxPlantNameLength
				});
			ActivityHelper.MyStartActivityForResult(this, intent, _OnPlantNameChanged);
		}

		/// <summary>
		/// Update when click in Antilegionella cell
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void _Handle_Antilegionella_Click(object sender, EventArgs eventArgs)
		{
			var myIntent = SettingsSwitchActivity.IntentFor(this, new SettingsSwitchActivity.SwitchIntentParameters
			{
				PageTitle = this.GetString(Resource.String.Antilegionella),
				Title = this.GetString(Resource.String.Antilegionella),
				Description = this.GetString(Resource.String.DescriptionAntilegionella),
				StartValue = m_model.AntilegionellaOnOff
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnAntilegionellaChanged);
		}
		/// <summary>
		/// Set the correct navigation to AutoThermo
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void _Handle_AutoThermoregulation_Click(object sender, EventArgs eventArgs)
		{
			var myIntent = SettingsSwitchActivity.IntentFor(this, new SettingsSwitchActivity.SwitchIntentParameters
			{
				PageTitle = this.GetString(Resource.String.Thermoregulation),
				Title = this.GetString(Resource.String.Thermoregulation),
				Description = this.GetString(Resource.String.DescriptionThermoregulation),
				StartValue = m_model.IsAutomaticThermoregulation
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnAutoThermoChanged);
		}
		/// <summary>
		/// Set the correct navigation to SilentMode
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void _Handle_SilentMode_Click(object sender, EventArgs eventArgs)
		{
			var myIntent = SettingsSwitchActivity.IntentFor(this, new SettingsSwitchActivity.SwitchIntentParameters
			{
				PageTitle = this.GetString(Resource.String.SilentMode),
				Title = this.GetString(Resource.String.SilentMode),
				Description = this.GetString(Resource.String.DescriptionSilentMode),
				StartValue = m_model.IsQuiet
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnSilentModeChanged);
		}
		/// <summary>
		/// Set the correct navigation to HybridMode
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void _Handle_HybridMode_Click(object sender, EventArgs eventArgs)
		{
			// Each hybrid mode option becomes a radio item, and the current HybridMode is
			// preselected. The chosen item comes back as an int through _OnHybridModeChanged.
			var list = m_model.HybridModeOptions.Value.Select(x => new RadioButtonActivity.Item(x)).ToList();
			var myIntent = RadioButtonActivity.IntentFor(this, new RadioButtonActivity.RadioButtonIntentParameters
			{
				PageTitle = this.GetString(Resource.String.HybridModeOn),
				Header = string.Empty,
				Items = list,
				SelectedItem = m_model.HybridMode,
				AccessibilityPrefix = "hyb-mode-"
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnHybridModeChanged);
		}
		private void _Handle_VmcImmediateBoostMode_Click(object sender, EventArgs e)
		{
			var myIntent = SettingsSwitchActivity.IntentFor(this, new SettingsSwitchActivity.SwitchIntentParameters
			{
				PageTitle = this.GetString(Resource.String.ImmediateBoost),
				Title = this.GetString(Resource.String.VmcImmediateBoostTitle),
				Description = this.GetString(Resource.String.VmcImmediateBoostDescription),
				StartValue = m_model.IsVmcImmediateBoostOn
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnVmcImmBoostChanged);
		}
		private void _Handle_VmcBoostMode_Click(object sender, EventArgs e)
		{
			var myIntent = SettingsSwitchActivity.IntentFor(this, new SettingsSwitchActivity.SwitchIntentParameters
			{
				PageTitle = this.GetString(Resource.String.BoostMode),
				Title = this.GetString(Resource.String.VmcBoostModeTitle),
				Description = this.GetString(Resource.String.VmcBoostModeDescription),
				StartValue = m_model.IsVmcBoostModeOn
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnVmcBoostChanged);
		}
		private void _Handle_VmcHumidity_Click(object sender, EventArgs e)
		{
			var myIntent = SettingsSeekbarActivity.IntentFor(this, new SettingsSeekbarActivity.SeekbarIntentParams
			{
				PageTitle = this.GetString(Resource.String.Humidity),
				Title = this.GetString(Resource.String.VmcHumidityTitle),
				Description = this.GetString(Resource.String.VmcHumidityDescription),
				SliderTitle = this.GetString(Resource.String.Humidity),
				StartValue = (int)m_model.VmcHumidity.Value,
				MaxValue = (int)m_model.VmcHumidityRange.Value.UpperBound,
				MinValue = (int)m_model.VmcHumidityRange.Value.LowerBound,
				StepValue = 1,
				Decimals = 0,
				Unit = " %"
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnVmcHumidityChanged);
		}
		private void _Handle_VmcCov_Click(object sender, EventArgs e)
		{
			var myIntent = SettingsSeekbarActivity.IntentFor(this, new SettingsSeekbarActivity.SeekbarIntentParams
			{
				PageTitle = this.GetString(Resource.String.CovTitle),
				Title = this.GetString(Resource.String.VmcCovTitle),
				Description = this.GetString(Resource.String.VmcCovDescription),
				SliderTitle = this.GetString(Resource.String.CovTitle),
				StartValue = (int)m_model.VmcCov.Value,
				MaxValue = (int)m_model.VmcCovRange.Value.UpperBound,
				MinValue = (int)m_model.VmcCovRange.Value.LowerBound,
				StepValue = 1,
				Decimals = 0,
				Unit = " ppm"
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnVmcCovChanged);
		}
		private void _Handle_ResetStatistics_Click(object sender, EventArgs e)
		{
			ResetStatisticsActivity.StartMe(this);
		}
		private void _Handle_SendErrorReport_Click(object sender, EventArgs e)
		{
			SendErrorReportActivity.StartMe(this);
		}
		private void _Handle_LytAdvancedSettings_Click(object sender, EventArgs e)
		{
			// In demo mode the advanced settings screen is replaced by an info dialog and nothing
			// is opened.
			if (AppState._.DemoMode)
			{
				MessageBox._.ShowInfo(this, GetText(Resource.String.DemoFunctionNotAvailable), GetText(Resource.String.DemoMode), GetString(Resource.String.Close), null);
				return;
			}
			StartActivity(typeof(RaldetraAdvancedSettingsListActivity));
		}
		private void _Handle_LytErrorHistory_Click(object sender, EventArgs e)
		{
			ErrorHistoryActivity.StartMe(this);
		}
		/// <summary>
		/// Open the desired temperature setting for the virtual zones with flow offset temperature op mode
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void LytVirtualZonesSettings_Click(object sender, EventArgs e)
		{
			// Guard for taps while virtual zones are absent, even though _UpdateHasVirtualZones
			// hides this row in that case.
			if (!m_model.HasVirtualZones)
			{
				return;
			}
			var gatewayId = AppState._.CurrentGatewayId;

			// Same filter as _UpdateHasVirtualZones: non-hidden zones of the current gateway in
			// flow offset temperature mode. One match opens its editor directly, none does
			// nothing, and several open the zone list in ChangeVirtTemp mode.
			var zones = Database._.Zones.Where(gatewayId).Where(x => !x.IsHidden && VirtualZonesHelper._.IsOpModeFlowOffsetTemp(gatewayId, x.ZoneNumber));
			if (zones.Count() == 1)
			{//Open change desired temp for the only virtual zone with flow offset temp op mode
				DesiredVirtualTemperatureActivity.StartMe(this, zones.First().ZoneNumber);
			}
			else if (zones.Count() == 0)
			{
				// Do nothing
			}
			else
			{//Open the list that shows all the zones witf OpMode FlowOffsetTemp ad lets the user change desired temp for a selected zone
				ZoneListActivity.StartMe(this, ZoneListActivity.eZoneList.ChangeVirtTemp);
			}
		}
		/// <summary>
		/// Open ZoneListActivity for managing the virtual Zones
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void LytVirtualZonesManagement_Click(object sender, EventArgs e)
		{
			if (!m_model.HasVirtualZones)
			{
				return;
			}
			ZoneListActivity.StartMe(this, ZoneListActivity.eZoneList.ManageVirtZones);
		}

		void LytAutoThermoTempSettings_Click(object sender, System.EventArgs e)
		{
			// Returns early unless the model currently allows the automatic thermoregulation
			// temperature row.
			if (!this.m_model.ShowAutoThermoTemp)
				return;
			// All zones of the current gateway are counted, hidden ones included. Exactly one
			// opens its editor directly; any other count, including 0, opens the zone list in
			// ChangeAutoThermoTemp mode.
			var zones = Database._.Zones.Where(AppState._.CurrentGatewayId);
			if (zones.Count() == 1)
			{ //Open change desired temp for the only real zone
				DesiredAutoThermoTempActivity.StartMe(this,zones.First().ZoneNumber);
			}
			else
			{//Open the zone list for the real zone's temperature set
				ZoneListActivity.StartMe(this, ZoneListActivity.eZoneList.ChangeAutoThermoTemp);
			}
		}

		private void _Handle_PlantPosition_Click(object sender, EventArgs eventArgs)
		{
			var appState = AppState._;
			// In demo mode the tap is ignored silently, unlike the advanced settings row, which
			// shows a message.
			if (appState.DemoMode)
			{
				return;
			}
			// With Google Play Services available, the map-based location editor opens for the
			// current gateway; otherwise the name-based editor is used.
			var hasGooglePlayServices = GooglePlayServicesHelper._.IsGooglePlayServicesAvailable();
			if (hasGooglePlayServices)
			{
				EditGmapsLocationActivity.StartMe(this, false, appState.CurrentGatewayId, false, false, 0);
			}
			else
			{
				EditGeonamesLocationActivity.StartMe(this, false, appState.CurrentGatewayId);
			}
		}
		void _Handle_BufferMode_Click(object sender, EventArgs e)
		{
			// Null buffer mode options are treated as an empty list, so the radio editor opens
			// with no items instead of failing on the Select.
			var list = (m_model.BufferModeOptions.Value ?? Enumerable.Empty<KeyValuePair<int, string>>()).Select(x => new RadioButtonActivity.Item(x)).ToList();
			var myIntent = RadioButtonActivity.IntentFor(this, new RadioButtonActivity.RadioButtonIntentParameters
			{
				PageTitle = this.GetString(Resource.String.BufferMode),
				Header = string.Empty,
				Items = list,
				SelectedItem = m_model.BufferMode
			});
			ActivityHelper.MyStartActivityForResult(this, myIntent, _OnBufferModeChanged);
		}
		void _Handle_ErrorNotificationSettings_Click(object sender, EventArgs e)
		{
			ErrorNotificationSettingsActivity.StartMe(this);
		}

		#endregion
		/// <summary>
		/// Called by the model for every property change. The view update is marshalled to the UI
		/// thread, while the message box helper is called on the thread that raised the change and
		/// decides from the property name whether to show a message.
		/// </summary>
		public void OnPropertyChanged(VwModel sender, string propertyName)
		{
			this.RunOnUiThreadIfRequired(() => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
			MessageBoxHelper.EventuallyShowMessage(MessageBox._, this, sender, propertyName);
		}
		#region Nested Types

		/// <summary>
		/// Chooses which status card _UpdateStateCards and _UpdateStateCardsVisibility act on; its
		/// four values match the four cases handled there.
		/// </summary>
		private enum eStateTypes
		{
			Resistor,
			Flame,
			HeatingPump,
			Vmc
		}

		#endregion
	}
}
