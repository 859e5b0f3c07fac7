/*
 * Base class for pages in a pager activity: it turns pause, resume and page changes into one
 * start/stop pair for each page. A small state object records whether the page has started and
 * whether it is the current page, and it is saved with the instance state. OnResume subscribes to
 * the pager's page changes and restarts the current page, and OnPause stops it and unsubscribes.
 * Helpers look up views under the root view, start activities with a registered result callback,
 * and replace a tagged child fragment in a transaction.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using BrineNex.Mobile.Communications.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile.Infrastructure {
	/// <summary>
	/// Abstract base class for Pages used in a PagerActivity.
	/// The PageFragmentBase abstract class itself extends the FragmentBase abstract class.
	/// </summary>
	public abstract class PageFragmentBase : FragmentBase, IFragmentLifecycle {
		#region fields
		private static readonly LoggerProxy ms_logger = new LoggerProxy(typeof(PageFragmentBase));
		
		/// <summary>
		/// The key is a fixed string, the same for every page type, so each fragment's bundle holds
		/// its own copy under that key.
		/// </summary>
		private readonly RestorableState<MyState> m_state = new RestorableState<MyState>("160517075755");
		
		private View m_rootView;
		#endregion fields
		#region properties
		[Inject]
		public IConnectivityChecker ConnectivityChecker { get; set; }
		#endregion properties
		#region extension methods (specific for Page Fragments)
		protected abstract void _DoStartFragment(Bundle bundle, bool swipeOccurred);
		
		protected abstract void _DoStopFragment();
		protected abstract View _DoCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState);
		#endregion extension methods (specific for Page Fragments)
		#region IFragmentLifecycle methods
		public void OnStopFragment() {
			// The flag makes stopping idempotent: repeated calls from OnPause and page changes run
			// _DoStopFragment at most once for each start.
			if(m_state.Value.FragmentStarted) {
				m_state.Value.FragmentStarted = false;
				ms_logger.WriteDebug("+++ STOP {0}".FormatMe(GetType().FullName));
				_DoStopFragment();
			}
		}
		
		public void OnStartFragment(Bundle bundle, bool swipeOccurred) {
			if(!m_state.Value.FragmentStarted) {
				m_state.Value.FragmentStarted = true;
				m_state.Value.IsCurrent = true;
				ms_logger.WriteDebug("+++ START {0}".FormatMe(GetType().FullName));
				// A null bundle is replaced by an empty one, so _DoStartFragment never receives
				// null.
				_DoStartFragment(bundle ?? new Bundle(), swipeOccurred);
			}
		}
		#endregion IFragmentLifecycle methods
		#region public methods
		public View RootView {
			get { return m_rootView; }
			set {
				// Null is rejected, so a root view that has been set is never cleared.
				Check.That<PreCondition>().WithId("160509112718").IsNotNull(value);
				m_rootView = value;
			}
		}
		
		public override void OnSaveInstanceState(Bundle outState) {
			base.OnSaveInstanceState(outState);
			
			m_state.Save(outState);
		}
		
		public override void OnResume() {
			base.OnResume();
			IPagerActivity pagerActivity = Activity as IPagerActivity;
			if(pagerActivity != null) {
				// Subscribed on resume and removed on pause, so a paused page does not respond to
				// page changes.
				pagerActivity.CurrentPageChanged += _Handle_PagerActivity_CurrentPageChanged;
			}
			// A page that was current when paused, or whose restored state says so, is started
			// again without a swipe.
			if(m_state.Value.IsCurrent) {
				((IFragmentLifecycle)this).OnStartFragment(null, false);
			}
		}
		
		public override void OnPause() {
			base.OnPause();

            // Stopping before unsubscribing means a pause always ends the page's started phase.
            IFragmentLifecycle fragLifecycle = this;
			fragLifecycle.OnStopFragment();

            IPagerActivity pagerActivity = Activity as IPagerActivity;
			if(pagerActivity != null) {
				pagerActivity.CurrentPageChanged -= _Handle_PagerActivity_CurrentPageChanged;
			}
		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			// State is loaded before the authentication check, so the flags are restored even when
			// the splash layout is shown.
			m_state.Load(savedInstanceState);
			if(!AppState.Value.AuthToken.Authenticated) {
				Logger.WriteWarning("App was killed by Android");
				// On this path RootView stays unset, so FindViewById would fail its precondition.
				return inflater.Inflate(Resource.Layout.CommonSplash, container, false);
			}
			
			RootView = _DoCreateView(inflater, container, savedInstanceState);
			return RootView;
		}

        private void _Handle_PagerActivity_CurrentPageChanged(object sender, UtilsLite.EventArgs<Android.Support.V4.App.Fragment> e) {
			// Only a change to some other page stops this one; becoming current itself does not
			// start it here.
			if(!ReferenceEquals(e.Value, this)) {
				((IFragmentLifecycle)this).OnStopFragment();
				m_state.Value.IsCurrent = false;
			}
		}
		
		public TView FindViewById<TView>(int resourceId) where TView : View {
			Check.That<PreCondition>().WithId("160509110931").IsNotNull(m_rootView);
			return m_rootView.FindViewById<TView>(resourceId);
		}
		
		protected void _StartActivityForResult<TActivity>(Action<Android.App.Result, Intent, Android.App.Activity> action) where TActivity : Android.App.Activity {
			Check.That<PreCondition>().WithId("160509114142").IsNotNull(Activity);
			// A new request code is used for each launch, and the handler is registered before
			// starting, so the returned result can be routed to this action.
			int requestCode = RequestCodeGen.Next();
			ActivityResultHandlerRegistry.Register(new ActivityResultHandler(requestCode, action, null));
			Intent intent = new Intent(Activity, typeof(TActivity));
			((Android.App.Activity)(Activity)).StartActivityForResult(intent, requestCode);
		}

    protected void _StartActivityForResult(Intent intent, Action<Android.App.Result, Intent, Android.App.Activity> action) {
      int requestCode = RequestCodeGen.Next();
      ActivityResultHandlerRegistry.Register(new ActivityResultHandler(requestCode, action, intent));
      ((Android.App.Activity)(Activity)).StartActivityForResult(intent, requestCode);
    }

    public virtual bool SupportsReloadData { get { return false; } }
		/// <summary>
		/// Add a page fragment to a container view.
		/// </summary>
		/// <returns>The fragment.</returns>
		/// <param name="newFragment">New fragment.</param>
		/// <param name="tag">Tag.</param>
		/// <param name="transaction">Transaction.</param>
		/// <param name="containerViewId">Container view identifier.</param>
		/// <param name="cleanupAction">If a page with the same tag is already present,
		/// this action is run on the old fragment (after deferred delete of the old fragment).</param>
		/// <typeparam name="TFrag">The 1st type parameter.</typeparam>
		protected TFrag _SafeAddFragment<TFrag>(TFrag newFragment, string tag, FragmentTransaction transaction, int containerViewId, Action<TFrag> cleanupAction = null) where TFrag : Android.Support.V4.App.Fragment {
			Check.That<PreCondition>()
				.WithId("160511181021").IsNotNull(newFragment)
				.WithId("160511181042").IsNotNullOrEmpty(tag, true)
				.WithId("160511181058").IsNotNull(transaction);
			
			// The cast assumes a fragment found under this tag is of type TFrag.
			TFrag oldFragment = (TFrag)SupportFragmentManager.FindFragmentByTag(tag);
			if(oldFragment != null) {
				// Beware of https://code.google.com/p/android/issues/detail?id=38018
				// and be sure it became the current fragment (see that same issue)
				transaction.Remove((Android.Support.V4.App.Fragment)oldFragment);
			}
			
			transaction.Add(containerViewId, newFragment, tag);
			if(oldFragment != null && cleanupAction != null) {
				// The cleanup runs immediately on the old fragment, before the caller commits the
				// transaction.
				cleanupAction(oldFragment); // Deferred delete has a glitch, so it must be done by the caller (who (hopefully) knows what to do
			}
			return newFragment;
		}
		#endregion public methods
		#region private types
		/// <summary>
		/// Both flags start false, so a new page does not start until it becomes current or is
		/// marked current by restored state.
		/// </summary>
		private class MyState {
			public bool FragmentStarted { get; set; }
			public bool IsCurrent { get; set; }
		}
		#endregion private types
	}
}
