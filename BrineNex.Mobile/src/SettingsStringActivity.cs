/*
 * A portrait screen for editing one text setting. IntentFor packs the title, subtitle, start
 * value, hint and maximum length into an Intent. OnCreate puts them into the toolbar, label, input
 * hint and edit box, and limits the length when the maximum is positive. OK and Cancel both end
 * through OnBackPressed, which always returns the current text under the Result key. The
 * m_okPressed flag alone decides between Ok and Canceled, so the system back key also reports
 * Canceled.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Widget;
using Google.Android.Material.TextField;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsStringActivity : FragmentActivityBase
    {
        public class StringIntentParameters
        {
            public string Title { get; set; }
            public string Subtitle { get; set; }
            public string StartValue { get; set; }
            public string Hint { get; set; }
            public int MaxStringSize { get; set; }
        }

        public static class IntentKeys
        {
            public static string Title => nameof(Title);
            public static string Subtitle => nameof(Subtitle);
            public static string StartValue => nameof(StartValue);
            public static string Hint => nameof(Hint);
            public static string MaxStringSize => nameof(MaxStringSize);
        }
        public static class ResultIntentKey
        {
            public static string Result => "Result";
        }

        public override string ScreenName => ScreenClassName.Value.SettingsString;

        /// <summary>
        /// These properties call FindViewById on each access instead of caching the view, so they
        /// work only after SetContentView in OnCreate.
        /// </summary>
        public EditText EdtInput => FindViewById<EditText>(Resource.Id.EdtInput);
        public TextView TxtLabel => FindViewById<TextView>(Resource.Id.TxtSubtitle);
        public Button BtnOk => FindViewById<Button>(Resource.Id.btnOk);
        public Button BtnCancel => FindViewById<Button>(Resource.Id.btnCancel);
        public TextInputLayout TxtInputLayout => FindViewById<TextInputLayout>(Resource.Id.skaTxtInputLayout);

        private string m_startValue;
        private bool m_okPressed;

        public override void OnBackPressed()
        {
            var intent = new Intent();
            intent.PutExtra(ResultIntentKey.Result, EdtInput.Text);

            // The text is attached even on cancel, so a caller must check the result code before
            // using it.
            SetResult(m_okPressed ? Result.Ok : Result.Canceled, intent);

            base.OnBackPressed();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.skaThermostatTextSettingsEdit);
            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Intent.GetStringExtra(IntentKeys.Title));

            m_startValue = Intent.GetStringExtra(IntentKeys.StartValue);
            // A missing or zero maximum leaves the field unlimited. A value of 16 adds a length
            // filter that stops input beyond 16 characters.
            var maxStringSize = Intent.GetIntExtra(IntentKeys.MaxStringSize, 0);
            TxtLabel.Text = Intent.GetStringExtra(IntentKeys.Subtitle);
            TxtInputLayout.Hint = Intent.GetStringExtra(IntentKeys.Hint);
            EdtInput.Text = m_startValue;

            if (maxStringSize > 0)
                EdtInput.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(maxStringSize) });

            EdtInput.RequestFocus();
            BtnCancel.Click += ((sender, args) => OnBackPressed());
            BtnOk.Click += ((sender, args) =>
            {
                // The flag is set before OnBackPressed so that the result code built there is Ok.
                m_okPressed = true;
                OnBackPressed();
            });
        }

        /// <summary>
        /// Each parameter is carried as an extra under the keys OnCreate reads. A MaxStringSize of
        /// 0 means the input length is not limited.
        /// </summary>
        public static Intent IntentFor(Context context, StringIntentParameters intentParams)
        {
            var intent = new Intent(context, typeof(SettingsStringActivity));
            intent.PutExtra(IntentKeys.Title, intentParams.Title);
            intent.PutExtra(IntentKeys.Subtitle, intentParams.Subtitle);
            intent.PutExtra(IntentKeys.StartValue, intentParams.StartValue);
            intent.PutExtra(IntentKeys.Hint, intentParams.Hint);
            intent.PutExtra(IntentKeys.MaxStringSize, intentParams.MaxStringSize);
            return intent;
        }
    }
}
