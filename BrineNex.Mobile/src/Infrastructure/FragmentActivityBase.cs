/*
 * Gives activities a typed state object that is restored in OnCreate and written out in
 * OnSaveInstanceState.
 */
using Android.OS;

using UtilsLite.Droid;

namespace BrineNex.Mobile.Infrastructure
{
	public class FragmentActivityBase<TState> : FragmentActivityBase where TState : class, new()
	{
		public FragmentActivityBase()
		{
			// The state is keyed by the concrete subclass's full type name.
			this.m_state = new RestorableState<TState>(this.GetType().FullName);
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			this.m_state.Load(bundle);
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);

			this.m_state.Save(outState);
		}

		protected TState _State
		{
			get { return this.m_state.Value; }
		}

		private readonly RestorableState<TState> m_state;
	}
}
