/*
 * Shows a guest user's name and email and removes that guest from the current gateway through the
 * guest proxy. If the plant is tele-controlled by a guest, the screen uses logout wording, and a
 * successful removal also signs out and restarts at the welcome screen. The WithDrawer extra picks
 * the layout and toolbar style and also drives ReallyHasDrawer. Control runs from the button to a
 * confirmation dialog, then the async removal, then either an error message, _Logout, or Finish.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using UtilsLite;
using UtilsLite.Extensions;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Patterns;
using Android.OS;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using System.Threading.Tasks;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class GuestRemoveActivity : ActivityWithDrawerBase
    {
        #region Properties

        /// <summary>
        /// Extras written by StartMe and StartMeAsRoot and read back in OnCreate, _OnClick and
        /// ReallyHasDrawer.
        /// </summary>
        public static class IntentKeys
        {
            public static string UserName => "UserName";
            public static string Email => "Email";
            public static string WithDrawer => "WithDrawer";
        }

        public override string ScreenName => ScreenClassName._.GuestRemove;
        protected override bool _IgnoreOperationFailed => true;
        protected override bool _CheckBlockingErrorsOnStart => false;

        public Injectable<IGuestProxy> GuestProxy = new Injectable<IGuestProxy>();
        public Injectable<IAuthService> AuthService = new Injectable<IAuthService>();

        /// <summary>
        /// Reads the same extra that OnCreate uses to choose the layout, so the drawer flag and the
        /// layout always match.
        /// </summary>
        public override bool ReallyHasDrawer => Intent.GetBooleanExtra(IntentKeys.WithDrawer, false);

        #endregion

        #region Methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // With a drawer the screen gets a drawer toolbar; without one it gets an action bar
            // with a back arrow, and each case uses its own layout.
            if (Intent.GetBooleanExtra(IntentKeys.WithDrawer,false))
            {
                SetContentView(Resource.Layout.IotGuestRemover);
                _SetToolbarWithDrawer();
                _SetAndShowToolbarTitle(Resources.GetString(Resource.String.PgnUsers));
            }
            else
            {
                SetContentView(Resource.Layout.IotGuestRemoverNoDrawer);
                _SetToolbarAsActionBar(true);
                _SetActionBarTitle( Resources.GetString( Resource.String.PgnUsers ));
            }
            
            FindViewById<Android.Widget.Button>(Resource.Id.buttonRemove)
                .Click += _OnClick;

            FindViewById<TextView>(Resource.Id.textGuestName).Text = Intent.GetStringExtra(IntentKeys.UserName);
            FindViewById<TextView>(Resource.Id.textEmail).Text = Intent.GetStringExtra(IntentKeys.Email);


            // When the guest controls the plant, the confirmation text and button label change to
            // logout wording; the removal call itself stays the same.
            if (Database._.Plants.Get(AppState._.CurrentGatewayId).TeleControlledByGuest)
            {
                FindViewById<TextView>(Resource.Id.textConfirmation).Text = Resources.GetText(Resource.String.GuestRemoveConfirmationLogout);
                FindViewById<Android.Widget.Button>(Resource.Id.buttonRemove).Text = Resources.GetText(Resource.String.PgnLogout);
            }
        }

        private void _OnClick(object sender, System.EventArgs e)
        {
            // The flag is read again at tap time, and this value decides both the dialog text and
            // what happens after a successful removal.
            var logout = Database._.Plants.Get(AppState._.CurrentGatewayId).TeleControlledByGuest;
            // The async lambda is assigned to an Action, so it runs as async void; every failure
            // must therefore be caught inside it, which the catch blocks below do.
            Action removeGuest = async () =>
            {
                var cts = new System.Threading.CancellationTokenSource();
                // The token source is handed to the wait box, and a cancellation surfaces as
                // TaskCanceledException; the box is disposed once the try and its catches finish.
                using (MessageBox._.ShowWait( this, cts ) )
                    try
                    {
                        // The guest is identified by the email extra, not the user name, on the
                        // gateway that is current when the confirmation is accepted.
                        var result = await GuestProxy._.RemoveGuest(AppState._.AuthToken, cts.Token, AppState.Value.CurrentGatewayId, Intent.GetStringExtra(IntentKeys.Email) );
                        // A failed result only shows an error and leaves the screen open; success
                        // either chains into logout or closes the screen.
                        if (! result.Success )
                         MessageBox._.ShowError(this, Resources.GetString(Resource.String.ErrorRemovingGuestUser).SpaceCamelCases(), null);
                        else if (logout)
                            _Logout();
                        else
                            Finish();

                    }
                    catch (TaskCanceledException)
                    {
                        //Operation aborted by user
                        MessageBox._.ShowInfo(this, Resources.GetString(Resource.String.OperationAborted), null);
                    }
                    catch (InternetUnreachableException)
                    {
                        MessageBox._.ShowInfo(this, Resources.GetString(Resource.String.NoInternetConnection), null);
                    }
                    catch (System.Exception ex)
                    {
                        // Unexpected exceptions go to ExceptionManager first, then the user sees
                        // the same error as for a failed result.
                        ExceptionManager.Manage(ex);
                        MessageBox._.ShowError(this, Resources.GetString(Resource.String.ErrorRemovingGuestUser).SpaceCamelCases(), null);
                    }
            };
            // The dialog title and caption follow the logout flag, matching the wording OnCreate
            // put on the screen.
            string title, text;
            if (logout)
            {
                title = GetText(Resource.String.PgnLogout);
                text = GetText(Resource.String.GuestRemoveCaptionLogout);
            }
            else
            {
                title = GetText(Resource.String.PgnUsers);
                text = GetText(Resource.String.GuestRemoveCaption);
            }

            string labelOk = GetText(Resource.String.Ok);
            string labelNo = GetText(Resource.String.Cancel);
            // removeGuest runs only on OK; the cancel action is null, so cancelling leaves the
            // screen unchanged.
            MessageBox._.ShowConfirm(this, text, removeGuest, null, title, labelOk, labelNo);
        }

        /// <summary>
        /// Every failure path shows a message and returns, so the user stays here; only a
        /// successful sign-out reaches the welcome screen, after the wait box is disposed.
        /// </summary>
        async void _Logout()
        {
            var cts = new System.Threading.CancellationTokenSource();
            using (MessageBox.Value.ShowWait(this, cts))
                try
                {
                    // Sign-out uses its own cancellation source, separate from the one used for
                    // the removal.
                    var signOutResult = await AuthService.Value.SignOut(logout: true, cancellationToken: cts.Token);
                    if (!signOutResult.Success)
                    {
                        MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.ErrorLoggingOut), null);
                        return;
                    }
                }
                catch (TaskCanceledException)
                {
                    //Operation aborted by user
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.OperationAborted), null);
                    return;
                }
                catch (InternetUnreachableException)
                {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.NoInternetConnection), null);
                    return;
                }
                catch (System.Exception ex)
                {
                    ExceptionManager.Manage(ex);
                    MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.ErrorLoggingOut), null);
                    return;
                }

            // Finally, show the welcome screen to log-in again
            WelcomeActivity.StartAsRoot(this);
        }
        /// <summary>
        /// Starts the screen on top of the current task, carrying the drawer flag, user name and
        /// email as extras.
        /// </summary>
        public static void StartMe(Activity context, string userName, string email, bool withDrawer)
        {
            var intent = new Intent(context, typeof(GuestRemoveActivity));
            if (withDrawer)
            {
                // Only the drawer variant reorders an existing instance to the front and reuses a
                // top instance instead of stacking a new copy.
                intent.AddFlags(ActivityFlags.ReorderToFront);
                intent.AddFlags(ActivityFlags.SingleTop);
            }
            intent.PutExtra(IntentKeys.WithDrawer, withDrawer);
            intent.PutExtra(IntentKeys.UserName, userName);
            intent.PutExtra( IntentKeys.Email, email );
            context.StartActivity(intent);
        }

        /// <summary>
        /// Same extras and flags as StartMe, but homeIntent is passed to StartActivities first, so
        /// it ends up beneath this screen and Back returns to it.
        /// </summary>
        public static void StartMeAsRoot(Activity context, string userName, string email, bool withDrawer,
            Intent homeIntent)
        {
            var intent = new Intent(context, typeof(GuestRemoveActivity));
            if (withDrawer)
            {
                intent.AddFlags(ActivityFlags.ReorderToFront);
                intent.AddFlags(ActivityFlags.SingleTop);
            }
            intent.PutExtra(IntentKeys.WithDrawer, withDrawer);
            intent.PutExtra(IntentKeys.UserName, userName);
            intent.PutExtra(IntentKeys.Email, email);
            context.StartActivities(new[]{homeIntent, intent});
        }
        #endregion
    }
}
