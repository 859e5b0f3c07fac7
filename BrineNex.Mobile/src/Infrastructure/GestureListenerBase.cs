using System;
using Android.Views;
using UtilsLite.Diagnostics;
using UtilsLite;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Gesture listener base class. The client that create instance of this class 
    /// must override the virtual methods in the base class.
    /// </summary>
    public abstract class GestureListenerBase : DiagnosableObject
    {
        /// <summary>
        /// Raised when the user touches the screen and then releases.
        /// </summary>
        /// <remarks>The sender is this instance and the event argument is a <see cref="MotionEvent"/></remarks>
        public event System.EventHandler<EventArgs<MotionEvent>> SingleTapUp;

        /// <summary>
        /// Raised when the user touches the screen for a long period of time.
        /// </summary>
        /// <remarks>The sender is this instance and the event argument is a <see cref="MotionEvent"/></remarks>
        public event System.EventHandler<EventArgs<MotionEvent>> LongPress;

        /// <summary>
        /// Notified when a tap occurs with the down <see cref="MotionEvent"/> that triggered it. This will be triggered immediately for every down event. All other events should be preceded by this.
        /// </summary>
        /// <param name="e">e</param>
        /// <returns>
        /// true if the event is consumed, else false
        /// </returns>
        public virtual bool OnDown(MotionEvent e)
        {
            // Returning false leaves the down event unconsumed; Android's gesture detector then
            // stops reporting the rest of the gesture to a view that relies on this result, so
            // overrides wanting taps or flings usually return true here.
            return false;
        }

        /// <summary>
        /// Notified of a fling event when it occurs with the initial on down <see cref="MotionEvent" /> and the matching up <see cref="MotionEvent"/>. 
        /// The method is also notified of the velocity of the fling in pixels per second along both axis.
        /// </summary>
        /// <param name="e1">e1</param>
        /// <param name="e2">e2</param>
        /// <param name="velocityX">velocity X</param>
        /// <param name="velocityY">velocity Y</param>
        /// <returns>
        /// true if the event is consumed, else false
        /// </returns>
        public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            // The default ignores flings and lets the event pass on to other handlers.
            return false;
        }

        /// <summary>
        /// Notified when a scroll occurs with the initial on down <see cref="MotionEvent"/> and the current move <see cref="MotionEvent"/>. 
        /// The distance is also notified in pixels along both axis.
        /// </summary>
        /// <param name="e1">e1</param>
        /// <param name="e2">e2</param>
        /// <param name="distanceX">distance X</param>
        /// <param name="distanceY">distance Y</param>
        /// <returns>
        /// true if the event is consumed, else false
        /// </returns>
        public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            // The default ignores scrolls; distances are the change since the previous scroll
            // callback, not since the down event.
            return false;
        }

        /// <summary>
        /// The user has performed a down <see cref="MotionEvent"/> and not performed a move or up yet. 
        /// This event is commonly used to provide visual feedback to the user to let them know that their action has been recognized i.e. 
        /// shows a indication of being pressed.
        /// </summary>
        /// <param name="e">e</param>
        public virtual void OnShowPress(MotionEvent e)
        {
        }

        /// <summary>
        /// Notified when a tap occurs with the up <see cref="MotionEvent"/> that triggered it.
        /// </summary>
        /// <param name="e">e</param>
        /// <returns>
        /// true if the event is consumed, else false
        /// </returns>
        public virtual bool OnSingleTapUp(MotionEvent e)
        {
            // Copy the delegate first so a handler unsubscribing on another thread between the
            // check and the call cannot cause a null invocation.
            EventHandler<EventArgs<MotionEvent>> handler = SingleTapUp;
            if (handler != null)
            {
                handler(this, new EventArgs<MotionEvent>(e));
            }

            // Raising the event does not consume the tap; subscribers get notified while the view
            // still processes the event normally.
            return false;
        }

        /// <summary>
        /// Notified when a long press occurs with the initial <see cref="MotionEvent" /> that trigged it.
        /// </summary>
        /// <param name="e">e</param>
        public virtual void OnLongPress(MotionEvent e)
        {
            // Same local copy as for SingleTapUp, so the null check and the invocation see the
            // same delegate.
            EventHandler<EventArgs<MotionEvent>> handler = LongPress;
            if (handler != null)
            {
                handler(this, new EventArgs<MotionEvent>(e));
            }
        }
    }
}
