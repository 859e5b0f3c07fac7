/*
 * Gives drawer activities a typed state object of type TState that is restored when the activity
 * is created and written out when Android saves instance state.
 */
using Android.OS;
using UtilsLite.Droid;

namespace BrineNex.Mobile.Infrastructure
{
    public abstract class ActivityWithDrawerBase<TState> : ActivityWithDrawerBase where TState : class, new()
    {
        private readonly RestorableState<TState> m_state;

        protected ActivityWithDrawerBase()
        {
            // The concrete subclass's full type name identifies this state, so each activity type
            // keeps its own entry.
            m_state = new RestorableState<TState>(GetType().FullName);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            m_state.Load(bundle);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            m_state.Save(outState);
        }

        protected TState _State => m_state.Value;
    }
}
