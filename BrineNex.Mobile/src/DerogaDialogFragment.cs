/*
 * Shows a bottom-sheet time picker in 24-hour view whose minutes move only in quarter hours, for a
 * time passed in as DateTime ticks. OnCreateView gives the picker's minute spinner an eight-entry
 * list and maps the incoming minute to an index into it. Saving turns the hour and the chosen
 * entry into minutes since midnight, stores them in Arguments and raises OnSave. OnDismiss raises
 * Cancel, guarded by m_saved, so Cancel follows a dismissal that no save came before.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Droid;
using UtilsLite.Extensions;

namespace BrineNex.Mobile
{
    public class DerogaDialogFragment : BottomSheetDialogFragmentBase
    {
        public class BundleKeys
        {
            public const string ExpiresOnResult = "ExpiresOnResult";
            public const string ExpiresOn = "ExpiresOn";
            public const string Title = "Title";
            public static string SubTitle = "SubTitle";
        }

        private TimePicker m_timePicker;

        private bool m_saved;

        /// <summary>
        /// Display labels for the minute spinner; the value the TimePicker reports as its minute is
        /// an index into this array.
        /// </summary>
        private readonly string[] m_minutesDisplayValue = new[] { "00", "15", "30", "45", "00", "15", "30", "45" };

        public event EventHandler OnSave;
        public event EventHandler Cancel;

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflating through a wrapper themed with the BottomSheetDialog style makes the
            // picker's views take that style.
            var ctw = new ContextThemeWrapper(Activity, Resource.Style.BottomSheetDialog);
            var mainViewCloned = inflater.CloneInContext(ctw).Inflate(Resource.Layout.fragment_deroga_dialog, container, false);

            m_timePicker = mainViewCloned.FindViewById<TimePicker>(Resource.Id.timePicker);

            // The TimePicker's minute spinner is found as the descendant NumberPicker whose range
            // ends at 59; First throws if there is no such spinner.
            var minutes = mainViewCloned.Descendants().OfType<NumberPicker>().ToList().First(x => x.MaxValue == 59);
            minutes.MinValue = 0;
            // After this the spinner value is an index from 0 to 7 into m_minutesDisplayValue, not
            // a minute.
            minutes.MaxValue = 7;
            minutes.SetDisplayedValues(m_minutesDisplayValue);
            var arguments = Arguments;
            var expiresOn = arguments.GetLong(BundleKeys.ExpiresOn);
            var title = arguments.GetString(BundleKeys.Title);
            var subTitle = arguments.GetString(BundleKeys.SubTitle);

            var date = new DateTime(expiresOn);
            m_timePicker.SetHour(date.Hour);

            // Converts a minute to its spinner index, e.g. 30 gives index 2; a minute not on a
            // quarter hour is rounded down to the previous quarter hour.
            var displayedMinuteValueIndex = m_minutesDisplayValue.IndexOf((date.Minute / 15 * 15).ToString("00"));

            // The rounded minute is always 00, 15, 30 or 45, and IndexOf takes its first match, so
            // the index set here is 0 to 3.
            m_timePicker.SetMinute(displayedMinuteValueIndex);

            m_timePicker.SetIs24HourView(Java.Lang.Boolean.True);

            var btnSave = mainViewCloned.FindViewById<Button>(Resource.Id.btnSave);
            var btnCancel = mainViewCloned.FindViewById<Button>(Resource.Id.btnCancel);
            mainViewCloned.FindViewById<TextView>(Resource.Id.txtTitle).Text = title;
            mainViewCloned.FindViewById<TextView>(Resource.Id.subTitle).Text = subTitle;
            btnSave.Click += _Handle_Deroga_Save;
            btnCancel.Click += _Handle_Cancel;
            return mainViewCloned;
        }

        public override void OnDismiss(global::Android.Content.IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // A save sets m_saved before dismissing, so only other dismissals, including the one
            // from the cancel button, raise Cancel.
            if (m_saved)
            {
                return;
            }
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        private void _Handle_Cancel(object sender, EventArgs e)
        {
            this.Dismiss();
        }

        private void _Handle_Deroga_Save(object sender, EventArgs e)
        {
            m_saved = true;
            var arguments = Arguments;
            // GetMinute gives the spinner index, which is mapped back to its label; for example,
            // hour 14 with index 2 stores 30 + 840 = 870 minutes.
            var minutesValue = int.Parse(m_minutesDisplayValue[m_timePicker.GetMinute()]);
            var hourValue = (m_timePicker.GetHour() * 60);
            arguments.PutInt(BundleKeys.ExpiresOnResult, minutesValue + hourValue);
            OnSave?.Invoke(this, EventArgs.Empty);
            this.Dismiss();
        }

        public static DerogaDialogFragment NewIstance(string title, string subTitle, DateTime time)
        {
            var bundle = new Bundle();
            bundle.PutString(BundleKeys.Title, title);
            bundle.PutString(BundleKeys.SubTitle, subTitle);
            bundle.PutLong(BundleKeys.ExpiresOn, time.Ticks);
            return new DerogaDialogFragment { Arguments = bundle };
        }
    }
}
