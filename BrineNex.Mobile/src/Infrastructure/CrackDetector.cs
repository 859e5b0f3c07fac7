/*
 * Reports root ("crack") symptoms found by the RootBeer library as a list of check names.
 * CrackSymptoms runs the checks and turns any exception into an empty result. IsCracked is simply
 * "the list is non-empty". The detailed checks only run when RootBeer's overall IsRooted is true.
 */
using BrineNex.Mobile.Core.Infrastructure;
using Android.App;
using Com.Scottyab.Rootbeer;
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    // https://github.com/scottyab/rootbeer
    // https://github.com/xamarin/monodroid-samples/tree/master/androidx/Rootbeer

    public class CrackDetector : 
        DiagnosableObject, 
        ICrackDetector
    {

        public IEnumerable<string> CrackSymptoms()
        {

            IEnumerable<string> symptoms = null;

            try
            {
                // ToList forces the lazy iterator inside the try, so exceptions thrown by RootBeer
                // checks are caught here and not later by the caller.
                symptoms = _RootBeer(Application.Context).ToList();
            }
            catch (Exception exc)
            {
                // After a failure, symptoms stays null. Any names already produced are discarded,
                // and the caller gets an empty list.
                ExceptionManager
                    .Manage(exc);
            }

            return symptoms ?? new List<string>();
        }

        /// <summary>
        /// Yields the name of each check that reports true, in a fixed order. The order and the
        /// strings are what CrackSymptoms returns.
        /// </summary>
        static IEnumerable<string> _RootBeer(Android.Content.Context ctx)
        {
            var beer = new RootBeer(ctx);

            // If IsRooted is false, no individual check runs. If IsRooted is true but none of the
            // checks below fires, the list is empty and IsCracked reports false.
            if(!beer.IsRooted)
            {
                yield break;
            }
            if(beer.DetectRootManagementApps())
            {
                yield return "DetectRootManagementApps";
            }
            if(beer.DetectPotentiallyDangerousApps())
            {
                yield return "DetectPotentiallyDangerousApps";
            }
            if (beer.DetectTestKeys())
            {
                yield return "DetectTestKeys";
            }
            if (beer.CheckForBusyBoxBinary())
            {
                yield return "CheckForBusyBoxBinary";
            }
            if (beer.CheckForSuBinary())
            {
                yield return "CheckForSuBinary";
            }
            if (beer.CheckSuExists())
            {
                yield return "CheckSuExists";
            }
            if (beer.CheckForRWPaths())
            {
                yield return "CheckForRWPaths";
            }
            if (beer.CheckForDangerousProps())
            {
                yield return "CheckForDangerousProps";
            }
            if (beer.CheckForRootNative())
            {
                yield return "CheckForRootNative";
            }
            if (beer.DetectRootCloakingApps())
            {
                yield return "DetectRootCloakingApps";
            }
            if (beer.CheckForMagiskBinary())
            {
                yield return "CheckForMagiskBinary";
            }
        }

        /// <summary>
        /// True as soon as one symptom is found. All checks run once in CrackSymptoms() before
        /// Any() looks at the result.
        /// </summary>
        public bool IsCracked()
        {
            return CrackSymptoms().Any();
        }
    }
}
