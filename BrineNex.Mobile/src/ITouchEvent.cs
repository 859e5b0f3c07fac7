/*
 * Exposes Android touch motion events through a standard .NET event.
 */
using System;
using Android.Views;

namespace BrineNex.Mobile
{
  public interface ITouchEvent
  {
    event EventHandler<MotionEvent> TouchEvent;
  }
}
