/*
 * Shows a privacy consent screen, opened when the privacy service says the user must still accept
 * conditions. Next does nothing until both checkboxes are ticked. The acceptance is then sent to
 * the service: on success the app launcher is started as root, otherwise an error message is shown
 * and the screen stays open.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PrivacyUserActivity : FragmentActivityBase
    {
        readonly Injectable<IPrivacyUserService> PrivacyUserService = new Injectable<IPrivacyUserService>();
        CheckBox chkbox1 => FindViewById<CheckBox>(Resource.Id.checkbox1);
        CheckBox chkbox2 => FindViewById<CheckBox>(Resource.Id.checkbox2);
        Button btnNext => FindViewById<Button>(Resource.Id.btnNext);

        /// <summary>
        /// Returns true only when it launched the consent screen, so the caller can stop its own
        /// flow. It creates its own Injectable because the method is static.
        /// </summary>
        public static bool CheckIfStartMe(Activity context)
        {
            Check.That<PreCondition>().WithId("191010103229").IsNotNull(context);

            var injPrivacySrvc = new Injectable<IPrivacyUserService>();
            var service = injPrivacySrvc.Value;

            if (service.UserMustAcceptConditions())
            {
                var intent = new Intent(context, typeof(PrivacyUserActivity));
                context.StartActivity(intent);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Back simply finishes this activity.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
        }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_privacy_user);


            btnNext.Click += BtnNext_Click;
        }

        async void BtnNext_Click(object sender, EventArgs e)
        {
            // If either box is unchecked, the tap is ignored and no feedback is given.
            if (chkbox1.Checked == true && chkbox2.Checked == true)
            {
                var result = await PrivacyUserService.Value.SendUserAcceptedConditions();
                if (result)
                {
                    BrineNex.Mobile.AppLauncherActivity.StartAsRoot(this, true);
                }
                else
                {
                    MessageBox.Value.ShowError(this, GetString(Resource.String.PrivacyUserServiceErrorMessage));
                }
            }
        }
    }
}
