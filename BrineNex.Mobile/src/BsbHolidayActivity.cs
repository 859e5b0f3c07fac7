/*
 * Shows the end date of a heating zone's holiday, lets the user pick a new one and queues a change
 * for the current gateway and zone. OnCreate seeds the date from the zone's active holiday, or
 * today's plant-local date if there is none. Each date-dialog OK overwrites the shared
 * m_holidayDate and its label. _ApplyHoliday reads m_holidayDate, asks for confirmation unless the
 * zone is in manual mode, queues the operation only when the date differs from the active holiday,
 * and then closes the screen.
 */
using System;
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Extensions;
using UtilsLite.Globalization;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/DatePickerTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class BsbHolidayActivity : FragmentActivityBase
    {
        #region Types

        /// <summary>
        /// Extra keys shared by StartMe, which writes the zone number, and ZoneNumber, which reads
        /// it back.
        /// </summary>
        public static class IntentKeys
        {
            public static string ZoneNumber => "ZoneNumber";
        }

        #endregion


        #region Fields

        Android.Widget.TextView m_txtDate;
        DateTime m_holidayDate;

        DateDialogFragment m_dateDialogFragment;

        #endregion


        #region Properties

        /// <summary>
        /// Read from the launching intent on each access; if the extra is missing it comes back as
        /// 0.
        /// </summary>
        public int ZoneNumber => Intent.GetIntExtra(IntentKeys.ZoneNumber, default(int));

        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();
        public readonly Injectable<AppState> AppState = new Injectable<AppState>();

        #endregion


        #region Methods

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.IotBsbHoliday);

            FindViewById<Android.Widget.Button>(Resource.Id.buttonApply).Click += (sender,args) => _ApplyHoliday();

            // Plant-local time, not device time, decides which holiday counts as active and what
            // today's date is.
            var plant = Database._.Plants.Get(AppState._.CurrentGatewayId);
            var localTime = plant.LocalTime(Clock._);
            var currentHoliday = Database._.BsbHolidays.TryGetActiveHoliday(AppState._.CurrentGatewayId, ZoneNumber, localTime);

            m_txtDate = FindViewById<Android.Widget.TextView>(Resource.Id.textListDate);
            // If a holiday is active, the screen starts from its end date; otherwise it starts
            // from today's local date, with the time dropped.
            m_holidayDate = currentHoliday?.Period.UpperBound ?? localTime.Date;

            using (new CultureScope(AppEnvironment._.SystemCulture))
            {
                m_txtDate.Text = m_holidayDate.ToShortDateString();
            }


            // Every tap makes a new dialog and stores it in m_dateDialogFragment, which the OK
            // handler reads, so the handler always reads the dialog opened last.
            m_txtDate.Click += (sender, args) =>
            {
                var minDate = m_holidayDate.Date;
                var captionDate = Resources.GetString(Resource.String.HolidayEndDate);
                // The current selection and today's local date are passed in; the caption is the
                // holiday-end-date string.
                m_dateDialogFragment = DateDialogFragment.NewIstance(captionDate, minDate, localTime.Date);
                m_dateDialogFragment.Show(SupportFragmentManager, "date_fragment");
                m_dateDialogFragment.OkClick += _Handle_DateDialog_OkClick;
            };


            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString( Resource.String.Holiday ));
        }

        public override string ScreenName => ScreenClassName._.BsbHoliday;

        void _Handle_DateDialog_OkClick(object sender, EventArgs e)
        {
            // The picked value is read from the dialog's arguments as a long and turned into a
            // DateTime from ticks.
            var newDate = m_dateDialogFragment.Arguments.GetLong("ExpiresOnResult");
            using (new CultureScope(AppEnvironment._.SystemCulture))
            {
                m_holidayDate = new DateTime(newDate);
                m_txtDate.Text = m_holidayDate.ToShortDateString();
            }
        }

        void _ApplyHoliday()
        {
            // Plant, local time, holiday and zone data are read again here, so the apply step uses
            // state as it is at the moment of the tap.
            var plant = Database._.Plants.Get(AppState._.CurrentGatewayId);
            var localTime = plant.LocalTime(Clock._);
            var currentHoliday = Database._.BsbHolidays.TryGetActiveHoliday(AppState._.CurrentGatewayId, ZoneNumber, localTime);
            var currentZoneData = Database._.BsbZoneData.Get(AppState._.CurrentGatewayId, ZoneNumber);

            var zone = Database._.Zones.Get( AppState._.CurrentGatewayId, ZoneNumber );
            var confirmMessage = GetText(Resource.String.HolidayConfirmChangeMsg).FormatMe(zone.NameOrDefault( Resources.GetString(Resource.String.Zone)));
            var confirmTitle = GetText(Resource.String.Holiday);
            var confirmOk = GetText(Resource.String.Ok);
            var confirmNo = GetText(Resource.String.Cancel);

            // Runs only after confirmation, or at once in manual mode; either way it ends with
            // OnBackPressed, so the screen closes even when nothing was queued.
            Action onConfirm = () =>
            {
                if (currentHoliday == null)
                    OperationQueue._.Enqueue(new SetBsbHolidayAsyncOperation(AppState._.TakeSnapshot(this.ZoneNumber),
                        m_holidayDate));
                else
                {
                    // If the end date is unchanged, no operation is queued, for example when the
                    // user applies without picking a new date.
                    if (currentHoliday.Period.UpperBound != m_holidayDate)
                        OperationQueue._.Enqueue(new SetBsbHolidayAsyncOperation(AppState._.TakeSnapshot(this.ZoneNumber),
                            m_holidayDate));
                }

                OnBackPressed();
            };

            //Prendo stato corrente, se è manuale non do warning, altrimenti do warning

            if (currentZoneData.Mode.Value != eBsbZoneMode.Manual)
            {
                //Prima di cambiare devo sempre notificare l'utente che lo sta facendo
                MessageBox._.ShowConfirm(this, confirmMessage, () =>
                {

                    //Messagebox con conferma
                    onConfirm();
                }, null, title: confirmTitle, okText: confirmOk, cancelText: confirmNo);
            }
            else
            {
                //Se manuale confermo
                onConfirm();
            }
        }

        /// <summary>
        /// Callers start this screen this way so that the zone number reaches ZoneNumber through
        /// the intent.
        /// </summary>
        public static void StartMe(Android.App.Activity context, int zoneNumber)
        {
            var intent = new Intent(context, typeof(BsbHolidayActivity));
            intent.PutExtra(IntentKeys.ZoneNumber, zoneNumber);
            context.StartActivity(intent);
        }
        #endregion
    }
}
