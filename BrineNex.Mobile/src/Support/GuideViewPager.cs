/*
 * A ViewPager that refuses all touch input, so the page changes only through NextOrStay and
 * PreviousOrStay. Each moves one page with a smooth scroll and stays put at either end.
 */
using System;
using BrineNex.Mobile.Infrastructure;
using AndroidX.ViewPager.Widget;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using ViewPager = AndroidX.ViewPager.Widget.ViewPager;


namespace BrineNex.Mobile.Support
{
	public class GuideViewPager : ViewPager
	{
		#region Public Interface
		protected GuideViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public GuideViewPager(Context context) : base(context) { }
		public GuideViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
		
		/// <summary>
		/// Returning false here and in OnTouchEvent disables swiping entirely.
		/// </summary>
		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			return false;
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}
		#endregion

		#region API
		public void NextOrStay()
		{
			// With six pages at index 5, the check 6 < 6 fails, so the pager stays on the last
			// page.
			if (CurrentItem + 1 < Adapter.Count)
			{
				SetCurrentItem(++CurrentItem, true);
			}
		}

		public void PreviousOrStay()
		{
			if (CurrentItem - 1 >= 0)
			{
				SetCurrentItem(--CurrentItem, true);
			}
		}
		#endregion
	}
}
