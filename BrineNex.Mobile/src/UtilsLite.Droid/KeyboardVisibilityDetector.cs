using Android.App;
using Android.Views;

namespace UtilsLite.Droid
{
    public static class KeyboardVisibilityDetector
    {
        /// <summary>
        /// The activity hands its layout passes on to the detector, which tells it when the
        /// on-screen keyboard comes or goes: the content then is thresholdDp shorter than the
        /// window or more.
        /// </summary>
        public static KeyboardVisibilityDetector<TActivity> Create<TActivity>(TActivity activity, int thresholdDp)
            where TActivity : Activity, IKeyboardVisibilityChangedListener, ViewTreeObserver.IOnGlobalLayoutListener
        {
            return new KeyboardVisibilityDetector<TActivity>(activity, thresholdDp);
        }
    }

    public class KeyboardVisibilityDetector<TActivity>
        where TActivity : Activity, IKeyboardVisibilityChangedListener, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private readonly TActivity m_activity;
        private readonly int m_thresholdDp;
        private bool m_visible;

        public KeyboardVisibilityDetector(TActivity activity, int thresholdDp)
        {
            m_activity = activity;
            m_thresholdDp = thresholdDp;
            _Content().ViewTreeObserver.AddOnGlobalLayoutListener(activity);
        }

        public void OnGlobalLayout()
        {
            var content = _Content();
            var hiddenPx = content.RootView.Height - content.Height;
            var visible = hiddenPx > m_thresholdDp * m_activity.Resources.DisplayMetrics.Density;
            if (visible == m_visible) return;
            m_visible = visible;
            m_activity.OnKeyboardVisibilityChanged(visible);
        }

        private View _Content() => m_activity.FindViewById(Android.Resource.Id.Content);
    }
}
