using System;
using Android.Views;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Gesture listener that also tells horizontal swipes: a fling longer than the distance
    /// threshold and faster than the velocity threshold, more horizontal than vertical, raises
    /// SwipeRight (finger moving right) or SwipeLeft.
    /// </summary>
    public class SwipeGestureListener : GestureListenerBase
    {
        private readonly int m_minDistance;
        private readonly int m_minVelocity;

        public SwipeGestureListener(int minDistance, int minVelocity)
        {
            m_minDistance = minDistance;
            m_minVelocity = minVelocity;
        }

        public event EventHandler SwipeRight;

        public event EventHandler SwipeLeft;

        /// <summary>
        /// The down event is consumed, so the detector goes on to report the fling.
        /// </summary>
        public override bool OnDown(MotionEvent e)
        {
            return true;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            if (e1 == null || e2 == null) return false;

            var dx = e2.GetX() - e1.GetX();
            var dy = e2.GetY() - e1.GetY();
            if (Math.Abs(dx) <= Math.Abs(dy) || Math.Abs(dx) <= m_minDistance || Math.Abs(velocityX) <= m_minVelocity)
                return false;

            var handler = dx > 0 ? SwipeRight : SwipeLeft;
            handler?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}
