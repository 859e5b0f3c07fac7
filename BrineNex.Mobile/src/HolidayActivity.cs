/*
 * Lets the user choose the date until which holiday mode lasts and submit it. OnCreate shows the
 * stored holiday end date, or today's date in the plant's local time when none is stored,
 * formatted in the system culture. Tapping the date opens a DateDialogFragment, and its OK handler
 * reads the chosen value back into m_holidayDate and the label. The apply button queues a
 * SetHolidayAsyncOperation only when the chosen date differs from the stored one, then returns to
 * HomeActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using System;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Globalization;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
  [Activity(Theme = "@style/DatePickerTheme", ScreenOrientation = ScreenOrientation.Portrait)]
  public class HolidayActivity : FragmentActivityBase
  {
    public readonly Injectable<IAsyncOperationQueue> OperationQueue = new Injectable<IAsyncOperationQueue>();
    public readonly Injectable<IClock> Clock = new Injectable<IClock>();
    public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

    public override string ScreenName
    {
      get
      {
        return ScreenClassName._.Holiday;
      }
    }

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);
      SetContentView(Resource.Layout.setholiday);
      var btnApplyHoliday = FindViewById<Button>(Resource.Id.btnApplyHoliday);
      btnApplyHoliday.Click += (sender, args) =>
      {
        _ApplyHoliday();
      };

      var plantData = Database._.PlantData.Get(AppState._.CurrentGatewayId);
      var plantWorkModel = Database._.Plants.Get(AppState._.CurrentGatewayId);
      // Today is taken from the plant's local time via the injected clock, not from the device's
      // time zone.
      var today = plantWorkModel.LocalTime(Clock._).Date;

      m_txtDate = FindViewById<TextView>(Resource.Id.txtDate);
      m_holidayDate = plantData.HolidayUntil ?? today;
      using (new CultureScope(AppEnvironment._.SystemCulture))
        m_txtDate.Text = m_holidayDate.ToShortDateString();

      m_txtDate.Click += (sender, args) =>
      {
        var untilDate = m_holidayDate.Date;

        var screenTitle = Resources.GetString(Resource.String.ID_ENTER_UNTIL_DATE);
        // Each tap creates a new fragment and subscribes the handler to it, so
        // m_dateDialogFragment always refers to the dialog most recently shown.
        m_dateDialogFragment = DateDialogFragment.NewIstance(screenTitle, untilDate, today);
        m_dateDialogFragment.Show(SupportFragmentManager, "date_fragment");
        m_dateDialogFragment.OkClick += _Handle_DateDialog_OkClick;        
      };

      _SetToolbarAsActionBar(true);
      _SetActionBarTitle(Resources.GetString(Resource.String.ID_SETTINGS_TITLE));
    }

    private void _Handle_DateDialog_OkClick(object sender, EventArgs e)
    {
      // The dialog returns its result through its Arguments bundle. The long is read as ticks by
      // the DateTime constructor below.
      var timestamp = m_dateDialogFragment.Arguments.GetLong("ExpiresOnResult");

      using (new CultureScope(AppEnvironment._.SystemCulture))
      {
        m_holidayDate = new DateTime(timestamp);
        m_txtDate.Text = m_holidayDate.ToShortDateString();
      }
    }

    private void _ApplyHoliday()
    {
      var plantData = Database._.PlantData.Get(AppState._.CurrentGatewayId);

      // Matching the stored date queues no operation, but the screen still navigates back.
      if (plantData.HolidayUntil.ValueOrDefault() != m_holidayDate)
      {
        OperationQueue._.Enqueue(new SetHolidayAsyncOperation(AppState._.TakeSnapshot(), m_holidayDate));
      }

      var intent = new Intent(this, typeof(HomeActivity));
      // ClearTop with SingleTop returns to an existing HomeActivity below in the stack, closing
      // the screens above it, instead of stacking a new copy.
      intent.AddFlags(ActivityFlags.ClearTop);
      intent.AddFlags(ActivityFlags.SingleTop);
      StartActivity(intent);
    }

    public static void StartMe(Activity context)
    {
      context.StartActivity(typeof(HolidayActivity));
    }

    private TextView m_txtDate;
    private DateTime m_holidayDate;
    private DateDialogFragment m_dateDialogFragment;
  }
}
