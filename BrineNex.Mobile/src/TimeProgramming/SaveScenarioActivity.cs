/*
 * Asks the user for a scenario name and hands it back to the launching activity. Pressing the
 * enter button trims the typed text; a non-blank name is returned under IntentKeys.ScenarioName
 * with Result.Ok, while a blank one closes the screen without setting a result.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Styles;

namespace BrineNex.Mobile.TimeProgramming
{
    [Activity(Theme = "@style/Theme.Default",
                            ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SaveScenarioActivity : FragmentActivityBase
    {
        public class IntentKeys
        {
            /// <summary>
            /// Key under which the caller finds the trimmed name.
            /// </summary>
            public const String ScenarioName = "ScenarioName";
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SaveScenarioLayout);
            _SetToolbarAsActionBar(true);
            SupportActionBar.SetTitle(Resource.String.SaveScenarioActivity_Title);
            // Applies the app font to every view below the ROOT view in one pass.
            FontManager.Current.SetTypefaceRecursive(FindViewById<View>(Resource.Id.ROOT));            

            var button = FindViewById<Button>(Resource.Id.enterButton);

            button.Click += _Handle_ButtonEdit_Click;

            var scenarioName = FindViewById<EditText>(Resource.Id.scenarioName);

            // The field starts empty each time the activity is created.
            scenarioName.Text = String.Empty;
        }

        private void _Handle_ButtonEdit_Click(object sender, EventArgs e)
        {   
            string scenarioName = _ScenarioName();

            // Finishing without SetResult leaves Android's default canceled result, so the caller
            // receives no name.
            if (scenarioName.IsNullOrBlank())
            {
                Finish();
                return;
            }

            var output = new Intent();
            output.PutExtra(IntentKeys.ScenarioName, scenarioName);
            SetResult(Result.Ok, output);
            Finish();
        }

        private String _ScenarioName()
        {
            // Trimming means "  Home  " is returned as "Home", and whitespace-only input counts as
            // blank.
            return FindViewById<EditText>(Resource.Id.scenarioName).Text.Trim();
        }
    }
}
