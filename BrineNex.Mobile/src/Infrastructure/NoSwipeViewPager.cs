using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Utility view pager that disables swipe navigation among pages,
    /// allowing only programmatic navigation
    /// </summary>
    /// <remarks>
    /// This is useful when there's the need to implement swipe
    /// navigation but disabling scroll navigation to avoid
    /// messy behavior on screen during user navigations.
    /// </remarks>
    public class NoSwipeViewPager : ViewPager
    {
        #region JNI/Binding constructors
        /// <summary>
        /// Required by the Xamarin runtime to wrap an existing Java instance.
        /// </summary>
        protected NoSwipeViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {}

        // Constructor needed when using Android Studio
        public NoSwipeViewPager(Context context) : base(context)
        { }

        /// <summary>
        /// Used when the pager is inflated from an XML layout.
        /// </summary>
        public NoSwipeViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        { }
        #endregion

        /// <summary>
        /// Returning false lets child views keep receiving touches, so page content stays
        /// interactive.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Disable event to be handled
            return false;
        }

        /// <summary>
        /// Pages therefore change only through code such as setting the current item.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            // Disable event to be handled
            return false;
        }
    }
}
