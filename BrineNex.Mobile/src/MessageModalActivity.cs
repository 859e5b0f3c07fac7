/*
 * Shows a modal screen with a title and either an optional image plus an HTML-formatted body, or a
 * custom layout inflated into the main container. The two static starters put the configuration
 * into intent extras, and OnCreate reads it back. When no close button is requested, the starters
 * clear the current task so the modal opens as its root. In that case the back key finishes it
 * rather than returning to a previous screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Dtos;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Infrastructure;
using System.Dynamic;
using UtilsLite;

namespace BrineNex.Mobile
{
    [Activity(Label = "MaintenanceActivity")]
    public class MessageModalActivity : FragmentActivityBase
    {
        /// <summary>
        /// Filled from the intent extras in OnCreate, not by the callers directly.
        /// </summary>
        public        string Title                    { get; set; }
        public        int    ImageBodyId               { get; set; }
        public        string Body                     { get; set; }
        public        bool   ShowCloseButton          { get; set; }
        public        int    CustomViewId             { get; set; }
        public override string ScreenName             { get { return ScreenClassName._.MessageModal; } }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MessageModalActivity);
            Title             = Intent.GetStringExtra("Title");
            Body              = Intent.GetStringExtra("Body");
            // A missing extra reads as 0, which the check below treats as "no image".
            ImageBodyId       = Intent.GetIntExtra   ("ImageBodyId", 0);
            // StartMe never writes this extra, so it reads 0 there and the standard image-and-body
            // layout is used.
            CustomViewId      = Intent.GetIntExtra   ("CustomViewId", 0);
            ShowCloseButton   = Intent.GetBooleanExtra("ShowCloseButton", false);

            var lblTitle      = FindViewById<TextView>(Resource.Id.lblTitle);
            var btnBack       = FindViewById<ImageView>(Resource.Id.btnBack);
            var imageView     = FindViewById<ImageView>(Resource.Id.imgBody);
            var lblBody       = FindViewById<TextView>(Resource.Id.lblBody);
            var lytMain       = FindViewById<LinearLayout>(Resource.Id.lytMain);
             
            lblTitle.Text       = Title;
            btnBack.Click      += (s,e) => { Finish(); };
            btnBack.Visibility  = ShowCloseButton ? ViewStates.Visible : ViewStates.Gone;

            if (CustomViewId == 0)
            {
                if (ImageBodyId > 0)
                {
                    imageView.Visibility = ViewStates.Visible;
                    imageView.SetImageResource(ImageBodyId);
                }
                else
                {
                    imageView.Visibility = ViewStates.Gone;
                }
                // The body is parsed as HTML, so markup in the string is rendered as formatting
                // rather than shown as text.
                lblBody.SetText(Android.Text.Html.FromHtml(Body), TextView.BufferType.Spannable);
            }
            else
            {
                // The custom layout replaces both the image and the body text; only the title and
                // the optional back button remain.
                imageView.Visibility = ViewStates.Gone;
                lblBody.Visibility   = ViewStates.Gone;
                var view = LayoutInflater.Inflate(CustomViewId, null);
                // Appended after the existing children of lytMain.
                lytMain.AddView(view);
            }
        }

        public override void OnBackPressed()
        {
            // Without a close button, the back key still closes the screen by calling Finish
            // directly.
            if (ShowCloseButton)
                base.OnBackPressed();
            else
                Finish();
        }

        public static void StartMe(Context context, string title, int imageId, string body, bool hasBack = false)
        {
            var intent = new Intent(context, typeof(MessageModalActivity));
            intent.PutExtra("Title", title);
            intent.PutExtra("ImageBodyId", imageId);
            intent.PutExtra("Body", body);
            intent.PutExtra("ShowCloseButton", hasBack);

            // ClearTask together with NewTask empties the existing task, so this modal becomes the
            // only activity left in it.
            if (!hasBack)
            {
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                intent.AddFlags(ActivityFlags.ClearTask);
                intent.AddFlags(ActivityFlags.NewTask);
            }
            
            context.StartActivity(intent);
        }

        public static void StartMeWithCustomView(Context context, string title, int customViewId, bool hasBack = false)
        {
            var intent = new Intent(context, typeof(MessageModalActivity));
            intent.PutExtra("Title", title);
            intent.PutExtra("CustomViewId", customViewId);
            intent.PutExtra("ShowCloseButton", hasBack);

            // A blocking error sheet that launches the custom view is closed first, so it does not
            // stay behind the modal.
            if (context is BottomSheetBlockingErrorActivity activity)
                activity.Finish();

            if (!hasBack)
            {
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                intent.AddFlags(ActivityFlags.ClearTask);
                intent.AddFlags(ActivityFlags.NewTask);
            }

            context.StartActivity(intent);
        }
    }
}
