using Android.Content;
using Android.Util;
using Android.Views;

namespace UtilsLite.Droid
{
    /// <summary>
    /// A view that keeps a state object of its own (as the screens keep theirs in RestorableState).
    /// </summary>
    public class ViewWithState<TState> : View where TState : class, new()
    {
        public ViewWithState(Context context) : base(context)
        {
        }

        public ViewWithState(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewWithState(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ViewWithState(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected TState _State
        {
            get { return m_state; }
        }

        private readonly TState m_state = new TState();
    }
}
