/*
 * Shows the home page for the current gateway and zone. When the view is created, it inflates the
 * layout, refreshes the view model, picks the Galileo or Galevo layout variant and adds the
 * temperature indicators and toolbars as child fragments in one transaction, wiring their click
 * events. While the page is started, it listens to database and current-zone events. Each event
 * refreshes the view model and then calls _RefreshUI on the UI thread, which copies view-model
 * values into the widgets. User actions pass through confirmation dialogs or result activities
 * before _ExecuteCommand checks the command and enqueues an async operation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Derogation;
using BrineNex.Mobile.Presentation.Home;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
	/// <summary>
	/// Its persisted state is MyState. Through IBarCommandHandler it reacts to the bar's reload
	/// command.
	/// </summary>
	public class HomePageFragment : PageFragmentBase<HomePageFragment.MyState>, IBarCommandHandler
	{
		#region Nested types

		/// <summary>
		/// State object kept by the page base for this fragment. It holds the handle passed to the
		/// deroga activities and the marker that decides whether the indicator animation must
		/// restart.
		/// </summary>
		public class MyState
		{
			/// <summary>
			/// Set in _ManageDeroga. It is cast to string and put in the intent extras so the
			/// launched activity can look up the wizard data.
			/// </summary>
			public TempDataRegistry.Handle<DerogaWizardData> DerogaWizardDataHandle { get; set; }

			/// <summary>
			/// QUANDO LO STATO = HOLIDAY    ---->  HOL-<date_ticks>
			/// QUANDO LO STATO = DEROGA     ---->  DER-<date_ticks>
			/// QUANDO LO STATO = NULLO      ---->  EMPTY
			/// <para />
			/// la variabile serve per capire se r iniziato un holiday o una deroga in laso di rotazione
			/// </summary>
			public string DerogaOrHolidayState { get; set; }
		}

		#endregion

		#region Variables

		[Inject] public IDatabase Database { get; set; }
		/// <summary>
		/// _RefreshUI only reads this view model, so callers that need fresh values call
		/// ViewModel.Refresh first.
		/// </summary>
		[Inject] public IHomeViewModel ViewModel { get; set; }
		[Inject] public IAsyncOperationQueue OperationQueue { get; set; }

		/// <summary>
		/// The single and double CH indicators share one container; _RefreshUI shows one and hides
		/// the other depending on whether a desired temperature exists.
		/// </summary>
		private DoubleTempIndicatorFragment m_chTempDouble;
		private TempIndicatorFragment m_chTemp;
		/// <summary>
		/// The DHW pair works the same way, keyed on whether a storage temperature exists.
		/// </summary>
		private DoubleTempIndicatorFragment m_dhwTempDouble;
		private TempIndicatorFragment m_dhwTemp;
		private ModeToolbarFragment2 m_plantModeToolbar;
		private AutoManuToolbarFragment m_zoneAutoManuToolbar;
		/// <summary>
		/// One indicator serves both holiday and deroga; _RefreshUI picks which of them it shows.
		/// </summary>
		private RelativeLayout m_expiresOnIndicator;
		private TextView m_expiresOnPromptTextView, m_expiresOnTextView;
		private ImageView m_circleIndicator;
		/// <summary>
		/// Started on the circle indicator only when the holiday or deroga marker changes, and
		/// cleared by _HideExpiresOnIndicator.
		/// </summary>
		private Animation m_animDeroga;
		/// <summary>
		/// Reset in _DoCreateView, so the first OnStart after each new view runs one refresh.
		/// </summary>
		private bool m_runOnce;
		private ImageView m_imgBoost, m_imgSilence;
		/// <summary>
		/// True while a zone-mode confirmation dialog is open. _RefreshUI returns early so database
		/// events can't overwrite the toolbar before the user answers.
		/// </summary>
		private bool m_pauseRefreshUI;

		#endregion

		#region Public methods

		/// <summary>
		/// Il refresh verra eseguito al primo OnStart
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();

			// Only the first start after view creation refreshes here. Later starts rely on the
			// refresh in _DoStartFragment.
			if (!m_runOnce)  // se e? la prima volta faccio un Refresh
			{
				m_runOnce = true;

				_RefreshUI();
			}
		}

		/// <summary>
		/// Always returns true; the reload itself is handled in IBarCommandHandler.OnCommand.
		/// </summary>
		public override bool SupportsReloadData
		{
			get { return true; }
		}

		#endregion

		#region Protected methods

		protected override View _DoCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Cleared so the next OnStart refreshes the newly created widgets.
			m_runOnce = false;

			// attachToRoot is false; the inflated view is returned to the caller instead of being
			// added to the container here.
			RootView = inflater.Inflate(Resource.Layout.homepage, container, false);

			// ATTENZIONE !!!!!!!!
			// Se il carico ? galileo non visualizzo la fragment inferiore gestita da layout con peso (weight) esclusivo e non posso
			// mostrare ne? nascondere lo stesso con la FragmentTransaction

			// Do not move this line
			ViewModel.Refresh();

			// The view model must already be refreshed here because DhwDisabled chooses the
			// layout. Both cases drop the bottom DHW panel.
			if (AppState.Value.IsGalileo || ViewModel.DhwDisabled)
				_SetHomeForGalileo();
			else
				_SetHomeForGalevo();

			// All child fragments go into this single transaction and are committed together
			// below.
			var transaction = SupportFragmentManager.BeginTransaction();

			// Each child is added under a fixed tag into its container. The lambda removes this
			// page's handlers from a fragment passed to it, and the handlers are then subscribed
			// on the returned instance.
			m_chTempDouble = _SafeAddFragment(new DoubleTempIndicatorFragment(), "chTempDouble", transaction, Resource.Id.chIndicator,
				f => f.Click -= _Handle_ChTemp_Click);
			m_chTempDouble.Click += _Handle_ChTemp_Click;

			// Shares the chIndicator container with m_chTempDouble.
			m_chTemp = _SafeAddFragment(new TempIndicatorFragment(), "chTemp", transaction, Resource.Id.chIndicator,
				f => f.Click -= _Handle_ChTemp_Click);
			m_chTemp.Click += _Handle_ChTemp_Click;

			m_dhwTempDouble = _SafeAddFragment(new DoubleTempIndicatorFragment(), "dhwTempDouble", transaction, Resource.Id.dhwIndicator,
				f => f.Click -= _Handle_DhwTemp_Click);
			m_dhwTempDouble.Click += _Handle_DhwTemp_Click;

			m_dhwTemp = _SafeAddFragment(new TempIndicatorFragment(), "dhwTemp", transaction, Resource.Id.dhwIndicator,
				f => f.Click -= _Handle_DhwTemp_Click);
			m_dhwTemp.Click += _Handle_DhwTemp_Click;

			// The toolbar receives the negation of IsGalileo when it is created.
			m_plantModeToolbar = _SafeAddFragment(ModeToolbarFragment2.NewInstance(!AppState.Value.IsGalileo), "plantModeToolbar", transaction,
				Resource.Id.plantModeToolbar, f =>
				{
					f.HolidayClick -= _Handle_Holiday_Click;
					f.OffClick -= _Handle_TurnOff_Click;
					f.ModeClick -= _Handle_PlantMode_Click;
				});
			m_plantModeToolbar.HolidayClick += _Handle_Holiday_Click;
			m_plantModeToolbar.OffClick += _Handle_TurnOff_Click;
			m_plantModeToolbar.ModeClick += _Handle_PlantMode_Click;

			m_zoneAutoManuToolbar = _SafeAddFragment(new AutoManuToolbarFragment(), "zoneAutoManuToolbar", transaction,
				Resource.Id.zoneAutoManuToolbar, f =>
				{
					f.AutoConfigurationClick -= _Handle_AutoConfiguration_Click;
					f.AutoClick -= _Handle_ZoneAuto_Click;
					f.ManualClick -= _Handle_ZoneManual_Click;
				});
			m_zoneAutoManuToolbar.AutoConfigurationClick += _Handle_AutoConfiguration_Click;
			m_zoneAutoManuToolbar.AutoClick += _Handle_ZoneAuto_Click;
			m_zoneAutoManuToolbar.ManualClick += _Handle_ZoneManual_Click;

			transaction.Commit();

			// Looked up after inflation; tapping this indicator opens either the holiday editor or
			// the deroga flow, see _Handle_ExpiresOn_Click.
			m_expiresOnIndicator = FindViewById<RelativeLayout>(Resource.Id.expiresOnIndicator);
			m_expiresOnIndicator.Click += _Handle_ExpiresOn_Click;
			m_expiresOnPromptTextView = FindViewById<TextView>(Resource.Id.expiresOnPrompt);
			m_expiresOnTextView = FindViewById<TextView>(Resource.Id.expiresOnText);

			m_circleIndicator = FindViewById<ImageView>(Resource.Id.circleIndicator);
			m_imgBoost = FindViewById<ImageView>(Resource.Id.imgBoost);
			m_imgSilence = FindViewById<ImageView>(Resource.Id.imgSilence);

			// Loaded once and reused for every holiday or deroga start.
			m_animDeroga = AnimationUtils.LoadAnimation(Activity, Resource.Animation.deroga);

			FontManager.Current.SetTypeface(m_expiresOnPromptTextView);
			FontManager.Current.SetTypeface(m_expiresOnTextView);

			return RootView;
		}

		/// <summary>
		/// Subscribes to database and zone events, shows the default bar if the activity offers
		/// one, then refreshes. The database handlers may run on another thread and marshal their
		/// work with RunOnUiThread.
		/// </summary>
		protected override async void _DoStartFragment(Bundle bundle, bool swipeOccurred)
		{
			// Aggancio gli eventi
			Database.EntityChanged += _Handle_Database_EntityChanged;
			Database.EntityAdded += _Handle_Database_EntityAdded;
			Database.EntityRemoved += _Handle_Database_EntityRemoved;
			AppState.Value.CurrentZoneChanged += _Handle_AppState_CurrentZoneChanged;

			var bm = Activity as IBarManager;
			if (bm != null)
				bm.ShowDefaultBar();

			// With swipeOccurred true, the refresh waits 500 ms; with false, Task.Delay(0)
			// completes at once.
			int delay = swipeOccurred ? 500 : 0;
			await System.Threading.Tasks.Task.Delay(delay);

			ViewModel.Refresh();
			_RefreshUI();
		}

		/// <summary>
		/// Must remove exactly the handlers added in _DoStartFragment so a stopped page is not
		/// refreshed by database or zone events.
		/// </summary>
		protected override void _DoStopFragment()
		{
			// Sgancio gli eventi
			Database.EntityChanged -= _Handle_Database_EntityChanged;
			Database.EntityAdded -= _Handle_Database_EntityAdded;
			Database.EntityRemoved -= _Handle_Database_EntityRemoved;
			AppState.Value.CurrentZoneChanged -= _Handle_AppState_CurrentZoneChanged;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Accepts only ChangeAutomaticFunction. A disabled command just refreshes the UI.
		/// Otherwise the toggle is reset to the view model value and a confirmation runs the
		/// command.
		/// </summary>
		private void _ExecuteChangeAutoFunctionIfConfirmed(eHomeCmdId cmdId)
		{
			Check.That<PreCondition>().WithId("150417144232").IsTrue(cmdId == eHomeCmdId.ChangeAutomaticFunction);

			if (!ViewModel.Commands[cmdId].IsEnabled())
			{
				_RefreshUI();
				return;
			}

			// visualizza l'avviso di scorretto funzionamento del sistema solare e scaldante
			m_zoneAutoManuToolbar.SetAutomaticConfigurationMode(ViewModel.AutomaticThermoregulation);
			// The message depends on the current setting: if automatic thermoregulation is on, the
			// "enabled" text is shown.
			if (ViewModel.AutomaticThermoregulation)
			{
				MessageBox.Value.ShowConfirm(Activity, Resources.GetString(Resource.String.dialogAutomaticThermoregulationEnabled), () => _ExecuteCommand(eHomeCmdId.ChangeAutomaticFunction));
			}
			else
			{
				MessageBox.Value.ShowConfirm(Activity, Resources.GetString(Resource.String.dialogAutomaticThermoregulationDisabled), () => _ExecuteCommand(eHomeCmdId.ChangeAutomaticFunction));
			}
		}

		/// <summary>
		/// Accepts only the five plant-mode commands. The guards run in order: command enabled,
		/// then the Galileo block, then the decision whether to confirm.
		/// </summary>
		private void _ExecuteChangePlantModeCommandIfConfirmed(eHomeCmdId cmdId)
		{
			Check.That<PreCondition>().WithId("710201000259").IsTrue(cmdId == eHomeCmdId.ChangePlantModeToWinter || cmdId == eHomeCmdId.ChangePlantModeToAutomatic || cmdId == eHomeCmdId.ChangePlantModeToOFF || cmdId == eHomeCmdId.ChangePlantModeToSummer || cmdId == eHomeCmdId.ChangePlantModeToMid);

			if(!ViewModel.Commands[cmdId].IsEnabled())
			{
				_RefreshUI();
				return;
			}

			if (AppState.Value.IsGalileo)
			{
				_RefreshUI();
				MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.commandeNotAllowedForZoneMan));
				return;
			}

			string confirmMessage;
			bool askConfirm;

			// Test sul necessario mostrare o meno la conferma
			switch (cmdId)
			{
				case eHomeCmdId.ChangePlantModeToWinter:
					confirmMessage = Resources.GetString(Resource.String.plantMode_WinterConfirm);
					// Confirmation is needed only if the plant is not already in the target mode.
					// The same rule applies in each case below.
					askConfirm = ViewModel.PlantMode.Value != ePlantMode.Winter;
					break;

				case eHomeCmdId.ChangePlantModeToSummer:
					confirmMessage = Resources.GetString(Resource.String.plantMode_SummerConfirm);
					askConfirm = ViewModel.PlantMode.Value != ePlantMode.Summer;
					break;

				case eHomeCmdId.ChangePlantModeToOFF:
					confirmMessage = Resources.GetString(Resource.String.plantMode_OffConfirm);
					askConfirm = ViewModel.PlantMode.Value != ePlantMode.Off;
					break;

				case eHomeCmdId.ChangePlantModeToAutomatic:
					confirmMessage = Resources.GetString(Resource.String.plantMode_AutomaticConfirm);
					askConfirm = ViewModel.PlantMode.Value != ePlantMode.Automatic;
					break;

				case eHomeCmdId.ChangePlantModeToMid:
					confirmMessage = Resources.GetString(Resource.String.plantMode_MidConfirm);
					askConfirm = ViewModel.PlantMode.Value != ePlantMode.Mid;
					break;

				default:
					throw new ArgumentOutOfRangeException("cmdId");
			}

			// An active holiday always forces confirmation. For example, choosing Winter while
			// already in Winter with a holiday on gives false from the switch, then true here.
			askConfirm = askConfirm || ViewModel.HolidayEnabled;

			// callBack sul Si
			if (askConfirm) MessageBox.Value.ShowConfirm(Activity, confirmMessage, () => _ExecuteCommand(cmdId), () => m_plantModeToolbar.SetMode(ViewModel.PlantMode.Value, ViewModel.HolidayEnabled));
			else m_plantModeToolbar.SetMode(ViewModel.PlantMode.Value, ViewModel.HolidayEnabled);
		}

		/// <summary>
		/// Pushes the view model's current values into every widget without reloading them. It does
		/// nothing while m_pauseRefreshUI is set.
		/// </summary>
		private void _RefreshUI()
		{
			if (m_pauseRefreshUI) return;

			// Any blocking error disables the plant-mode buttons.
			_EnableDisablePlantModeButtonGroup(!ViewModel.AnyBlockingError);
			m_zoneAutoManuToolbar.SetAutomaticConfigurationMode(ViewModel.AutomaticThermoregulation);

			m_plantModeToolbar.OutsideTemperatureVisible = ViewModel.OutsideTemperatureVisible;
			m_plantModeToolbar.OutsideTemperature = ViewModel.OutsideTemperature;
			m_plantModeToolbar.SetMode(ViewModel.PlantMode.Value, ViewModel.HolidayEnabled);

			// The top panel shows cooling or CH styling when the section is enabled, and gray when
			// it is not.
			if (ViewModel.ChOrCoolingSectionEnabled)
			{
				if (ViewModel.CoolingMode) _ShowCoolingSectionEnabled();
				else _ShowChSectionEnabled();
			}
			else _ShowChSectionDisabled();

			if (ViewModel.DhwSectionEnabled) _ShowDhwSectionEnabled();
			else _ShowDhwSectionDisabled();

			// CH / Cooling Temperature Indicator
			if (ViewModel.ChOrCoolingDesiredTemperature.HasValue)
			{
				m_chTempDouble.Animate(ViewModel.AnimateChOrCoolingTemperatureIndicator);
				m_chTempDouble.SetDesiredTemperature(ViewModel.ChOrCoolingDesiredTemperature.Value);
				m_chTempDouble.SetMeasuredTemperature(ViewModel.ChOrCoolingRoomTemperature);

				m_chTempDouble.ShowOrHide(true);
				m_chTemp.ShowOrHide(false);
			}
			else
			{
				m_chTemp.SetTemperature(ViewModel.ChOrCoolingRoomTemperature);
				m_chTemp.ShowOrHide(true);
				m_chTempDouble.ShowOrHide(false);
			}
			

			// Holiday takes precedence: if both holiday and deroga are enabled, only the holiday
			// expiry is shown.
			if (ViewModel.HolidayEnabled) _SetHolidayIndicator(ViewModel.HolidayExpiresOn);
			else if (ViewModel.DerogaEnabled) _SetDerogaIndicator(ViewModel.DerogaExpiresOn);
			else _HideExpiresOnIndicator();

			// Domestic hot water
			if (ViewModel.DhwStorageTemperature.HasValue)
			{
				m_dhwTempDouble.SetDesiredTemperature(ViewModel.DhwDesiredTemperature);
				m_dhwTempDouble.SetMeasuredTemperature(ViewModel.DhwStorageTemperature.Value);

				m_dhwTempDouble.ShowOrHide(true);
				m_dhwTemp.ShowOrHide(false);
			}
			else
			{
				m_dhwTemp.SetTemperature(ViewModel.DhwDesiredTemperature);
				m_dhwTemp.ShowOrHide(true);
				m_dhwTempDouble.ShowOrHide(false);
			}

			// Invisible rather than Gone keeps the icons' layout space reserved.
			m_imgBoost.Visibility = ViewModel.BoostEnabled ? ViewStates.Visible : ViewStates.Invisible;
			m_imgSilence.Visibility = ViewModel.QuietModeEnabled ? ViewStates.Visible : ViewStates.Invisible;
			m_zoneAutoManuToolbar.SetState(ViewModel.ZoneMode, ViewModel.CoolingMode);
		}

		/// <summary>
		/// A common path for every command. A disabled command returns silently, as does being
		/// offline outside demo mode (after a message) and lacking write access (after a message).
		/// Otherwise the operation is created and queued.
		/// </summary>
		private void _ExecuteCommand(eHomeCmdId cmdId, params object[] args)
		{
			var cmd = (IHomeCommand) ViewModel.Commands[cmdId];
			if (!cmd.IsEnabled()) return;

			// In demo mode a missing internet connection does not stop the command.
			if (!ConnectivityChecker.IsInternetReachable())
			{
				// FALLBACK IN LOCAL MODE !!! WEBSITE FAIL => EXIT IF DERIVED FROM CONN ISSUE !!
				if (!AppState.Value.DemoMode)
				{
					MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.webSiteError));
					return;
				}
			}

			if (cmd.RequiresWriteAccess && !ViewModel.WriteAccess)
			{
				MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.commandUnavailableGuestUser));
				return;
			}

			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			// Caller arguments stay first and the snapshot values follow. For example,
			// ChangeDhwTemperature with 48m gives 48m followed by the snapshot items.
			args = args.Concat(AppState.Value.TakeSnapshot().Enumerate()).ToArray();
			var op = cmd.CreateAsyncOperation(cancellationTokenSource.Token, args);

			OperationQueue.Enqueue(op);
		}

		/// <summary>
		/// When hidden, the bottom panel is Gone and the elements layout gets 130 pixels of bottom
		/// padding; showing it removes that padding.
		/// </summary>
		private void _ShowOrHideBottomPanel(bool show)
		{
			if(show)
			{
				FindViewById<LinearLayout>(Resource.Id.bottomIndicator).Visibility = ViewStates.Visible;
				FindViewById<LinearLayout>(Resource.Id.elementi).SetPadding(0, 0, 0, 0);
			}
			else
			{
				FindViewById<LinearLayout>(Resource.Id.bottomIndicator).Visibility = ViewStates.Gone;
				FindViewById<LinearLayout>(Resource.Id.elementi).SetPadding(0, 0, 0, 130);
			}
		}

		/// <summary>
		/// Enables the three zone buttons that _ShowChSectionDisabled turns off.
		/// </summary>
		private void _ShowChSectionEnabled()
		{
			_SetTopPanelBackground("red_gradient");
			_SetTopPanelIcon("icon_thermo");

			FindViewById<ToggleButton>(Resource.Id.autoConfigurationBtn).Enabled =true;
			FindViewById<RadioButton>(Resource.Id.zoneModeTurningBtn).Enabled = true;
			FindViewById<RadioButton>(Resource.Id.zoneModeTimeprogBtn).Enabled =true;
		}

		/// <summary>
		/// Same as the CH variant but with cooling drawables.
		/// </summary>
		private void _ShowCoolingSectionEnabled()
		{
			_SetTopPanelBackground("cool_gradient");
			_SetTopPanelIcon("icon_cool");

			FindViewById<ToggleButton>(Resource.Id.autoConfigurationBtn).Enabled = true;
			FindViewById<RadioButton>(Resource.Id.zoneModeTurningBtn).Enabled = true;
			FindViewById<RadioButton>(Resource.Id.zoneModeTimeprogBtn).Enabled = true;
		}

		private void _ShowDhwSectionEnabled()
		{
			// The drawable is resolved by name at runtime in the app package.
			FindViewById<LinearLayout>(Resource.Id.bottomIndicator).SetBackgroundResource(Resources.GetIdentifier("blue_gradient", "drawable", Activity.PackageName));
		}

		/// <summary>
		/// Only the top background turns gray; the top icon keeps its last value.
		/// </summary>
		private void _ShowChSectionDisabled()
		{
			FindViewById<LinearLayout>(Resource.Id.homeIndicator).SetBackgroundResource(Resources.GetIdentifier("gray_gradient", "drawable", Activity.PackageName));

			FindViewById<ToggleButton>(Resource.Id.autoConfigurationBtn).Enabled = false;
			FindViewById<RadioButton>(Resource.Id.zoneModeTurningBtn).Enabled = false;
			FindViewById<RadioButton>(Resource.Id.zoneModeTimeprogBtn).Enabled = false;
		}

		private void _ShowDhwSectionDisabled()
		{
			FindViewById<LinearLayout>(Resource.Id.bottomIndicator).SetBackgroundResource(Resources.GetIdentifier("gray_gradient", "drawable", Activity.PackageName));
		}

		/// <summary>
		/// Each lookup may return null, and a missing button is skipped.
		/// </summary>
		private void _EnableDisablePlantModeButtonGroup(bool enable)
		{
			var radioBtn = FindViewById<RadioButton>(Resource.Id.manualModeBtn);
			if (radioBtn != null) radioBtn.Enabled = enable;

			radioBtn = FindViewById<RadioButton>(Resource.Id.offModeBtn);
			if (radioBtn != null) radioBtn.Enabled = enable;

			radioBtn = FindViewById<RadioButton>(Resource.Id.timeChronosModeBtn);
			if (radioBtn != null) radioBtn.Enabled = enable;
		}

		/// <summary>
		/// Shows the day and the month name in SystemCulture, capitalized. The animation restarts
		/// only when the "HOL-" marker differs from the stored one.
		/// </summary>
		private void _SetHolidayIndicator(DateTime expiresOn)
		{
			if (m_expiresOnIndicator != null)
			{
				m_expiresOnTextView.Text = expiresOn.ToString("dd") + " " + expiresOn.ToString("MMM", SystemCulture.Current).Capitalize();
				m_expiresOnTextView.SetTextSize(ComplexUnitType.Dip, 16);
				m_expiresOnPromptTextView.Text = Resources.GetString(Resource.String.holiday_expiresOn);

				m_expiresOnIndicator.Visibility = ViewStates.Visible;

				string newState = "HOL-" + expiresOn.Ticks;
				// The marker lives in the persisted state, so repeated refreshes or re-created
				// views with the same expiry do not restart the animation.
				if (!newState.Equals(_State.DerogaOrHolidayState))
				{
					_State.DerogaOrHolidayState = newState;
					m_circleIndicator.StartAnimation(m_animDeroga);
				}
			}
		}

		/// <summary>
		/// For Galileo, the time is hidden and the "always" prompt is shown. Otherwise the expiry
		/// time is shown as HH:mm. The "DER-" marker controls the animation the same way as for
		/// holiday.
		/// </summary>
		private void _SetDerogaIndicator(DateTime expiresOn)
		{
			if (m_expiresOnIndicator != null)
			{
				bool oneLine = AppState.Value.IsGalileo;
				// The prompt's single-line setting is the opposite of IsGalileo.
				m_expiresOnPromptTextView.SetSingleLine(!oneLine);
	
				m_expiresOnIndicator.Visibility = ViewStates.Visible;
				if (oneLine)
				{
					m_expiresOnTextView.Visibility = ViewStates.Gone;
					m_expiresOnPromptTextView.Text = Resources.GetString(Resource.String.deroga_always);
				}
				else
				{
					m_expiresOnTextView.Text = expiresOn.ToString("HH:mm");
					m_expiresOnPromptTextView.Text = Resources.GetString(Resource.String.deroga_expiresOn);
				}

				m_expiresOnTextView.SetTextSize(ComplexUnitType.Dip, 20);

				// The marker is "DER-" followed by the expiry's decimal Ticks, so a changed expiry
				// also counts as a new deroga.
				string newState = "DER-" + expiresOn.Ticks; 
				if (!newState.Equals(_State.DerogaOrHolidayState))
				{
					_State.DerogaOrHolidayState = newState;
					m_circleIndicator.StartAnimation(m_animDeroga);
				}
			}
		}

		/// <summary>
		/// Clearing the marker ensures that the next holiday or deroga starts the animation again.
		/// </summary>
		private void _HideExpiresOnIndicator()
		{
			m_expiresOnIndicator.Visibility = ViewStates.Invisible;
			m_circleIndicator.ClearAnimation();
			_State.DerogaOrHolidayState = string.Empty;
		}

		/// <summary>
		/// The drawable id is looked up by resource name in the app package.
		/// </summary>
		private void _SetTopPanelBackground(string resourceName)
		{
			FindViewById<LinearLayout>(Resource.Id.homeIndicator).SetBackgroundResource(Resources.GetIdentifier(resourceName, "drawable", Activity.PackageName));
		}

		private void _SetTopPanelIcon(string imageName)
		{
			FindViewById<ImageView>(Resource.Id.imgStateIcon).SetImageResource(Resources.GetIdentifier(imageName, "drawable", Activity.PackageName));
		}

		/// <summary>
		/// Differs from _SetHomeForGalevo only in hiding the bottom panel.
		/// </summary>
		private void _SetHomeForGalileo()
		{
			_ShowOrHideBottomPanel(false);
			_SetTopPanelBackground("red_gradient");
			_SetTopPanelIcon("icon_thermo");
		}

		private void _SetHomeForGalevo()
		{
			_ShowOrHideBottomPanel(true);
			_SetTopPanelBackground("red_gradient");
			_SetTopPanelIcon("icon_thermo");
		}

		/// <summary>
		/// Builds wizard data, prefilled from the zone's active deroga if there is one, and
		/// registers it so an activity can reach it through the handle. The zone mode then picks
		/// the activity: Turning opens the temperature one, Auto the time one, Timeprog nothing.
		/// Other values throw.
		/// </summary>
		private void _ManageDeroga()
		{
			var wizardData = new DerogaWizardData();

			// Se r presente o no una deroga in atto lo chaeck viene fatto nelle CA
			var zoneData = Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);
			// Without an active deroga, the wizard data stays as newly constructed.
			if(zoneData.Deroga.Enabled)
			{
				wizardData.ExpireOn = zoneData.Deroga.ExpiresOn;
				wizardData.Temperature = (double) zoneData.Deroga.Temperature;
			}
			// Stored in state before the intent is built, because the intent carries the handle's
			// string form.
			_State.DerogaWizardDataHandle = TempDataRegistry.Register(wizardData, true);

			Intent intent;
			switch (ViewModel.ZoneMode)
			{
				case eZoneModeBtnGroupValue.Turning:
					intent = new Intent(Activity, typeof(DerogaTempActivity));
					intent.PutExtra("DerogaWizardData", (string)_State.DerogaWizardDataHandle);
					// Only the temperature activity receives the cooling flag.
					intent.PutExtra("isCooling", (bool)ViewModel.CoolingMode);
					break;

				case eZoneModeBtnGroupValue.Timeprog:
					intent = null;
					break;

				case eZoneModeBtnGroupValue.Auto:
					intent = new Intent(Activity, typeof(DerogaTimeActivity));
					intent.PutExtra("DerogaWizardData", (string)_State.DerogaWizardDataHandle);
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			if (intent != null) StartActivity(intent);
		}

		#endregion

		#region HandleEvents

		/// <summary>
		/// Delegates to the confirm helper, which requires this exact command id.
		/// </summary>
		private void _Handle_AutoConfiguration_Click(object sender, EventArgs e)
		{
			_ExecuteChangeAutoFunctionIfConfirmed(eHomeCmdId.ChangeAutomaticFunction);
		}

		private void _Handle_TurnOff_Click(object sender, EventArgs e)
		{
			// Galileo is rejected here before the plant-mode helper, which checks it again.
			if (AppState.Value.IsGalileo)
			{
				_RefreshUI();
				MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.commandeNotAllowedForZoneMan));
				return;
			}

			_ExecuteChangePlantModeCommandIfConfirmed(eHomeCmdId.ChangePlantModeToOFF);
		}

		/// <summary>
		/// Refreshes the view model on the raising thread and then updates the widgets on the UI
		/// thread.
		/// </summary>
		private void _Handle_AppState_CurrentZoneChanged(object sender, EventArgs e)
		{
			ViewModel.Refresh();
			Activity.RunOnUiThread(_RefreshUI);
		}

		private void _Handle_ZoneManual_Click(object sender, EventArgs e)
		{
			// In Timeprog the click does nothing. Otherwise refreshes pause until the dialog
			// closes, and both answers resume, which runs one refresh to fix the toolbar.
			if(ViewModel.ZoneMode != eZoneModeBtnGroupValue.Timeprog)
			{
				_PauseRefreshUI();
				MessageBox.Value.ShowConfirm(Activity, Resources.GetString(Resource.String.dialogManuallyModeConfirm), 
					() =>
					{
						_ExecuteCommand(eHomeCmdId.SetZoneManual);
						_ResumeRefreshUI();
					},
					_ResumeRefreshUI);
			}
		}
		/// <summary>
		/// A click while already in Auto opens the deroga flow (except for Galileo). Timeprog or
		/// None asks to switch to automatic. Turning does nothing.
		/// </summary>
		private void _Handle_ZoneAuto_Click(object sender, EventArgs eventArgs)
		{
			if(ViewModel.ZoneMode == eZoneModeBtnGroupValue.Auto)
			{
				// Remote control - Gestione deroga -- LANCIO FULLSCREEEN ACTIVITY
				if (AppState.Value.IsGalileo) return;
				_ManageDeroga();
			}
			else if (ViewModel.ZoneMode == eZoneModeBtnGroupValue.Timeprog || ViewModel.ZoneMode== eZoneModeBtnGroupValue.None)
			{
				_PauseRefreshUI();
				MessageBox.Value.ShowConfirm(Activity, Resources.GetString(Resource.String.dialogAutoModeConfirm), 
					() =>
					{
						_ExecuteCommand(eHomeCmdId.SetZoneAutomatic);
						_ResumeRefreshUI();
					},
					_ResumeRefreshUI);
            }
		}

		/// <summary>
		/// With a holiday active, this opens the holiday editor. Otherwise, if the CH or cooling
		/// section is enabled, it starts the deroga flow.
		/// </summary>
		private void _Handle_ExpiresOn_Click(object sender, EventArgs e)
		{
			if(ViewModel.HolidayEnabled)
			{
				Action<Result, Intent, Activity> callback = (result, data, activity) =>
				{
					if (result == Result.Ok)
					{
						// A result that turns off the holiday wins over any date in the same
						// result.
						bool disabledHoliday = data.GetBooleanExtra("disabledHoliday", false);
						if(disabledHoliday)
						{
							_ExecuteCommand(eHomeCmdId.DisableHoliday);
							return;
						}

						// -1 is the missing-value default, asserted against. The value is decoded
						// with DateTime.FromBinary, so it must be in that binary form.
						long holidayTicks = data.GetLongExtra("holiday", -1L);
						Check.That<Assertion>().WithId("710201000300").IsTrue(holidayTicks != -1L);
						var endHolidayOn = DateTime.FromBinary(holidayTicks);

						_ExecuteCommand(eHomeCmdId.ChangeHoliday, endHolidayOn);
					}
				};

				_StartActivityForResult<HolidayActivity>(callback);
			}
			else if(ViewModel.ChOrCoolingSectionEnabled)
			{
				_ManageDeroga();
			}
		}

		private void _Handle_DhwTemp_Click(object sender, EventArgs e)
		{
			// Ignored when the DHW section or its command is disabled.
			if (!ViewModel.DhwSectionEnabled || !ViewModel.Commands[eHomeCmdId.ChangeDhwTemperature].IsEnabled())
				return;

			Action<Result, Intent, Activity> callback = (result, data, activity) =>
			{
				if (result == Result.Ok)
				{
					// Read as double with -1 as the missing-value sentinel, then converted to
					// decimal for the command.
					var newDhwTemp = (decimal)data.GetDoubleExtra("DhwComfortTemperature", -1d);
					Check.That<Assertion>().WithId("710201000301").IsTrue(newDhwTemp != -1);

					_ExecuteCommand(eHomeCmdId.ChangeDhwTemperature, newDhwTemp);
				}
			};
			_StartActivityForResult<DhwTempTuningActivity>(callback);
		}

		/// <summary>
		/// The action depends on the zone mode. None shows a notice, Turning opens the deroga flow
		/// (Galileo only gets a notice), Timeprog opens the manual temperature editor, and Auto
		/// does nothing.
		/// </summary>
		private void _Handle_ChTemp_Click(object sender, EventArgs e)
		{
			if (!ViewModel.ChOrCoolingSectionEnabled)
				return;

			switch (ViewModel.ZoneMode)
			{
				case eZoneModeBtnGroupValue.None:
					MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.tuningNotAllowed));
					break;

				case eZoneModeBtnGroupValue.Turning:
					if (AppState.Value.IsGalileo)
					{
						MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.tuningNotAllowedDueToDeroga));
					}
					else _ManageDeroga();
					break;

				case eZoneModeBtnGroupValue.Timeprog:
					Action<Result, Intent, Activity> callback = (result, data, activity) =>
					{
						if (result == Result.Ok)
						{
							var newManualChTemp = (decimal)data.GetDoubleExtra("ManualChTemp", -1d);
							Check.That<Assertion>().WithId("710201000302").IsTrue(newManualChTemp != -1);

							_ExecuteCommand(eHomeCmdId.ChangeChOrCoolingTemperature, newManualChTemp);
						}
					};
					_StartActivityForResult<ManualChTempTuningActivity>(callback);
					break;

				case eZoneModeBtnGroupValue.Auto:
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void _Handle_PlantMode_Click(object sender, EventArgs e)
		{
			// Galileo cannot change the plant mode; the refresh restores the toolbar the user
			// touched.
			if (AppState.Value.IsGalileo)
			{
				_RefreshUI();
				MessageBox.Value.ShowInfo(Activity, Resources.GetString(Resource.String.commandeNotAllowedForZoneMan));
				return;
			}

			SelectPlantModeFragment dialog = SelectPlantModeFragment.NewInstance(AppState.Value.CurrentGatewayId);
			// Each click creates a new dialog and subscribes to it.
			dialog.ModeSelected += _Handle_SelectPlantModeFragment_ModeSelected;
			dialog.Show(SupportFragmentManager, "selectZone");
		}

		/// <summary>
		/// Only the four listed modes map to commands; any other value is ignored.
		/// </summary>
		private void _Handle_SelectPlantModeFragment_ModeSelected(object sender, EventArgs<ePlantMode> e)
		{
			switch (e.Value)
			{
				case ePlantMode.Automatic:
					_ExecuteChangePlantModeCommandIfConfirmed(eHomeCmdId.ChangePlantModeToAutomatic);
					break;

				case ePlantMode.Mid:
					_ExecuteChangePlantModeCommandIfConfirmed(eHomeCmdId.ChangePlantModeToMid);
					break;

				case ePlantMode.Summer:
					_ExecuteChangePlantModeCommandIfConfirmed(eHomeCmdId.ChangePlantModeToSummer);
					break;

				case ePlantMode.Winter:
					_ExecuteChangePlantModeCommandIfConfirmed(eHomeCmdId.ChangePlantModeToWinter);
					break;
			}
		}

		/// <summary>
		/// A disabled command only refreshes. If a holiday is already on, nothing happens; editing
		/// it goes through the expiry indicator. Otherwise the editor opens.
		/// </summary>
		private void _Handle_Holiday_Click(object sender, EventArgs e)
		{
			if(!ViewModel.Commands[eHomeCmdId.ChangeHoliday].IsEnabled())
			{
				_RefreshUI();
				return;
			}

			if (ViewModel.HolidayEnabled) return;

			_HideExpiresOnIndicator(); // Fa vedere lo stato intermedio
			Action<Result, Intent, Activity> callback = (result, data, activity) =>
			{
				if (result == Result.Ok)
				{
					bool disabledHoliday = data.GetBooleanExtra("disabledHoliday", false);
					if(disabledHoliday)
					{
						_ExecuteCommand(eHomeCmdId.DisableHoliday);
						return;
					}

					// Same result contract as in _Handle_ExpiresOn_Click: the -1 default is
					// asserted, then the value is decoded with FromBinary.
					long holidayTicks = data.GetLongExtra("holiday", -1L);
					Check.That<Assertion>().WithId("710201000303").IsTrue(holidayTicks != -1L);
					var date = DateTime.FromBinary(holidayTicks);

					_ExecuteCommand(eHomeCmdId.ChangeHoliday, date);
				}
			};
			_StartActivityForResult<HolidayActivity>(callback);
		}

		private void _Handle_Database_EntityChanged(object sender, EventArgs<SQLite.Repos.IEntity> e)
		{
			/* Ho fatto questo casino per evitare di leggere/toccare il dato Database cosa che causerebbe un deadlock dentro 
			Database.EntityChanged dato che sono in un altro thread. Inoltre se fosse possibile accedere al database
			 * dentro l'evento avremmo si' un deadlock, ma per tutti i thread in attesa di lock */

			ZoneData z; PlantData p;

			// Only the entity carried by the event is inspected. A ZoneData must match the current
			// gateway and zone, and a PlantData only the current gateway, before a refresh is
			// queued.
			if ((z = e.Value as ZoneData) != null)
			{
				if (z.GatewayId == AppState.Value.CurrentGatewayId && z.ZoneNumber == AppState.Value.CurrentZoneNumber)
					Activity.RunOnUiThread(() =>
					{
						Logger.WriteDebug("+++ ZoneData changed");
						ViewModel.Refresh();
						_RefreshUI();
					});
			}
			else if ((p = e.Value as PlantData) != null)
			{
				if (p.GatewayId == AppState.Value.CurrentGatewayId)
					Activity.RunOnUiThread(() =>
					{
						Logger.WriteDebug("+++ PlantData changed");
						ViewModel.Refresh();
						_RefreshUI();
					});
			}
		}

		private void _Handle_Database_EntityAdded(object sender, EventArgs<SQLite.Repos.IEntity> e)
		{
			BlockingError be;
			// A blocking error added for the current gateway triggers a refresh, so
			// AnyBlockingError can disable the plant-mode buttons.
			if ((be = e.Value as BlockingError) != null && be.GatewayId == AppState.Value.CurrentGatewayId)
				Activity.RunOnUiThread(() =>
				{
					Logger.WriteDebug("+++ BlockingError Added");
					ViewModel.Refresh();
					_RefreshUI();
				});
		}

		private void _Handle_Database_EntityRemoved(object sender, EventArgs<SQLite.Repos.IEntity> e)
		{
			BlockingError be;
			// Same as the added case, so removing the error can enable them again.
			if ((be = e.Value as BlockingError) != null && be.GatewayId == AppState.Value.CurrentGatewayId)
				Activity.RunOnUiThread(() =>
				{
					Logger.WriteDebug("+++ BlockingError Removed");
					ViewModel.Refresh();
					_RefreshUI();
				});
		}

		private void _PauseRefreshUI()
		{
			m_pauseRefreshUI = true;
		}

		/// <summary>
		/// Clears the pause and refreshes at once to apply any changes skipped while paused.
		/// </summary>
		private void _ResumeRefreshUI()
		{
			m_pauseRefreshUI = false;
			_RefreshUI();
		}

		#endregion

		#region IBarCommandHandler

		/// <summary>
		/// Handles only ReloadPageData and returns false for other commands. The reload is queued
		/// only if none with the ReloadHomeData id is pending, so repeated taps do not stack, and
		/// true is returned either way.
		/// </summary>
		bool IBarCommandHandler.OnCommand(eBarCommand command)
		{
			switch (command)
			{
				case eBarCommand.ReloadPageData:
					if (!OperationQueue.AnyPendingOperations(op => op.Id == eOperationId.ReloadHomeData))
						OperationQueue.Enqueue(new ReloadHomeDataAsyncOperation(AppState.Value.TakeSnapshot()));
					return true;

				default:
					return false;
			}
		}
		#endregion
	}
}
