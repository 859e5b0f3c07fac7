/*
 * Picks the enter and exit slide animations for a screen transition.
 */
using System;
using BrineNex.Mobile;
using BrineNex.Mobile.Infrastructure;

namespace UtilsLite.Droid
{
    public static class TransitionHelper
    {
        /// <summary>
        /// The enter and exit animations of a screen change.
        /// </summary>
        public static Tuple<int, int> GetAnimationTuple(eTransition transition)
        {
            // Only SlideinFromLeft slides from the left, and every other value slides from the
            // right.
            return transition == eTransition.SlideinFromLeft
                ? Tuple.Create(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right)
                : Tuple.Create(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
        }
    }
}
