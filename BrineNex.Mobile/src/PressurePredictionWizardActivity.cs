/*
 * Runs a swipeable low-pressure guidance wizard for the current plant and picks one of two page
 * sequences from the app brand and the plant's country code. OnCreate chooses the sequence and
 * whether a warning page goes in front, turns it into _items, and hands that same list to
 * PressureWizardPagerAdapter, which builds one fragment per item. The Next, Back and single
 * buttons move the pager and then call _UpdateView, which redraws the page counter, the progress
 * bar and the button layout for the current item. Pressing Next on the last page finishes the
 * activity. If the low-pressure flag is set, it first records the pending prediction timestamp in
 * the plant preferences.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{

    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PressurePredictionWizardActivity : FragmentActivityBase
    {
        /// <summary>
        /// Resolved through Injectable. Only Brand is read, both to choose the page sequence and to
        /// fill in the warning page's subtitle.
        /// </summary>
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

        /// <summary>
        /// Shared by reference with the pager adapter, so each index in _items matches the pager
        /// position of the same number.
        /// </summary>
        private List<PressureWizardItem> _items;
        /// <summary>
        /// True when the first page is a warning page. _UpdateView then leaves that page out of the
        /// counter and hides the progress on it, and _GetItemsWaterNotConnected reads this flag to
        /// decide whether to add the page at all.
        /// </summary>
        private bool _HasWarning;

        /// <summary>
        /// Each view property calls FindViewById again on every access, so they only work after
        /// SetContentView in OnCreate.
        /// </summary>
        GuideViewPager _ViewPager => FindViewById<GuideViewPager>(Resource.Id.viewPager);
        TextView _TxtProgress => FindViewById<TextView>(Resource.Id.txtPage);
        ProgressBar _ProgressBar => FindViewById<ProgressBar>(Resource.Id.progressbar);
        LinearLayout _LytBtnsBackNext => FindViewById<LinearLayout>(Resource.Id.lytBtnsBackNext);
        LinearLayout _LytSingleButton => FindViewById<LinearLayout>(Resource.Id.lytSingleButton);
        Button _BtnSingle => FindViewById<Button>(Resource.Id.btnNext);
        Button _BtnNext => FindViewById<Button>(Resource.Id.btnNextPressureWiz);
        Button _BtnBack => FindViewById<Button>(Resource.Id.btnBackPressureWiz);

        public static void StartMe(Activity context)
        {
            var intent = new Intent(context, typeof(PressurePredictionWizardActivity));
            context.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.wiz_activity_pressure_prediction);
            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.pressurebbms_wizard_title));
            // A plant without a Location gives a null country. Null fails every "equals" test but
            // passes the "not Italy" tests, so Syvono and Rentavia still get the connected pages,
            // while Dravilio and Blow fall through to the brand-only branch.
            var country = Database.Value.Plants.Get(AppState.Value.CurrentGatewayId).Location?.CountryCode;
            var brand = AppSettings.Value.Brand;
            // Branches are checked in order and the first match wins. The first rule catches
            // Syvono and Rentavia outside IT, so the later Rentavia/IT rule is the only one that
            // applies to them in IT.
            if ((brand == eBrand.Syvono && country != CountryHelper.TwoLettersCode(eCountry.Italy))
            || (brand == eBrand.Rentavia && country != CountryHelper.TwoLettersCode(eCountry.Italy))
            || (brand == eBrand.Dravilio && country == CountryHelper.TwoLettersCode(eCountry.GreatBritain))
            || (brand == eBrand.Blow && country == CountryHelper.TwoLettersCode(eCountry.GreatBritain)))
            {
                // Connected sequence: four pages, none of them a warning.
                _HasWarning = false;
                _items = _GetItemsWaterConnected().ToList();
            }
            else if ((brand == eBrand.Syvono && country == CountryHelper.TwoLettersCode(eCountry.Italy))
                || (brand == eBrand.Dravilio && country == CountryHelper.TwoLettersCode(eCountry.Italy))
                || (brand == eBrand.Rentavia && country == CountryHelper.TwoLettersCode(eCountry.Italy))
                || brand == eBrand.Blow && country == CountryHelper.TwoLettersCode(eCountry.France))
            {
                _HasWarning = false;
                // _HasWarning must be set before this call, because the iterator reads it while
                // ToList enumerates. It decides whether the warning page is added and whether the
                // welcome page uses the single button.
                _items = _GetItemsWaterNotConnected().ToList();
            }
            else if ((brand == eBrand.Blow && country == CountryHelper.TwoLettersCode(eCountry.Ireland)) || (brand == eBrand.Blow && country == CountryHelper.TwoLettersCode(eCountry.Ukraine)) || (brand == eBrand.Blow && country == CountryHelper.TwoLettersCode(eCountry.Serbia)) || (brand == eBrand.Dravilio && country == CountryHelper.TwoLettersCode(eCountry.Spain)))
            {
                // Same sequence as the branch above, but with the warning page in front. For
                // example, Blow in Ireland gets nine pages, and the first is the warning.
                _HasWarning = true;
                _items = _GetItemsWaterNotConnected().ToList();
            }
            else if (brand == eBrand.Dravilio || brand == eBrand.Blow)
            {
                // Dravilio or Blow in any country not matched above also gets the warning flow.
                _HasWarning = true;
                _items = _GetItemsWaterNotConnected().ToList();
            }
            else
            {
                // Brands other than the four tested above land here and get the connected sequence
                // without a warning.
                _HasWarning = false;
                _items = _GetItemsWaterConnected().ToList();
            }

            // _UpdateView needs only _items and the pager's CurrentItem, which is 0 at this point,
            // so it can run before the adapter is attached.
            _UpdateView();
            _ViewPager.Adapter = new PressureWizardPagerAdapter(SupportFragmentManager, _items);

            _BtnNext.Click += _Handle_BtnNext_Click;
            _BtnBack.Click += _Handle_BtnBack_Click;
            // The single button shares the Next handler, so a one-button page advances or finishes
            // just as Next does.
            _BtnSingle.Click += _Handle_BtnNext_Click;
        }

        private void _Handle_BtnNext_Click(object sender, EventArgs e)
        {
            // Adapter.Count equals _items.Count, so this test means the last page, whose Next text
            // is the close string.
            if (_ViewPager.CurrentItem == _ViewPager.Adapter.Count - 1)
            {
                // When a low-pressure prediction is pending, the flag is cleared. Its Timestamp is
                // then written to both LastPressurePrediction and LastHasLowPressurePrediction in
                // the current gateway's plant preferences before the activity closes.
                if (AppState.Value.HasLowPressurePrediction != null && AppState.Value.HasLowPressurePrediction.IsLowPressurePrediction)
                {
                    var appState = new Injectable<AppState>();
                    appState.Value.HasLowPressurePrediction.IsLowPressurePrediction = false;
                    var plantPreference = Database.Value.PlantPreferences.Get(AppState.Value.CurrentGatewayId);
                    plantPreference.LastPressurePrediction = AppState.Value.HasLowPressurePrediction.Timestamp;
                    plantPreference.LastHasLowPressurePrediction = AppState.Value.HasLowPressurePrediction.Timestamp;
                    Database.Value.PlantPreferences.AddOrUpdate(plantPreference);
                }
                Finish();
                return;
            }

            // The counter and buttons are redrawn after each pager move.
            _ViewPager.NextOrStay();
            _UpdateView();
        }

        private void _Handle_BtnBack_Click(object sender, EventArgs e)
        {
            _ViewPager.PreviousOrStay();
            _UpdateView();
        }

        private void _UpdateView()
        {
            // Example with the nine-page warning flow: at position 3 the counter shows 3 of 8 and
            // the progress is (int)(100*3/8) = 37. At position 0 both the counter and the progress
            // bar are hidden. Without a warning, the first of four connected pages shows 1 of 4
            // and 25.
            int firstPagesToSkip = _HasWarning ? 1 : 0;
            if (_HasWarning && _ViewPager.CurrentItem == 0)
            {
                _TxtProgress.Visible(false);
                _ProgressBar.Visible(false);
            }
            else
            {
                _TxtProgress.Visible(true);
                _ProgressBar.Visible(true);
                _TxtProgress.Text = GetString(Resource.String.pressureBBMSCounterString).FormatMe(_ViewPager.CurrentItem + 1 - firstPagesToSkip, (_items.Count) - firstPagesToSkip);
                _ProgressBar.Progress = (int)(100f * (_ViewPager.CurrentItem + 1f - firstPagesToSkip) / (_items.Count - firstPagesToSkip));
            }
            // Back is hidden on the first page. On pages with WithOneButton the whole Back/Next
            // layout is gone anyway, and only the single button shows.
            _BtnBack.Visible(_ViewPager.CurrentItem != 0);

            var item = _items[_ViewPager.CurrentItem];
            if (item.WithOneButton)
            {
                _LytSingleButton.VisibleOrGone(true);
                _LytBtnsBackNext.VisibleOrGone(false);
                _BtnSingle.Text = item.ButtonNext;
            }
            else
            {
                _LytSingleButton.VisibleOrGone(false);
                _LytBtnsBackNext.VisibleOrGone(true);
                _BtnNext.Text = item.ButtonNext;
                _BtnBack.Text = item.ButtonBack;
            }
        }

        /// <summary>
        /// A null button text falls back to the wizard's default Next or Back string. Callers pass
        /// only what differs, such as the close text for the final page.
        /// </summary>
        PressureWizardItem _Add(string title, string subtitle, int icon, string buttonNext = null, string buttonBack = null, bool withOneButton = false)
        {
            return new PressureWizardItem(title, subtitle, icon, buttonNext ?? GetString(Resource.String.wiz_pressureBBMS_NextButton), buttonBack ?? GetString(Resource.String.userTourWiz_BackButton), withOneButton);
        }

        /// <summary>
        /// Four pages. Only the first uses the single button, and the last one's Next reads as
        /// close.
        /// </summary>
        IEnumerable<PressureWizardItem> _GetItemsWaterConnected()
        {
            yield return _Add(Resources.GetString(Resource.String.pressure_wel_prediction_title), Resources.GetString(Resource.String.pressure_wel_prediction_subtitle), Resource.Drawable.icon_44, null, null, true);
            yield return _Add(Resources.GetString(Resource.String.pressure_pressure_in_plant_title), Resources.GetString(Resource.String.pressure_pressure_in_plant_subtitle), Resource.Drawable.icon_45);
            yield return _Add(Resources.GetString(Resource.String.pressure_cause_title), Resources.GetString(Resource.String.pressure_cause_subtitle), Resource.Drawable.icon_47);
            yield return _Add(Resources.GetString(Resource.String.pressure_lowpressure_title), Resources.GetString(Resource.String.pressure_lowpressure_subtitle), Resource.Drawable.icon_53, GetString(Resource.String.close));
        }

        /// <summary>
        /// Eight pages, plus the warning page in front when _HasWarning is true. With the warning,
        /// the welcome page gets Back/Next instead of the single button, because !_HasWarning is
        /// then false.
        /// </summary>
        IEnumerable<PressureWizardItem> _GetItemsWaterNotConnected()
        {
            if (_HasWarning)
            {
                // The subtitle is formatted with the Brand enum value, so the enum's name is
                // inserted wherever the format string places argument zero.
                yield return _Add(Resources.GetString(Resource.String.pressurebbms_warning_countries_other_title), string.Format(Resources.GetString(Resource.String.pressure_warning_countries_other_subtitle), AppSettings.Value.Brand), Resource.Drawable.icon_43, GetString(Resource.String.pressure_warning_countries_other_subtitle_setblue), null, true);
            }
            yield return _Add(Resources.GetString(Resource.String.pressure_wel_prediction_title), Resources.GetString(Resource.String.pressure_wel_prediction_subtitle), Resource.Drawable.icon_44, null, null, !_HasWarning);
            yield return _Add(Resources.GetString(Resource.String.delivery_title), Resources.GetString(Resource.String.delivery_subtitle), Resource.Drawable.icon_46 );
            yield return _Add(Resources.GetString(Resource.String.delivery2_title), Resources.GetString(Resource.String.delivery2_subtitle), Resource.Drawable.icon_48 );
            yield return _Add(Resources.GetString(Resource.String.delivery3_title), Resources.GetString(Resource.String.delivery3_subtitle), Resource.Drawable.icon_49 );
            yield return _Add(Resources.GetString(Resource.String.delivery4_title), Resources.GetString(Resource.String.delivery4_subtitle), Resource.Drawable.icon_50 );
            yield return _Add(Resources.GetString(Resource.String.pressure_pressure_in_plant2_title), Resources.GetString(Resource.String.pressure_pressure_in_plant2_subtitle), Resource.Drawable.icon_51 );
            yield return _Add(Resources.GetString(Resource.String.pressure_causes2_title), Resources.GetString(Resource.String.pressure_causes2_subtitle), Resource.Drawable.icon_52 );
            yield return _Add(Resources.GetString(Resource.String.pressure_lowpressure_title), Resources.GetString(Resource.String.pressure_lowpressure_subtitle), Resource.Drawable.icon_53, GetString(Resource.String.close) );
        }
    }
}
