/*
 * An extension method that tells whether an activity is of a given type, and returns false for a
 * null activity.
 */
using Android.App;

namespace BrineNex.Mobile.Infrastructure
{
    public static class ActivityHelper
    {
        public static bool Is<TActivity>(this Activity self)
            where TActivity : Activity
        {
            if (self == null)
                return false;
            
            return self is TActivity;
        }
    }
}
