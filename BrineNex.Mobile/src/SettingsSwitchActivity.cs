/*
 * A portrait screen for one on/off setting. IntentFor packs the page title, title, description and
 * start value into an Intent. OnCreate reads them once through IntentValues, shows the title in
 * both the toolbar and a text view, and sets the switch and its text label from the start value.
 * The label then follows later switch changes. Leaving through back returns the switch state under
 * the Result key with a result code of Ok every time, so the code alone does not show whether
 * anything changed.
 */
using Android.App;
using AndroidX.AppCompat.Widget;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsSwitchActivity : FragmentActivityBase
    {
        public class SwitchIntentParameters
        {
            public string PageTitle { get; set; }
            public string Title { get; set; }
            public string Description { get; set; }
            public bool StartValue { get; set; }
        }

        public static class IntentKeys
        {
            public static string PageTitle => "PageTitle";
            public static string Title => "Title";
            public static string Description => "Description";
            public static string StartValue => "StartValue";
        }

        public static class ResultIntentKey
        {
            public static string Result => "Result";
        }

        /// <summary>
        /// Reads every extra once. A missing StartValue defaults to false, so the switch starts
        /// off.
        /// </summary>
        private class IntentValues
        {
            public IntentValues(Intent intent)
            {
                PageTitle = intent.GetStringExtra(IntentKeys.PageTitle);
                Title = intent.GetStringExtra(IntentKeys.Title);
                Description = intent.GetStringExtra(IntentKeys.Description);
                StartValue = intent.GetBooleanExtra(IntentKeys.StartValue, false);
            }

            public string PageTitle { get; }
            public string Title { get; }
            public string Description { get; }
            public bool StartValue { get; }
        }

        private IntentValues m_intentValues;
        public override string ScreenName => ScreenClassName.Value.SettingsSwitch;
        /// <summary>
        /// Each accessor looks the view up again on every call and works only after SetContentView
        /// in OnCreate.
        /// </summary>
        private TextView _TxtTitle => FindViewById<TextView>(Resource.Id.TxtTitle);
        private TextView _TxtDescription => FindViewById<TextView>(Resource.Id.TxtDescription);
        private TextView _TxtSwitchValue => FindViewById<TextView>(Resource.Id.TxtSwitchValue);
        private SwitchCompat _SwitchValue => FindViewById<SwitchCompat>(Resource.Id.SwitchValue);

        public override void OnBackPressed()
        {
            var intent = new Intent();
            intent.PutExtra(ResultIntentKey.Result, _SwitchValue.Checked);

            // The code is Ok on every back exit, even when the switch was never touched.
            SetResult(Result.Ok, intent);

            base.OnBackPressed();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.skaThermostatSwitchSettings);

            m_intentValues = new IntentValues(Intent);

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(m_intentValues.Title);

            _TxtTitle.Text = m_intentValues.Title;
            _TxtDescription.Text = m_intentValues.Description;

            _SwitchValue.Checked = m_intentValues.StartValue;
            _TxtSwitchValue.Text = m_intentValues.StartValue.ToOnOff();
            // The label follows each change by reading the switch from sender, matching the text
            // set from StartValue just above.
            _SwitchValue.CheckedChange += (sender, args) => _TxtSwitchValue.Text = ((SwitchCompat)sender).Checked.ToOnOff();
        }
        /// <summary>
        /// Packs each parameter under the same keys IntentValues reads, so renaming a key means
        /// changing both places.
        /// </summary>
        public static Intent IntentFor(Context context, SwitchIntentParameters intentParams)
        {
            var intent = new Intent(context, typeof(SettingsSwitchActivity));
            intent.PutExtra(IntentKeys.PageTitle, intentParams.PageTitle);
            intent.PutExtra(IntentKeys.Title, intentParams.Title);
            intent.PutExtra(IntentKeys.Description, intentParams.Description);
            intent.PutExtra(IntentKeys.StartValue, intentParams.StartValue);
            return intent;
        }
    }
}
