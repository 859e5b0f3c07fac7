/*
 * Gives a derived activity a typed state object. The object is loaded from the creation bundle
 * after the base OnCreate runs, and written into the outgoing bundle on save. It is keyed by the
 * runtime type's full name, so each concrete subclass passes its own key rather than this generic
 * base's.
 */
using Android.OS;
using UtilsLite.Droid;

namespace BrineNex.Mobile.Infrastructure
{
    public class LegacyFragmentActivityBase<TState> : LegacyFragmentActivityBase where TState : class, new()
    {
        private readonly RestorableState<TState> m_state;
        public LegacyFragmentActivityBase()
        {
            m_state = new RestorableState<TState>(GetType().FullName);
        }
        //--------------------------------------------------------------------
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            m_state.Load(bundle);
        }
        //--------------------------------------------------------------------
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            m_state.Save(outState);
        }

        protected TState _State { get { return m_state.Value; } }
    }
}
