/*
 * Shows the "unable to change settings" screen, with a toolbar used as the action bar. Each time
 * the screen resumes it checks the planned-maintenance status and closes itself when the status is
 * either of the two connection-stopped values.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Infrastructure;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PreHeatingCommunicationErrorActivity : FragmentActivityBase
    {
        public override string ScreenName { get { return ScreenClassName._.PreHeatingCommunicationError; } }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PreHeatingCommunicationErrorSettingsActivity);
            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.new_unable_to_change_settings_title));
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The null-conditional means that when no planned-maintenance info exists, neither
            // comparison matches and the screen stays open.
            if (AppState._.HasPlannedMaintenance?.CurrentStatus == BrineNex.Mobile.Entities.Dtos.ePlannedMaintenance.activatedConnectionStopped || 
                AppState._.HasPlannedMaintenance?.CurrentStatus == BrineNex.Mobile.Entities.Dtos.ePlannedMaintenance.deactivatedConnectionStopped)
                Finish();
        }

        public static void StartMe(Context context)
        {
            // Fails the precondition with this id when context is null, before any intent is
            // built.
            Check.That<PreCondition>().WithId("170424115934").IsNotNull(context);
            var intent = new Intent(context, typeof(PreHeatingCommunicationErrorActivity));
            context.StartActivity(intent);
        }
    }
}
