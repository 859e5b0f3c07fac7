/*
 * Pops up a numeric picker: the caller passes title, step, bounds, start value and decimal count
 * as intent extras, the user steps the value with plus and minus buttons, and OK sends it back as
 * the activity result. The value lives in m_value, and each step is clamped against one bound of
 * the range built from the extras. Cancel returns a cancelled result with no data. The display
 * format is built once in OnCreate from the decimal count and reused by every handler that redraws
 * the value.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using System;
using System.Globalization;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.RaldetraDiagnostics
{
    [Activity(Theme = "@style/Theme.RaldetraNumericUpDownPopUp")]
    public class RaldetraNumericUpDownPopupActivity : FragmentActivityBase
    {
        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

        /// <summary>
        /// Keys used for passing information to and from the activity.
        /// </summary>
        public class IntentKeys
        {
            // Input
            public const string Title = "Title";
            public const string Step = "Step";
            public const string UpperBound = "UpperBound";
            public const string LowerBound = "LowerBound";
            public const string InputValue = "InputValue";

            // Output
            public const string OutPutValue = "OutputValue";
            /// <summary>
            /// Decimals is read from the incoming intent in OnCreate; OutPutValue is the only key
            /// written to the reply.
            /// </summary>
            public const string Decimals = "NumOfDecimals";
        }

        /// <summary>
        /// Current value: it starts at InputValue and moves by m_step on each plus or minus click.
        /// </summary>
        private double m_value;
        private double m_step;
        private Range<double> m_range;

        private int m_numOfDecimals;

        private string m_numOfDecimalFormatPart;

        public override string ScreenName
        {
            get
            {
                return ScreenClassName._.NumericUpDownPopup;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.NumericUpDownPopupLayout);

            FindViewById<TextView>(Resource.Id.toggleOption).Text = Intent.GetStringExtra(IntentKeys.Title);

            // Defaults when the caller omits extras: step 1, range 0 to 30, start value at the
            // lower bound and 0 decimals.
            m_step = Intent.GetDoubleExtra(IntentKeys.Step, 1);

            m_range = new Range<double>(
                Intent.GetDoubleExtra(IntentKeys.LowerBound, 0),
                Intent.GetDoubleExtra(IntentKeys.UpperBound, 30));

            // The start value is not clamped, and each button checks only its own bound: with
            // bounds 0 to 30, a start of 40 becomes 30 after one plus but 39 after one minus.
            m_value = Intent.GetDoubleExtra(IntentKeys.InputValue, m_range.LowerBound);

            m_numOfDecimals = Intent.GetIntExtra(IntentKeys.Decimals, 0);

            // Must run before any ToString below: m_stringFormat starts as the "N{0}" pattern and
            // is passed through FormatMe with the decimal count here; if that yields "N2", then
            // 21.5 shows as "21.50".
            m_stringFormat = m_stringFormat.FormatMe(m_numOfDecimals);

            // Written with the app's system culture, while the setting bar below and the
            // plus/minus handlers write their val view with the invariant culture.
            FindViewById<TextView>(Resource.Id.val).Text = m_value.ToString(m_stringFormat, AppEnvironment._.SystemCulture);

            FindViewById<Button>(Resource.Id.btnOk).Click += _Handle_BtnOk_Click;

            FindViewById<Button>(Resource.Id.btnCancel).Click += _Handle_BtnCancel_Click;

            _InitSettingValueBar(Resource.Id.SettingValueId);
        }

        /// <summary>
        /// The click handlers find this bar again from the clicked button, so they depend on each
        /// button sitting inside a LinearLayout that is a direct child of the bar.
        /// </summary>
        private void _InitSettingValueBar(int resource)
        {
            var settingValueLine = FindViewById<LinearLayout>(resource);

            settingValueLine.FindViewById<TextView>(Resource.Id.val).Text = m_value.ToString(m_stringFormat, CultureInfo.InvariantCulture);

            settingValueLine.FindViewById<Button>(Resource.Id.btnAdd).Click += _Handle_add_value;
            settingValueLine.FindViewById<Button>(Resource.Id.btnSub).Click += _Handle_sub_value;
        }

        private void _Handle_BtnCancel_Click(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        /// <summary>
        /// The reply carries only the value, as a double under OutPutValue; Finish hands it to the
        /// activity that started this one for a result.
        /// </summary>
        private void _Handle_BtnOk_Click(object sender, EventArgs e)
        {
            Intent replyIntent = new Intent();

            replyIntent.PutExtra(IntentKeys.OutPutValue, m_value);

            SetResult(Result.Ok, replyIntent);

            Finish();
        }

        private void _Handle_add_value(object sender, EventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                // The button's grandparent is taken as the bar; either cast throws
                // InvalidCastException if the layout nesting changes.
                var settingValueLine = (LinearLayout)((LinearLayout)button.Parent).Parent;

                // Example: step 0.5, value 29.8, upper bound 30: the sum 30.3 is clamped to 30.
                m_value += m_step;

                if (m_value > m_range.UpperBound)
                {
                    m_value = m_range.UpperBound;
                }
                settingValueLine.FindViewById<TextView>(Resource.Id.val).Text =
                    m_value.ToString(m_stringFormat, CultureInfo.InvariantCulture);
            }
        }

        private void _Handle_sub_value(object sender, EventArgs e)
        {
            var button = sender as Button;

            if (button != null)
            {
                var settingValueLine = (LinearLayout)((LinearLayout)button.Parent).Parent;

                // Example: step 1, value 0.4, lower bound 0: the difference -0.6 is clamped to 0.
                m_value -= m_step;

                if (m_value < m_range.LowerBound)
                {
                    m_value = m_range.LowerBound;
                }

                settingValueLine.FindViewById<TextView>(Resource.Id.val).Text =
                    m_value.ToString(m_stringFormat, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Set as a field initialiser, so it holds the raw pattern before OnCreate runs and
        /// replaces it with the decimal-specific one.
        /// </summary>
        private string m_stringFormat = "N{0}";
    }
}
