/*
 * Lets the user pick a date no earlier than a given minimum, with both dates passed in as DateTime
 * ticks. NewIstance stores the title, initial date and minimum date in Arguments, and OnCreateView
 * configures the DatePicker from them. Save writes the chosen date back into the same Bundle under
 * ExpiresOnResult before raising OkClick, so a listener reads the result from the fragment's
 * Arguments.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;

namespace BrineNex.Mobile
{
    public class DateDialogFragment : DialogFragmentBase
    {
        public class BundleKeys
        {
            public const string MinDate = "MinDate";
            public const string ExpiresOnResult = "ExpiresOnResult";
            public const string ExpiresOn = "ExpiresOn";
            public const string Title = "Title";
        }

        private DatePicker m_datePicker;

        public event EventHandler OkClick;

        public event EventHandler CancelClick;

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var mainView = inflater.Inflate(Resource.Layout.fragment_date_dialog, container, false);
            m_datePicker = mainView.FindViewById<DatePicker>(Resource.Id.datePicker);
            var arguments = Arguments;
            // Both longs are DateTime ticks as written by NewIstance; a missing key reads as 0,
            // which becomes DateTime.MinValue.
            var expiresOn = arguments.GetLong(BundleKeys.ExpiresOn);
            var title = arguments.GetString(BundleKeys.Title);
            var minDateLong = arguments.GetLong(BundleKeys.MinDate);
            var minDate = new DateTime(minDateLong);

            // The minimum is passed through DateTimeConverter before it reaches the Android
            // picker, while the initial date is assigned through the DateTime property.
            var datePickerMinDateInt64 = DateTimeConverter.Default.ToInt64(minDate);
            m_datePicker.MinDate = datePickerMinDateInt64;

            m_datePicker.DateTime = new DateTime(expiresOn);
            mainView.FindViewById<global::Android.Widget.TextView>(Resource.Id.txtTitle).Text = title;
            var btnSave = mainView.FindViewById<global::Android.Widget.Button>(Resource.Id.btnSave);
            var btnCancel = mainView.FindViewById<global::Android.Widget.Button>(Resource.Id.btnCancel);
            btnSave.Click += _Handle_Date_Save;
            btnCancel.Click += _Handle_Cancel;
            return mainView;
        }

        public static DateDialogFragment NewIstance(string title, DateTime date, DateTime minDate)
        {
            var bundle = new Bundle();
            bundle.PutString(BundleKeys.Title, title);
            bundle.PutLong(BundleKeys.ExpiresOn, date.Ticks);
            bundle.PutLong(BundleKeys.MinDate, minDate.Ticks);
            return new DateDialogFragment { Arguments = bundle };
        }

        private void _Handle_Cancel(object sender, EventArgs e)
        {
            CancelClick?.Invoke(sender, EventArgs.Empty);
            this.Dismiss();
        }

        private void _Handle_Date_Save(object sender, EventArgs e)
        {
            var arguments = Arguments;

            // Android numbers months from 0, so picker month 0 becomes DateTime month 1; the time
            // part of the result is midnight.
            var selectedDate = new DateTime(
                m_datePicker.Year, m_datePicker.Month + 1, m_datePicker.DayOfMonth);

            // The result is written before OkClick fires, so handlers can read it from Arguments.
            arguments.PutLong(BundleKeys.ExpiresOnResult, selectedDate.Ticks);
            OkClick?.Invoke(sender, EventArgs.Empty);
            this.Dismiss();
        }

    }
}
