/*
 * Support screen with a navigation drawer. Topic cards open HowToActivity with an eTopQuestion,
 * and the frequent-question rows open HowToTextActivity with an eFrequentQuestion; both pass the
 * enum as an int extra named "Question". The guide card opens GuideActivity for the current
 * gateway. The third frequent row is hidden for BSB plants, and the brand is shown through a
 * formatted resource string.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidX.CardView.Widget;
using UtilsLite;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Mobile.Presentation.Support;
using Android.Views;
using UtilsLite.Droid;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Support
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SupportActivity : ActivityWithDrawerBase
    {
        public override string ScreenName
        { get { return ScreenClassName._.Support; } }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before any of the view properties below are read, since each
            // one calls FindViewById.
            SetContentView(Resource.Layout.Support);
            _SetToolbarWithDrawer();
            _SetAndShowToolbarTitle(Resources.GetString(Resource.String.txt_DeviceSupport));
            CardSetTemperature.Click += _Handle_CardSetTemperature_Click;
            CardWaterManagement.Click += _Handle_CardWaterManagement_Click;
            CardConsumptionsCheck.Click += _Handle_CardConsumptionsCheck_Click;
            CardWeeklyProg.Click += _Handle_CardWeeklyProg_Click;
            CardPlantHeating.Click += _Handle_CardPlantHeating_Click;
            CardGuide.Click += _Handle_CardGuide_Click;

            LytFrequentFirst.Click += _Handle_LytFrequentFirst_Click;
            LytFrequentSecond.Click += _Handle_LytFrequentSecond_Click;
            LytFrequentThird.Click += _Handle_LytFrequentThird_Click;
            LytFrequentFourth.Click += _Handle_LytFrequentFourth_Click;

            // This runs after the click handlers are attached, so the third row keeps its handler
            // even when it is hidden.
            _SetLayoutVisibilities();

            string brand = AppSettings._.Brand.ToString();
            // The brand name is inserted into the query_Brand format string with FormatMe.
            TxtSerialNumber.Text = Resources.GetString(Resource.String.query_Brand).FormatMe(brand);
            LytFrequentFifth.Click += _Handle_LytFrequentFifth_Click;
        }

        private void _SetLayoutVisibilities()
        {
            // The plant of the current gateway decides whether the OFFSET row is shown: it is
            // visible for non-BSB plants and gone for BSB ones.
            Plant plant = Database._.Plants.Get(AppState._.CurrentGatewayId);
            bool isNotBsb = !plant.IsBsb;
            LytFrequentThird.VisibleOrGone(isNotBsb);
        }

        /// <summary>
        /// Base-class switches: this screen ignores operation failures and skips the blocking-error
        /// check on start.
        /// </summary>
        protected override bool _IgnoreOperationFailed
        { get { return true; } }

        protected override bool _CheckBlockingErrorsOnStart
        { get { return false; } }

        private void _Handle_CardSetTemperature_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToActivity>(eTopQuestion.FirstUse);

        private void _Handle_CardWaterManagement_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToActivity>(eTopQuestion.Monitoring);

        private void _Handle_CardConsumptionsCheck_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToActivity>(eTopQuestion.Economic);

        private void _Handle_CardWeeklyProg_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToActivity>(eTopQuestion.Programming);

        private void _Handle_CardPlantHeating_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToActivity>(eTopQuestion.Confortable);

        /// <summary>
        /// The false argument is passed straight through to GuideActivity.StartMe.
        /// </summary>
        private void _Handle_CardGuide_Click(object sender, System.EventArgs e)
            => GuideActivity.StartMe(this, AppState._.CurrentGatewayId, false);

        /// <summary>
        /// Both arguments are validated, but the screen starts with no extras; it reads the gateway
        /// from AppState in _SetLayoutVisibilities.
        /// </summary>
        public static async void StartMe(Activity context, string gatewayId)
        {
            Check.That<PreCondition>().WithId("191010103229").IsNotNull(context).WithId("191010103246").IsNotNullOrEmpty(gatewayId);

            Intent intent = new Intent(context, typeof(SupportActivity));
            context.StartActivity(intent);
        }

        private void _Handle_LytFrequentFirst_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToTextActivity>(eFrequentQuestion.T_E);

        private void _Handle_LytFrequentSecond_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToTextActivity>(eFrequentQuestion.BRICK_ICON);

        private void _Handle_LytFrequentThird_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToTextActivity>(eFrequentQuestion.OFFSET);

        private void _Handle_LytFrequentFourth_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToTextActivity>(eFrequentQuestion.NO_PROGRAM);

        private void _Handle_LytFrequentFifth_Click(object sender, System.EventArgs e)
            => _StartActivity<HowToTextActivity>(eFrequentQuestion.COMMANDS);

        /// <summary>
        /// The overload is chosen by the enum type: top questions go to HowToActivity, frequent
        /// questions to HowToTextActivity. BeforeLeaving is called only when this activity
        /// implements IActivityWithDrawerLifeCycle.
        /// </summary>
        private void _StartActivity<T>(eTopQuestion question) where T : FragmentActivityBase
        {
            (this as IActivityWithDrawerLifeCycle)?.BeforeLeaving();
            Intent intent = new Intent(this, typeof(T));
            intent.PutExtra("Question", (int)question);

            // ClearTop together with SingleTop reuses an existing instance of the target in the
            // back stack, clearing the activities above it, rather than stacking a new one.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            StartActivity(intent);
        }

        private void _StartActivity<T>(eFrequentQuestion question) where T : HowToTextActivity
        {
            (this as IActivityWithDrawerLifeCycle)?.BeforeLeaving();
            Intent intent = new Intent(this, typeof(T));
            // Same extra key as the top-question overload, so the target reads the int under
            // "Question" whichever overload sent it.
            intent.PutExtra("Question", (int)question);

            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            StartActivity(intent);
        }

        /// <summary>
        /// None of these properties caches its view; each access performs a new FindViewById
        /// lookup.
        /// </summary>
        private CardView CardSetTemperature
        { get { return FindViewById<CardView>(Resource.Id.cardSetTemperature); } }

        private CardView CardWaterManagement
        { get { return FindViewById<CardView>(Resource.Id.cardWaterManagement); } }

        private CardView CardConsumptionsCheck
        { get { return FindViewById<CardView>(Resource.Id.cardConsumptionsCheck); } }

        private CardView CardWeeklyProg
        { get { return FindViewById<CardView>(Resource.Id.cardWeeklyProg); } }

        private CardView CardPlantHeating
        { get { return FindViewById<CardView>(Resource.Id.cardPlantHeating); } }

        private CardView CardGuide
        { get { return FindViewById<CardView>(Resource.Id.cardGuide); } }

        private ViewGroup LytFrequentFirst
        { get { return FindViewById<ViewGroup>(Resource.Id.lytFirst); } }

        private ViewGroup LytFrequentSecond
        { get { return FindViewById<ViewGroup>(Resource.Id.lytSecond); } }

        private ViewGroup LytFrequentThird
        { get { return FindViewById<ViewGroup>(Resource.Id.lytThird); } }

        private ViewGroup LytFrequentFourth
        { get { return FindViewById<ViewGroup>(Resource.Id.lytFourth); } }

        private ViewGroup LytFrequentFifth
        { get { return FindViewById<ViewGroup>(Resource.Id.lytFifth); } }

        /// <summary>
        /// Despite its name, this view shows the brand text set in OnCreate.
        /// </summary>
        private TextView TxtSerialNumber
        { get { return FindViewById<TextView>(Resource.Id.txtSerialNumber); } }
    }
}
