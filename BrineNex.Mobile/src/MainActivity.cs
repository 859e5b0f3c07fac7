/*
 * Runs the main portrait screen: a swipeable pager of pages (energy tips, an optional charts page,
 * home, weekly programming, operation history), a bottom bar with refresh and settings buttons,
 * and an action bar that switches between a default menu of status icons and zone items and a
 * save/cancel bar. OnCreate builds the pager and bottom bar. OnStart subscribes to operation
 * queue, database and app state events, and OnStop removes the same subscriptions, so these
 * handlers run only between start and stop. Database and queue events are moved to the UI thread,
 * where they redraw the refresh icon or the top-bar icons from MainViewModel. Bar commands go to
 * the current page fragment first and fall back to this activity. Every page change raises
 * CurrentPageChanged and hands the page any bundle stored for it by NavigateTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Main;
using BrineNex.Mobile.Reports;
using BrineNex.Mobile.TimeProgramming;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
	/// <summary>
	/// Screen state lives in a MyState instance, reached as _State through the generic base class.
	/// </summary>
	[Activity(Theme = "@style/Theme.Default.Transparent", ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainActivity : FragmentActivityBase<MainActivity.MyState>, IPagerActivity, IBarCommandHandler, IBarManager, IActivityMessageHandler
	{
		/// <summary>
		/// Tag of the default top bar fragment that _HandleMessage adds to the contextBar
		/// container.
		/// </summary>
		private const string k_mainTopBarTag = "topBar";
		/// <summary>
		/// Tag of the save/cancel fragment that _HandleMessage adds to the contextBar container.
		/// </summary>
		private const string k_saveCancelTopBarTag = "saveCanceTopBar";
		/// <summary>
		/// Used when the bottom bar is added in OnCreate, and to look it up again in
		/// _Handle_Pager_PageSelected.
		/// </summary>
		private const string k_bottomBarTag = "bottomBar";

		/// <summary>
		/// _HandleMessage casts Message.What to this enum; a What value outside it falls through to
		/// the throwing default case of the second switch.
		/// </summary>
		private enum eMessage
		{
			ShowSaveCancelBar = 1,
			ShowDefaultBar = 2,
			UpdateErrorAndFlameIcons = 3
		}

		/// <summary>
		/// RunOnce makes the jump to the home page in OnStart happen once per state. CurrentPage
		/// holds the pager index last reported by _RaiseCurrentPageChanged, or -1 before any
		/// report.
		/// </summary>
		public class MyState
		{
			public bool RunOnce { get; set; }

			public int CurrentPage { get; set; }
		}

		/// <summary>
		/// Zone entries occupy action bar menu positions from 4 upward: zone i is shown by the item
		/// at position i + 4. Lower positions are never touched by zone handling.
		/// </summary>
		private const int k_startIndexZoneItems = 4;

		private MyViewPager m_pager;
		private Android.Views.Animations.Animation m_animSync;
		private MainBottomBarFragment m_bottomBar;
		/// <summary>
		/// Set once in OnCreate. When true, the pager is built without the charts page and OnStart
		/// hides page indicator bullets.
		/// </summary>
		private bool m_hideCharts;

		/// <summary>
		/// Extras given to NavigateTo, keyed by page type. Each entry is removed the first time
		/// that page is reported, so a bundle is delivered once.
		/// </summary>
		private readonly Dictionary<Type, Android.OS.Bundle> m_pageBundles = new Dictionary<Type, Bundle>();
		/// <summary>
		/// Menu item id to zone number, rebuilt on every OnPrepareOptionsMenu. It stays empty until
		/// the menu is first prepared, and in that state _ShowMenu(bool) changes nothing.
		/// </summary>
		private readonly Dictionary<int, int> m_zoneOptionItemZoneNumberMapper = new Dictionary<int, int>();
		
		/// <summary>
		/// Delivers messages to _HandleMessage. Pause and Resume are called from OnPause and
		/// OnResume.
		/// </summary>
		private PauseHandlerDelegate m_pauseHandler;

		// Android menu references
		private string m_saveText;
		private IMenu m_menu;
		/// <summary>
		/// Visibility for menu group 0 requested while m_menu was still null. OnCreateOptionsMenu
		/// applies it and then resets it to null.
		/// </summary>
		private bool? m_showMenuGroup;

		#region Injection PropertiesField

		/// <summary>
		/// Changes to app state (Reset, PlantEnvironment) go through this injected instance. Reads
		/// elsewhere in the class go through AppState.Value.
		/// </summary>
		[Inject]
		public AppState WritableAppState { get; set; }

		[Inject]
		public IAsyncOperationQueue OperationQueue { get; set; }

		[Inject]
		public IDatabase Database { get; set; }

		[Inject]
		public ISwitcher Switcher { get; set; }

		[Inject]
		public IMainViewModel MainViewModel { get; set; }

		#endregion

		#region Lifecycle

		/// <summary>
		/// Without a current gateway the method returns right after _BackToLogin, so
		/// m_pauseHandler, m_pager and m_bottomBar stay unassigned on that path.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (AppState.Value.CurrentGatewayId.IsNullOrBlank())
			{
				/*
				 * Terribile memory leak bug:
				 * - Accepted invitation.
				 * - Login.
				 * - Bluetooth connection established.
				 * - Home page displayed.
				 * - Android sends activity to background.
				 * - Android implicitely kills the app.
				 * - Navigate to Gateways and double-press Back.
				 * - The gateway current state is reset but once in login page the app pretends the connection is still up
				 *   without initializing the necessary state.
				 */

				/* 
				 *  Quick (but not really clean) fix to workaround the Android bug:
				 */
				Logger.WriteWarning("App was killed by Android");
				_BackToLogin();
				return;
			}

			m_pauseHandler = new PauseHandlerDelegate(_HandleMessage);

			// Set our view from the "main" layout resource
			SetContentView(Resource.Layout.MainParent);

			// Charts are dropped when AppState reports Galileo, or when the plant features of the
			// current gateway report a conventional boiler.
			m_hideCharts = AppState.Value.IsGalileo || Database.PlantFeatures.Get(AppState.Value.CurrentGatewayId).HasConventionalBoiler;

			// Get our view pager
			m_pager = FindViewById<MyViewPager>(Resource.Id.pager);

			// Show the content while pages are loading
			FindViewById(Resource.Id.contentArea).Visibility = ViewStates.Visible;
			FindViewById(Resource.Id.styleArea).Visibility = ViewStates.Gone;

			// Build pager
			var builder = new MyPagerAdapter.Builder(SupportFragmentManager);

			// Order fixes page indices. With charts: tips 0, charts 1, home 2, week programming 3,
			// history 4. Without charts, home is 1. The charts condition reads m_hideCharts, which
			// is already set above.
			builder
				.AddFragment(() => new EnergyTipsPageFragment())
				.AddFragment(() => new ChartsPageFragment2(),
					name: null,
					condition: () => !m_hideCharts)
				.AddFragment(() => new HomePageFragment())
				.AddFragment(() => new WeekProgPageFragment2())
				.AddFragment(() => new OperationHistoryPageFragment());

			// PageSelected drives the bullets, the page change event and the visibility of the
			// refresh button.
			m_pager.Adapter = builder.Adapter;
			m_pager.PageSelected += _Handle_Pager_PageSelected;

			// Set instances of activity+fragment for events
			var transaction = SupportFragmentManager.BeginTransaction();

			// The callback passed here detaches the refresh and settings handlers from a fragment.
			// Both are then attached to m_bottomBar just below.
			m_bottomBar = _SafeAddFragment(new MainBottomBarFragment(), k_bottomBarTag, transaction,
				Resource.Id.bottomBar, f =>
				{
					f.RefreshClick -= _Handle_RefreshIcon_Click;
					f.SettingsClick -= _Handle_SettingsIcon_Click;
				});

			m_bottomBar.RefreshClick += _Handle_RefreshIcon_Click;
			m_bottomBar.SettingsClick += _Handle_SettingsIcon_Click;

			_SetToolbarAsActionBar();
			// Committed after the toolbar setup, so the bottom bar is added in this same
			// transaction.
			transaction.Commit();

			// Loaded once and reused by _UpdateRefreshIcon to spin the refresh icon.
			m_animSync = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.anim_sync);
		}

		/// <summary>
		/// Declared async void, so lifecycle callbacks that follow can run while the awaited delays
		/// below are still pending.
		/// </summary>
		async protected override void OnStart()
		{
			base.OnStart();

			OperationQueue.OperationCompleted += _Handle_OperationQueue_OperationCompleted;
			OperationQueue.PendingOperationsChanged += _Handle_OperationQueue_PendingOperationsChanged;
			Database.EntityAdded += _Handle_Database_EntityAdded;
			Database.EntityChanged += _Handle_Database_EntityChanged;
			Database.EntityRemoved += _Handle_Database_EntityRemoved;
			AppState.Value.CurrentZoneChanged += _Handle_AppState_CurrentZoneChanged;

			if (m_hideCharts)
			{
				m_bottomBar.PageIndicator.HideBullets(0);
			}

			// Set initial enabled state of the refresh button
			var currentFragment = m_pager.CurrentFragment() as PageFragmentBase;
			if (currentFragment != null)
			{
				// Pages that do not support reloading get no refresh button.
				m_bottomBar.ShowOrHideRefreshIcon(currentFragment.SupportsReloadData);
			}

			// First start: the home page is selected without animation. CurrentPage is set to -1
			// so no earlier page is on record.
			if (!_State.RunOnce)
			{
				_State.RunOnce = true;
				_State.CurrentPage = -1;
				m_pager.SetCurrentItem<HomePageFragment>(smoothScroll: false);

				/* Few hacks to make the home page visible as soon as possible.
				 * Forcing the message panel to be displayed visually reveals
				 * the last remaining layout issue */
				var page = m_pager.CurrentFragment();

				// Polls the pager for the selected fragment up to 20 times, 50 ms apart, redrawing
				// the top bar on each pass. Example: found on the fourth check gives waited = 150
				// and a log of 150 ms. If it is still null after 20 passes, no page change is
				// raised.
				var waited = 0;
				for (var i = 0; i < 20; ++i)
				{
					if (page != null)
					{
						break;
					}

					waited += 50;
					page = m_pager.CurrentFragment();
					await Task.Delay(50);
					_UpdateMainTopBar();
				}

				if (page != null)
				{
					Logger.WriteDebug("+++ OnStartFragment after {0} ms".FormatMe(waited));
					// Passed with swipeOccurred false, so the page's OnStartFragment is told no
					// swipe happened.
					_RaiseCurrentPageChanged(page, false);
				}
			}
			else
			{
				// Delayed update... sometimes it does not work well without it.
				for (var i = 0; i < 10; ++i)
				{
					// Later starts redraw the top bar 10 times, 100 ms apart, spread over about
					// one second.
					await Task.Delay(100);
					_UpdateMainTopBar();
				}
			}

			// Runs after either branch has finished its awaits.
			m_bottomBar.ContextText = string.Empty;
		}

		protected override void OnStop()
		{
			base.OnStop();

			// Mirrors the subscriptions made in OnStart, so no handler stays attached to the
			// shared queue, database or app state while stopped.
			OperationQueue.OperationCompleted -= _Handle_OperationQueue_OperationCompleted;
			OperationQueue.PendingOperationsChanged -= _Handle_OperationQueue_PendingOperationsChanged;
			Database.EntityAdded -= _Handle_Database_EntityAdded;
			Database.EntityChanged -= _Handle_Database_EntityChanged;
			Database.EntityRemoved -= _Handle_Database_EntityRemoved;
			AppState.Value.CurrentZoneChanged -= _Handle_AppState_CurrentZoneChanged;
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// m_menu is kept so the icon helpers and the bar switching can reach the menu after
			// inflation.
			MenuInflater.Inflate(Resource.Menu.actionbar, menu);
			m_menu = menu;

			/* Make sure to hide all the icons for the blocking error and functional state
			 * on default bar, because we want to update the UI as soon as possible
			 * In effect all these icons widgets are invisible by default.
			*/
			_ShowOrHideItemMenuError(false);
			// All four status icons start hidden. _UpdateMainTopBar later shows the ones
			// MainViewModel marks visible.
			_ShowOrHideItemMenuFlame(false);
			_ShowOrHideItemMenuFan(false);
			_ShowOrHideItemMenuResistorOn(false);

			if (m_showMenuGroup.HasValue)
			{
				// Applies a visibility that ShowSaveCancelBar or ShowDefaultBar requested before
				// the menu existed.
				m_menu.SetGroupVisible(0, m_showMenuGroup.Value);
				m_showMenuGroup = null;
			}

			return true;
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			// Example: 3 zones and a menu of 10 items. Zones map to items 4, 5 and 6, and items 7
			// to 9 are hidden. With more zones than free slots, the extra zones get no item.
			var zones = Database.Zones.Where(AppState.Value.CurrentGatewayId);
			var itemCount = menu.Size();

			m_zoneOptionItemZoneNumberMapper.Clear();

			for (var i = 0; i < zones.Count; ++i)
			{
				if (i + k_startIndexZoneItems < itemCount)
				{
					var item = menu.GetItem(i + k_startIndexZoneItems);
					var zone = zones[i];
					item.SetTitle(zone.NameOrDefault(Resources.GetString(Resource.String.default_zone_name)));
					var currentZoneNumber = AppState.Value.CurrentZoneNumber;

					// Only the item of the current zone is checked here. Other items are left as
					// they are.
					if (zone.ZoneNumber == currentZoneNumber)
					{
						item.SetChecked(true);
					}

					// Each prepare pass rebuilds the id to zone map from scratch, since it was
					// cleared above.
					m_zoneOptionItemZoneNumberMapper.Add(item.ItemId, zone.ZoneNumber);
				}
			}

			// Hide remaining zone items
			var startIndex = zones.Count + k_startIndexZoneItems;

			// If startIndex is at or past itemCount, this loop does nothing.
			for (var i = startIndex; i < itemCount; ++i)
			{
				var id = menu.GetItem(i).ItemId;
				var item = menu.FindItem(id);
				item.SetVisible(false);
			}

			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The blocking error icon goes through the bar command path, so the current page can
			// handle ShowError before the activity's fallback.
			if (Resource.Id.blockingErrorIcon == item.ItemId)
			{
				(this as IBarCommandHandler).OnCommand(eBarCommand.ShowError);
			}
			else
			{
				int zoneNumber;

				// Items not in the map, such as the other status icons, are ignored. The method
				// returns true in every case.
				if (m_zoneOptionItemZoneNumberMapper.TryGetValue(item.ItemId, out zoneNumber))
				{
					_ChangeZone(zoneNumber);
				}
			}

			return true;
		}

		public override void OnBackPressed()
		{
			// App state is reset before the activity is closed by the base back handling.
			WritableAppState.Reset();
			base.OnBackPressed();
		}

		protected override void OnPause()
		{
			base.OnPause();
			m_pauseHandler.Pause();
		}

		protected override void OnResume()
		{
			base.OnResume();
			m_pauseHandler.Resume();
		}

		#endregion

		#region Public events

		public event EventHandler<EventArgs<Android.Support.V4.App.Fragment>> CurrentPageChanged;

		void IPagerActivity.NavigateTo<TPage>(Android.OS.Bundle extras)
		{
			// A second call for the same page type replaces the stored extras.
			m_pageBundles[typeof(TPage)] = extras;
			m_pager.SetCurrentItem<TPage>(smoothScroll: true);
		}

		public Android.Support.V4.App.Fragment CurrentPage()
		{
			return m_pager.CurrentFragment();
		}

		/// <summary>
		/// Notifies listeners and the page itself that a page became current, then records its
		/// index in _State.CurrentPage.
		/// </summary>
		void _RaiseCurrentPageChanged(Android.Support.V4.App.Fragment fragment, bool swipeOccurred)
		{
			// A true flag is narrowed to whether the pager index differs from the last one
			// recorded. Example: CurrentPage 2 and pager at 2 gives false. A false flag stays
			// false.
			if (swipeOccurred)
			{
				/* The only reason to swipeOccured is neqative is that (from now on)
				 * we could need this event even when the user has temporarily
				 * left the activity.
				 * For example it's useful to forbid sendind charts get requests
				 * when the user is on a different page.
				 */
				swipeOccurred = _State.CurrentPage != m_pager.CurrentItem;
			}

			// The handler is copied to a local before the null check, so the check and the call
			// use the same delegate.
			var handler = CurrentPageChanged;

			if (handler != null)
			{
				handler(this, new EventArgs<Android.Support.V4.App.Fragment>(fragment));
			}

			var lifecycle = fragment as IFragmentLifecycle;

			if (lifecycle != null)
			{
				var fragmentType = fragment.GetType();
				Android.OS.Bundle bundle;
				m_pageBundles.TryGetValue(fragmentType, out bundle);
				m_pageBundles.Remove(fragmentType);
				// Pages without stored extras receive a new empty Bundle, never null.
				lifecycle.OnStartFragment(bundle ?? new Bundle(), swipeOccurred);
			}

			_State.CurrentPage = m_pager.CurrentItem;
		}

		#endregion

		#region Drawing

		/// <summary>
		/// While trackable operations are pending, the plain icon is shown, spinning only if any
		/// pending operation was requested by the user. Otherwise the icon reflects the last
		/// completed operation: none or cancelled gives the plain icon, success gives the ok icon
		/// (or the warning icon in developer mode), and failure gives the error icon.
		/// </summary>
		void _UpdateRefreshIcon()
		{
			var pendingOperations = OperationQueue.PendingOperations();

			if (pendingOperations.Any(x => x.IsTrackable))
			{
				m_bottomBar.RefreshIcon.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.actionbar_refresh));

				if (pendingOperations.Any(x => x.ExplicitlyRequestedByUser))
				{
					// Starting the animation only when none is attached keeps repeated updates
					// from restarting the spin.
					if (m_bottomBar.RefreshIcon.Animation == null)
					{
						m_bottomBar.RefreshIcon.StartAnimation(m_animSync);
					}
				}
				else
				{
                    m_bottomBar.RefreshIcon.ClearAnimation();
				}
			}
			else
			{
				m_bottomBar.RefreshIcon.ClearAnimation();

				// Refresh icon without asynchronous tasks active
				var completedOp = OperationQueue.LastCompletedOperation;

				if (completedOp == null || completedOp.Cancelled)
				{
					m_bottomBar.RefreshIcon.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.actionbar_refresh));
				}
				else if (completedOp.Result.Success)
				{
					m_bottomBar.RefreshIcon.SetImageDrawable(AppState.Value.AppOptions.DeveloperMode
						? Resources.GetDrawable(Resource.Drawable.actionbar_refresh_warning)
						: Resources.GetDrawable(Resource.Drawable.actionbar_refresh_ok));
				}
				else
				{
					m_bottomBar.RefreshIcon.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.actionbar_refresh_errors));
				}
			}
		}

		/// <summary>
		/// Returns an empty string on success. Otherwise it returns the operation's ToString plus "
		/// failed", and then ": " and the FailureId when that id is not blank after trimming.
		/// </summary>
		static string _OperationFailureMessage(AsyncOperationBase operation)
		{
			if (operation.Result.Success)
			{
				return string.Empty;
			}

			var builder = new StringBuilder(operation.ToString());
			builder.Append(" failed");

			if (!operation.Result.FailureId.IsNullOrBlank(trim: true))
			{
				builder.Append(": ");
				builder.Append(operation.Result.FailureId);
			}

			return builder.ToString();
		}

		/// <summary>
		/// This and the three helpers below do nothing until OnCreateOptionsMenu has stored m_menu.
		/// </summary>
		void _ShowOrHideItemMenuError(bool show)
		{
			if (m_menu == null)
			{
				return;
			}

			// Hide "Error around the world" icon
			IMenuItem item = m_menu.FindItem(Resource.Id.blockingErrorIcon);
			item.SetVisible(show);
		}

		void _ShowOrHideItemMenuFlame(bool show)
		{
			if (m_menu == null)
			{
				return;
			}

			IMenuItem item = m_menu.FindItem(Resource.Id.flameIcon);
			item.SetVisible(show);
		}

		void _ShowOrHideItemMenuFan(bool show)
		{
			if (m_menu == null)
			{
				return;
			}

			IMenuItem item = m_menu.FindItem(Resource.Id.fanIcon);
			item.SetVisible(show);
		}

		private void _ShowOrHideItemMenuResistorOn(bool show)
		{
			if (m_menu == null)
			{
				return;
			}

			IMenuItem item = m_menu.FindItem(Resource.Id.resistorOnIcon);
			item.SetVisible(show);
		}

		#endregion

		#region Handlers

		/// <summary>
		/// Refreshes MainViewModel, then updates the zone items and status icons. It stops early
		/// when there is no current gateway, or while a custom view (the save/cancel bar) is set.
		/// Zone items are shown only when the gateway has more than one zone.
		/// </summary>
		void _UpdateMainTopBar()
		{
			MainViewModel.Refresh();

			var appStateSnapshot = AppState.Value.TakeSnapshot();

			if (appStateSnapshot.CurrentGatewayId.IsNullOrBlank())
			{
				return;
			}

			var gatewayId = appStateSnapshot.CurrentGatewayId;
			var zonesCount = Database.Zones.Where(gatewayId).Count;
			var showMenu = zonesCount > 1;

			/* This check is mandatory, clear the action bar and the menu
			 * while the save/cancel buttons are active */
			if (SupportActionBar.CustomView != null)
			{
				return;
			}

			_ShowMenu(showMenu);
			_ShowOrHideItemMenuError(MainViewModel.IsIconBlockingErrorVisible);
			_ShowOrHideItemMenuFlame(MainViewModel.IsIconFlameVisible);
			_ShowOrHideItemMenuFan(MainViewModel.IsIconFanVisible);
			_ShowOrHideItemMenuResistorOn(MainViewModel.IsIconResistorVisible);
		}

		/// <summary>
		/// Touches only zone items recorded in m_zoneOptionItemZoneNumberMapper by the last prepare
		/// pass.
		/// </summary>
		void _ShowMenu(bool showMenu)
		{
			if (m_menu == null)
			{
				return;
			}

			foreach (var kp in m_zoneOptionItemZoneNumberMapper)
			{
				var itemMenu = m_menu.FindItem(kp.Key);
				itemMenu.SetVisible(showMenu);
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// UpdateErrorAndFlameIcons only redraws the top bar. The two bar messages return early
		/// when the wanted bar is already in contextBar (for save/cancel, only its SaveText is
		/// updated). Otherwise the current bar is swapped for the wanted one with a fade.
		/// </summary>
		void _HandleMessage(Message obj)
		{
			var message = (eMessage) obj.What;
			var currentFragment = SupportFragmentManager.FindFragmentById(Resource.Id.contextBar);

			switch (message)
			{
				case eMessage.UpdateErrorAndFlameIcons:
					_UpdateMainTopBar();
					return;

				case eMessage.ShowSaveCancelBar:

					// Check if we are already on the right bar
					var saveCancelFragment = currentFragment as SaveCancelTopBarFragment;

					if (saveCancelFragment != null)
					{
						saveCancelFragment.SaveText = m_saveText;
						return;
					}

					break;

				case eMessage.ShowDefaultBar:

					// Check if we are already on the right bar
					if (currentFragment is MainTopBarFragment)
					{
						return;
					}

					break;
			}

			// Set instances of activity+fragment for events
			var transaction = SupportFragmentManager.BeginTransaction();
			// Animations are set before Remove and Add, so they apply to both.
			transaction.SetCustomAnimations(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
			transaction.Remove(currentFragment);

			switch (message)
			{
				case eMessage.ShowSaveCancelBar:
					transaction.Add(Resource.Id.contextBar,
						SaveCancelTopBarFragment.NewInstance(m_saveText),
						k_saveCancelTopBarTag);
					break;

				case eMessage.ShowDefaultBar:
					transaction.Add(Resource.Id.contextBar, new MainTopBarFragment(), k_mainTopBarTag);
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			transaction.Commit();
		}

		/// <summary>
		/// Opens the error page for the first blocking error of the current gateway, passing
		/// gateway id, fault code and description as extras. With no error, nothing happens.
		/// </summary>
		void _StartBlockingErrorActivity()
		{
			var error = Database.BlockingErrors.Where(AppState.Value.CurrentGatewayId).FirstOrDefault();

			if (error != null)
			{
				var intent = new Intent(this, typeof (ErrorPageActivity));
				intent.PutExtra("GatewayId", error.GatewayId);
				intent.PutExtra("FaultCode", error.FaultCode);
				intent.PutExtra("Description", error.ErrorDescription);
				StartActivity(intent);
			}
		}

		/// <summary>
		/// The zone picker opens only while the default top bar is shown. Offsets scale with
		/// ScaledDensity: at 2.0 the height is 12 px plus the menu image height, and the horizontal
		/// offset is 6 px.
		/// </summary>
		void _ShowMenu()
		{
			var currentFragment = SupportFragmentManager.FindFragmentById(Resource.Id.contextBar);
			var mainTopBarFragment = currentFragment as MainTopBarFragment;

			if (mainTopBarFragment != null)
			{
				var metrics = new DisplayMetrics();
				WindowManager.DefaultDisplay.GetMetrics(metrics);
				var heightPx = (int) (6*metrics.ScaledDensity);
				var horizontalOffsetPx = (int) (3*metrics.ScaledDensity);
				var f = SelectZoneFragment.NewInstance(AppState.Value.TakeSnapshot(),
					heightPx + mainTopBarFragment.MenuImage.Height, horizontalOffsetPx);
				f.ZoneSelected += _Handle_SelectZoneFragment_ZoneSelected;
				f.Show(SupportFragmentManager, "selectZone");
			}
		}
		
		async void _GoToHomePage()
		{
			await m_pager.NavigateTo<HomePageFragment>();
		}

		/// <summary>
		/// On the home page the zone is switched, and on the weekly programming page the heating
		/// time program is switched. Any other page switches nothing. In every case
		/// PlantEnvironment is rebuilt for the current plant and the chosen zone.
		/// </summary>
		async Task _ChangeZone(int zoneNumber)
		{
			// Avoid changing the zone if the user is changing a TimeProg bar!
			var page = m_pager.CurrentFragment();

			if (page is HomePageFragment)
			{
				await Switcher.SwitchZone(this, zoneNumber);
			}

			if (page is WeekProgPageFragment2)
			{
				await Switcher.SwitchChTimeProg(this, zoneNumber);
			}

			/* Obtain plant even if the Switch fails:
			 * it's better to refresh the active state of the menu items.
			 */
			var plant = Database.Plants.Get(AppState.Value.CurrentGatewayId);
			WritableAppState.PlantEnvironment = new PlantEnvironment(plant, zoneNumber);
		}

		#endregion

		#region Pager events

		/// <summary>
		/// The bottom bar is looked up by tag here, while the refresh button is updated through
		/// m_bottomBar.
		/// </summary>
		void _Handle_Pager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
		{
			var bottomBarFragment = (MainBottomBarFragment) SupportFragmentManager.FindFragmentByTag(k_bottomBarTag);
			bottomBarFragment.PageIndicator.TurnOnBullet(e.Position);

			var fragment = m_pager.FragmentAtIndex(e.Position);

			// Inform all other fragments that the selected page is changed
			_RaiseCurrentPageChanged(fragment, true);

			var pageFragmentBase = m_pager.CurrentFragment() as PageFragmentBase;

			if (pageFragmentBase != null)
			{
				m_bottomBar.ShowOrHideRefreshIcon(pageFragmentBase.SupportsReloadData);
			}
		}

		#endregion

		#region Database events

		/// <summary>
		/// The three database handlers react only to their entity type for the current gateway.
		/// They move the redraw to the UI thread because _UpdateMainTopBar changes menu items and
		/// views.
		/// </summary>
		void _Handle_Database_EntityChanged(object sender, EventArgs<SQLite.Repos.IEntity> e)
		{
			var value = e.Value as PlantData;
			if (value != null)
			{
				if (value.GatewayId == AppState.Value.CurrentGatewayId)
				{
					RunOnUiThread(() =>
					{
						Logger.WriteDebug("+++ PlantData changed");
						_UpdateMainTopBar();
					});
				}
			}
		}

		void _Handle_Database_EntityAdded(object sender, EventArgs<SQLite.Repos.IEntity> e)
		{
			var value = e.Value as BlockingError;
			if (value != null)
			{
				if (value.GatewayId == AppState.Value.CurrentGatewayId)
				{
                    RunOnUiThread(() =>
					{
						Logger.WriteDebug("+++ BlockingError added");
						_UpdateMainTopBar();
					});
				}
			}
		}

		void _Handle_Database_EntityRemoved(object sender, EventArgs<SQLite.Repos.IEntity> e)
		{
			var value = e.Value as BlockingError;
			if (value != null)
			{
				if (value.GatewayId == AppState.Value.CurrentGatewayId)
				{
					RunOnUiThread(() =>
					{
						Logger.WriteDebug("+++ BlockingError removed");
						_UpdateMainTopBar();
					});
				}
			}
		}

		#endregion

		#region Operations events

		/// <summary>
		/// Sends ReloadPageData to the current page. A page that does not handle bar commands
		/// ignores the click.
		/// </summary>
		void _Handle_RefreshIcon_Click(object sender, EventArgs e)
		{
			var commandHandler = m_pager.CurrentFragment() as IBarCommandHandler;

			if (commandHandler != null)
			{
				commandHandler.OnCommand(eBarCommand.ReloadPageData);
			}
		}

		void _Handle_OperationQueue_PendingOperationsChanged(object sender, EventArgs e)
		{
			RunOnUiThread(_UpdateRefreshIcon);
		}

		/// <summary>
		/// In developer mode, a failed operation also shows a long toast built by
		/// _OperationFailureMessage.
		/// </summary>
		void _Handle_OperationQueue_OperationCompleted(object sender, EventArgs<AsyncOperationBase> e)
		{
			RunOnUiThread(() =>
			{
				_UpdateRefreshIcon();

				if (AppState.Value.AppOptions.DeveloperMode)
				{
					var operation = e.Value;

					if (!operation.Result.Success)
					{
						var failureMessage = _OperationFailureMessage(operation);
						MessageBox.Value.ShowToast(this, failureMessage, longDuration: true);
					}
				}
			});
		}

		#endregion

		#region Main bar events

		void _Handle_SettingsIcon_Click(object sender, EventArgs e)
		{
			StartActivity(typeof (SettingsActivity));
		}

		void _Handle_AppState_CurrentZoneChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Declared async void, since an event handler must return void.
		/// </summary>
		async void _Handle_SelectZoneFragment_ZoneSelected(object sender, EventArgs<int> e)
		{
			await _ChangeZone(e.Value);
		}

		#endregion

		#region IBarCommandHandler

		/// <summary>
		/// The current page gets the command first. If it does not handle it, the activity handles
		/// ShowMenu, ShowError and GoToHomePage. Any other unhandled command, such as Save or
		/// Cancel, returns false.
		/// </summary>
		bool IBarCommandHandler.OnCommand(eBarCommand command)
		{
			// Forward command to child fragment
			var currentPage = m_pager.CurrentFragment();
			var commandHandler = currentPage as IBarCommandHandler;
			var handled = false;

			if (commandHandler != null)
			{
				handled = commandHandler.OnCommand(command);
			}

			if (!handled)
			{
				switch (command)
				{
					case eBarCommand.ShowMenu:
						_ShowMenu();
						handled = true;
						break;

					case eBarCommand.ShowError:
						_StartBlockingErrorActivity();
						handled = true;
						break;

					case eBarCommand.GoToHomePage:
						_GoToHomePage();
						handled = true;
						break;
				}
			}

			return handled;
		}

		#endregion

		#region IBarManager

		void IBarManager.ShowSaveCancelBar(string saveText)
		{
			// saveText must be non-empty, or the precondition check rejects the call.
			Check.That<PreCondition>().WithId("160510163330").IsNotNullOrEmpty(saveText, true);

			/* First, we must clear the UI related to the common menu,
			 * then show the save/cancel buttons. */
			SupportActionBar.SetDisplayUseLogoEnabled(false);
			SupportActionBar.SetDisplayHomeAsUpEnabled(false);

			// Set the view after UX clearance!
			SupportActionBar.SetCustomView(Resource.Layout.SaveCacelLayout);
			var cancelBtn = SupportActionBar.CustomView.FindViewById<Button>(Resource.Id.cancelButton);
			var saveBtn = SupportActionBar.CustomView.FindViewById<Button>(Resource.Id.saveButton);
			// The handlers attached here are detached in ShowDefaultBar before the custom view is
			// cleared.
			cancelBtn.Click += _Handle_Cancel_Click;
			saveBtn.Click += _Handle_Save_Click;

			SupportActionBar.SetDisplayShowCustomEnabled(true);

			// With no menu yet, the hide request is kept in m_showMenuGroup for
			// OnCreateOptionsMenu.
			if (m_menu != null)
			{
				m_menu.SetGroupVisible(0, false);
			}
			else
			{
				m_showMenuGroup = false;
			}
		}

		void _Handle_Save_Click(object sender, EventArgs e)
		{
			(this as IBarCommandHandler).OnCommand(eBarCommand.Save);
		}

		void _Handle_Cancel_Click(object sender, EventArgs e)
		{
			(this as IBarCommandHandler).OnCommand(eBarCommand.Cancel);
		}

		/// <summary>
		/// Clearing CustomView must come before the final _UpdateMainTopBar, or that call would
		/// still return early on the custom view check.
		/// </summary>
		void IBarManager.ShowDefaultBar()
		{
			// Clean up
			if (SupportActionBar.CustomView != null)
			{
				var cancelBtn = SupportActionBar.CustomView.FindViewById<Button>(Resource.Id.cancelButton);
				var saveBtn = SupportActionBar.CustomView.FindViewById<Button>(Resource.Id.saveButton);
				cancelBtn.Click -= _Handle_Cancel_Click;
				saveBtn.Click -= _Handle_Save_Click;
				SupportActionBar.CustomView = null;
			}

			// As for menu icon
			SupportActionBar.SetDisplayUseLogoEnabled(enable: true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(enable: false);

			// Prevent rendering the loading message on the left panel of the default app bar
			SupportActionBar.SetDisplayShowTitleEnabled(false);
			// The placeholder logo takes the place where the action bar would otherwise show its
			// title.
			SupportActionBar.SetLogo(Resource.Drawable.Placeholder);

			if (m_menu != null)
			{
				m_menu.SetGroupVisible(0, true);
			}
			else
			{
				m_showMenuGroup = true;
			}

			_UpdateMainTopBar();
		}

		#endregion

		#region IActivityMessageHandler

		/// <summary>
		/// Starts the intent carried by a StartActivityMessage. Other message types are ignored.
		/// </summary>
		void IActivityMessageHandler.Handle(ActivityMessage message)
		{
			var startActivityMessage = message as StartActivityMessage;

			if (startActivityMessage != null)
			{
				StartActivity(startActivityMessage.Intent);
			}
		}

		#endregion
	}
}
