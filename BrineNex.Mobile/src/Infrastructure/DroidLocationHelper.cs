/*
 * Location helpers: conversion to the maps LatLng type, and a choice between two fixes that weighs
 * how recent each is against how accurate it is. Recency decides first; accuracy and provider only
 * matter when the two fixes are within two minutes of each other.
 */
using Android.Gms.Maps.Model;
using Android.Locations;
using BrineNex.Common;
using BrineNex.Common.Communications.Models;
using Google.Android.Material.TextField;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    public static class DroidLocationHelper
    {
        /// <summary>
        /// Two minutes in milliseconds (120000), the same unit as Location.Time.
        /// </summary>
        const int k_twoMinutes = 1000 * 60 * 2;

        public static LatLng ToLatLng(this Location self)
        {
            Check
                .That<PreCondition>()
                .WithId("190215121149")
                .IsNotNull(self);

            return new LatLng(self.Latitude, self.Longitude);
        }


        // https://developer.android.com/guide/topics/location/strategies.html

        public static Location BestLocation(Location one, Location other)
        {
            // When only one fix is present, that fix wins.
            if (one == null && other == null)
                return null;

            if (one == null)
                return other;

            if (other == null)
                return one;

            // A positive delta means one is newer. A fix 150000 ms newer goes beyond k_twoMinutes
            // and wins at once.
            var delta = one.Time - other.Time;

            var isSignificantlyNewer = delta > k_twoMinutes; // ~2 minutes
            var isSignificantlyOlder = delta < -k_twoMinutes;
            var isNewer = delta > 0;

            if (isSignificantlyNewer)
            {
                return one;
            }
            if (isSignificantlyOlder)
            {
                return other;
            }

            // Accuracy is a radius, so a smaller value is better. The int cast truncates: 10.7
            // against 10.2 gives 0, and the two count as equally accurate.
            var accuracyDelta = (int)(one.Accuracy - other.Accuracy);

            var isLessAccurate = accuracyDelta > 0;
            var isMoreAccurate = accuracyDelta < 0;
            var isSignificantlyLessAccurate = accuracyDelta > 200;

            bool isFromSameProvider = one.Provider == other.Provider;


            if (isMoreAccurate)
            {
                return one;
            }
            if (isNewer && !isLessAccurate)
            {
                return one;
            }
            // A newer fix that is worse by 200 or less still wins if it comes from the same
            // provider. For example, 30 s newer with accuracy 150 against 20 gives a delta of 130
            // and wins. At 250 against 20 the delta is 230, and the other fix is kept.
            if (isNewer && !isSignificantlyLessAccurate && isFromSameProvider)
            {
                return one;
            }

            // Ties, such as the same time and the same accuracy, go to other.
            return other;
        }

    }
}
