/*
 * Shows the learning confidence level of the active heating time program for the lowest zone of
 * the current plant. All three level labels start light gray. The label matching the program's
 * LearningLevel then gets a highlight color, white text and a matching description. If there is no
 * program, or it is not a heating program, the labels stay gray and the description is left as the
 * layout sets it.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;

using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;


namespace BrineNex.Mobile {

    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppThemeCaret")]
    public class SmartSchedulingConfidenceLevelActivity : FragmentActivityBase {

        public override string ScreenName => ScreenClassName.Value.SmartSchedulingConfidenceLevel;

        /// <summary>
        /// These properties call FindViewById on every access, so they only work after
        /// SetContentView.
        /// </summary>
        public Android.Widget.TextView TxtLowLevel => FindViewById<Android.Widget.TextView>(Resource.Id.txt_low_Level);
        public Android.Widget.TextView TxtMediumLevel => FindViewById<Android.Widget.TextView>(Resource.Id.txt_medium_Level);
        public Android.Widget.TextView TxtHighLevel => FindViewById<Android.Widget.TextView>(Resource.Id.txt_high_level);
        public Android.Widget.TextView TxtLevelDescription => FindViewById<Android.Widget.TextView>(Resource.Id.txtLevelDescription);

        protected override void OnCreate(Bundle savedInstanceState) {

            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.smart_schedulingConfidencelevelactivity);

            _SetToolbarAsActionBar(true);

            _SetActionBarTitle(this.Resources.GetString(Resource.String.smart_schedulingTitle));

            // The neutral gray resets all three labels before one of them is highlighted.
            Color colorActive = Infrastructure.DroidResourcesHelper.GetColor(Resource.Color.syvono_light_gray, this.Theme);

            this.TxtLowLevel.SetBackgroundColor(colorActive);
            this.TxtMediumLevel.SetBackgroundColor(colorActive);
            this.TxtHighLevel.SetBackgroundColor(colorActive);

            // snapshot
            string plantId = AppState.Value.CurrentGatewayId;

            // Min throws if the plant has no zones.
            int zoneNumber = Database.Value.Zones.Where(plantId).Select(x => x.ZoneNumber).Min();

            AppState.Value.TakeSnapshot(zoneNumber);
            // The active program is chosen from the plant mode and the zone number.
            eProgId progId = Entities.PlantModeHelper.ActiveTimeProgForZone(Database.Value.PlantData.Get(plantId).PlantMode.Value, zoneNumber);
            // GetOrDefault may return null, and the next check handles that case.
            TimeProg timeProg = Database.Value.TimeProgs.GetOrDefault(plantId, progId);

            // Returning early skips highlighting, so no level label is colored.
            if (timeProg == null || !ProgIdHelper.IsHeatingProg(timeProg.ProgId))
                return;

            _ColorLearningLevel(timeProg.LearningLevel);
        }

        private void _ColorLearningLevel(ePilotLearningLevel learningLevel) {

            // The zero and low levels share the low label and text. Any other unlisted value
            // throws ArgumentOutOfRangeException out of OnCreate.
            switch (learningLevel) {
                case ePilotLearningLevel.ZeroLearningPercentage:
                case ePilotLearningLevel.LowLearningPercentage:
                    Color colorLowLevel = Infrastructure.DroidResourcesHelper.GetColor(Resource.Color.colorLearning, this.Theme);
                    this.TxtLowLevel.SetBackgroundColor(colorLowLevel);
                    this.TxtLowLevel.SetTextColor(Color.White);
                    this.TxtLevelDescription.Text = this.Resources.GetText(Resource.String.txtLevelDescription_low);
                    break;
                case ePilotLearningLevel.MediumLearningPercentage:
                    Color colorMediumLevel = Infrastructure.DroidResourcesHelper.GetColor(Resource.Color.colorMediumLearning, this.Theme);
                    this.TxtMediumLevel.SetBackgroundColor(colorMediumLevel);
                    this.TxtMediumLevel.SetTextColor(Color.White);
                    this.TxtLevelDescription.Text = this.Resources.GetText(Resource.String.txtLevelDescription_medium);
                    break;
                case ePilotLearningLevel.HighLearningPercentage:
                    // The high level uses the error-red color resource as its highlight.
                    Color colorHighLevel = Infrastructure.DroidResourcesHelper.GetColor(Resource.Color.syvono_error_red, this.Theme);
                    this.TxtHighLevel.SetBackgroundColor(colorHighLevel);
                    this.TxtHighLevel.SetTextColor(Color.White);
                    this.TxtLevelDescription.Text = this.Resources.GetText(Resource.String.txtLevelDescription_high);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();

            }

        }
    }
}
