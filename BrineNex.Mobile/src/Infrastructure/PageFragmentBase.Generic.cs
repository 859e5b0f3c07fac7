/*
 * Adds to the page base a typed state object that is saved into and restored from the
 * instance-state bundle. The key is the subclass's full type name, so each page type has its own
 * entry and does not collide with the base class's fixed-key state.
 */
using Android.OS;
using UtilsLite.Droid;
using Android.Views;

namespace BrineNex.Mobile.Infrastructure {
	/// <summary>
	/// Base class for pages having a properly defined state class.
	/// </summary>
	/// <typeparam name="TState">The type of the state class.</typeparam>
	public abstract class PageFragmentBase<TState> : PageFragmentBase where TState : class, new() {
		#region fields
		private readonly RestorableState<TState> m_state;
        #endregion fields
        #region constructors
        protected PageFragmentBase() {
			string key = GetType().FullName;
			m_state = new RestorableState<TState>(key);
		}
		#endregion constructors
		#region PageFragmentBase overrides
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			var retval = base.OnCreateView(inflater, container, savedInstanceState);
			// The load runs after base.OnCreateView, which has already called _DoCreateView, so
			// _State is not yet restored while the subclass builds its view.
			m_state.Load(savedInstanceState);
			return retval;
		}
		
		public override void OnSaveInstanceState(Bundle outState) {
			base.OnSaveInstanceState(outState);
			m_state.Save(outState);
		}
        #endregion PageFragmentBase overrides
		#region protected properties
		protected TState _State { get { return m_state.Value; } }
        #endregion protected properties
    }
}
