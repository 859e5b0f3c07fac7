/*
 * Sends a guest invitation for the current gateway to an e-mail address the user types in. A click
 * validates the address, shows a wait dialog, and passes the dialog's cancellation token to the
 * proxy's AddGuest call with the stored auth token and gateway id. On success the activity
 * finishes. A failed result, a cancellation, an unreachable network or any other exception each
 * show a message box and leave the form open for another try.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using Android.App;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    /// <summary>
    /// Locked to portrait so an orientation change never recreates the form during a send.
    /// </summary>
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class GuestInviteActivity : FragmentActivityBase
    {
        public override string ScreenName => ScreenClassName.Value.GuestInvite;

        protected override bool _IgnoreOperationFailed => true;

        protected override bool _CheckBlockingErrorsOnStart => false;

        public UtilsLite.Patterns.Injectable<BrineNex.Mobile.Communications.Proxies.IGuestProxy> GuestProxy = new UtilsLite.Patterns.Injectable<BrineNex.Mobile.Communications.Proxies.IGuestProxy>();
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_guest_invite);
            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.title_GuestInvate));

            var btnAdd = FindViewById<Button>(Resource.Id.btn_sendInvite);
            btnAdd.Click += _Handle_BtnAdd_Click;

        }

        /// <summary>
        /// Async void click handler: all failures must be caught here. A second tap while the wait
        /// dialog is up could start another request.
        /// </summary>
        private async void _Handle_BtnAdd_Click(object sender, EventArgs e)
        {
            // The text is read as typed, with no trimming, when the button is tapped, so
            // surrounding spaces reach the validator unchanged.
            var email = FindViewById<EditText>(Resource.Id.edt_Email).Text;
            // Invalid addresses never reach the proxy.
            if (!EmailValidator.IsValid(email))
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.error_InvalidEmail), null);
                return;
            }

            // The source is handed to the wait dialog so it can cancel the token given to
            // AddGuest; such a cancellation lands in the TaskCanceledException branch.
            var cancellation = new CancellationTokenSource();
            // Disposing the wait dialog at the end of the using block closes it on every exit:
            // after Finish, after the early return on a failed result, and after each catch.
            using (MessageBox.Value.ShowWait(this, cancellation))
            {
                try
                {
                    var inviteResult = await GuestProxy.Value.AddGuest(AppState.Value.AuthToken, cancellation.Token, AppState.Value.CurrentGatewayId, email);
                    if (!inviteResult.Success)
                    {
                        MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.error_Guest), null);
                        return;
                    }
                    // Closes only on success; the guest list screen fetches again in its OnStart.
                    Finish();
                }
                catch (TaskCanceledException)
                {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.message_OperationCancelled), null);
                }
                catch (InternetUnreachableException)
                {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.message_GatewayUnreachable), null);
                }
                catch (Exception e1)
                {
                    // Only unexpected exceptions go to the exception manager; the cancelled and
                    // unreachable cases above just show an info message.
                    ExceptionManager.Manage(e1);
                    MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.error_Guest), null);
                }
            }
        }
    }
}
