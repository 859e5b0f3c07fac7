/*
 * Lets the user pick a comfort or economy temperature and returns the choice to the activity that
 * launched it. OnCreate reads both temperatures, a flag saying which one is being edited, a
 * cooling flag and a registry handle from the Intent. It shows both values with the edited one
 * styled as selected, then hosts a TemperatureListFragment seeded with the current value and a
 * recommended default. When the fragment raises TempSelected, the handler reads the fragment's
 * SelectedTemperature, sends it back with Result.Ok and finishes.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile.TimeProgramming
{
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProgTempTuningActivity : FragmentActivityBase
    {
        /// <summary>
        /// Extra names shared with the launching code: it supplies the inputs and reads the chosen
        /// value back under Result.
        /// </summary>
        public class IntentKeys
        {
            public const String EconomyTemp = "economyTemp";
            public const String ComfortTemp = "comfortTemp";
            public const String NumericVariable = "numericVariable";
            public const String IsEconomyTemp = "isEconomyTemp";
            public const String IsCooling = "isCooling";            
            public const String Result = "result";
        }

        /// <summary>
        /// Assigned in OnCreate before TempSelected is subscribed, so the selection handler can
        /// read SelectedTemperature from it.
        /// </summary>
        private TemperatureListFragment m_tmpListFragment;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ProgTempTuning);

            TextView economyTempTextView = FindViewById<TextView>(Resource.Id.economyTemperature);
            TextView comfortTempTextView = FindViewById<TextView>(Resource.Id.comfortTemperature);

            // In cooling mode the economy label is made Invisible rather than Gone, so it still
            // takes up its space in the layout; its text and style are set below anyway.
            if (Intent.GetBooleanExtra(IntentKeys.IsCooling, false))
            {
                economyTempTextView.Visibility = ViewStates.Invisible;           
            }
            
            FragmentTransaction ft = SupportFragmentManager.BeginTransaction();

            _SetToolbarAsActionBar(true);
            SupportActionBar.SetTitle(Resource.String.title_edit_temp);

            // A missing extra becomes -1, which is then formatted for display and can also become
            // the initial list value.
            decimal comfortTemp = (decimal)Intent.GetDoubleExtra(IntentKeys.ComfortTemp, -1D);
            decimal economyTemp = (decimal)Intent.GetDoubleExtra(IntentKeys.EconomyTemp, -1D);

            comfortTempTextView.Text = Infrastructure.UIHelper.FormatTemperature(comfortTemp);
            economyTempTextView.Text = Infrastructure.UIHelper.FormatTemperature(economyTemp);
            Boolean isEconomyTemp = Intent.GetBooleanExtra(IntentKeys.IsEconomyTemp, false);
            Double initialTemp;
            
            // isEconomyTemp decides which label gets the selected look and which of the two values
            // seeds the temperature list.
            if (isEconomyTemp)
            {
                comfortTempTextView.SetTextColor(this.Resources.GetColor(Resource.Color.temp_selected_text));
                comfortTempTextView.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.temperature_left_unselected));
                economyTempTextView.SetTextColor(Color.White);
                economyTempTextView.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.temperature_right_selected));
                initialTemp = (Double) economyTemp;
            }
            else
            {
                economyTempTextView.SetTextColor(this.Resources.GetColor(Resource.Color.temp_selected_text));
                economyTempTextView.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.temperature_left_unselected));
                comfortTempTextView.SetTextColor(Color.ParseColor("#576066"));
                comfortTempTextView.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.temperature_left_selected));
                initialTemp = (Double) comfortTemp;
            }

            // The NumericVariable extra arrives as a string and is cast to a TempDataRegistry
            // handle; GetObject then fetches the variable it refers to.
            var nvHandle = (TempDataRegistry.Handle<NumericVariable>)Intent.GetStringExtra(IntentKeys.NumericVariable);

            var numVar = nvHandle.GetObject();

            // If coming from input parameters, default to inital recommended setting
            Double defaultTmpValue = isEconomyTemp ? AppSettings.Value.RecommendedEconomyTemp : AppSettings.Value.RecommendedComfortTemp;
            
            // The fragment gets the variable, the currently set value and the recommended default
            // that AppSettings gives for the temperature being edited.
            m_tmpListFragment = TemperatureListFragment.NewInstance(numVar, initialTemp, defaultTmpValue);
            ft.Add(Resource.Id.root, m_tmpListFragment);
            ft.Commit();

            // The fragment is subscribed to only after its transaction is committed; the handler
            // needs m_tmpListFragment to be set, which it is by this point.
            m_tmpListFragment.TempSelected += _Handle_TemperatureListFragment_Selected;

            FontManager.Current.SetTypeface(economyTempTextView);
            FontManager.Current.SetTypeface(comfortTempTextView);
        }

        private void _Handle_TemperatureListFragment_Selected(object sender, EventArgs eventArgs)
        {
            // The assertion guards the unwrapping of SelectedTemperature.Value just below.
            Check.That<Assertion>().WithId("710201000410").IsNotNull(m_tmpListFragment.SelectedTemperature);
            // Pass the result back to the calling Activity
            Intent result = new Intent();
            result.PutExtra(IntentKeys.Result, m_tmpListFragment.SelectedTemperature.Value);
            // Setting Result.Ok before Finish is what delivers the result Intent to the launching
            // activity's result callback.
            SetResult(Result.Ok, result);
            Finish();
        }
    }
}
