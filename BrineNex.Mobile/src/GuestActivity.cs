/*
 * Lists the current gateway's guests, one fragment per guest, and opens the invite screen from the
 * add button. OnStart fetches the guests behind a wait dialog, stores them in the state object and
 * calls _RefreshGuestButtons. That method first removes fragments tagged with the previous list's
 * emails. When it removes any, it re-posts itself through the pause handler after 50 ms, and once
 * no old fragment is found it adds a fragment for each current guest. m_fragmentTxCommittedOn
 * defers any pass that would start within 50 ms of the last committed transaction.
 */
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Infrastructure;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class GuestActivity : ActivityWithDrawerBase<GuestActivity.MyState>
    {

        /// <summary>
        /// The base class holds this as _State. GuestList is the latest fetch, and PrevGuestList
        /// holds the emails whose fragments the next refresh removes. Both start empty, so the
        /// first refresh removes nothing.
        /// </summary>
        public class MyState
        {
            public MyState()
            {
                GuestList = new List<GuestDTO>();
                PrevGuestList = new List<GuestDTO>();
            }

            public List<GuestDTO> GuestList { get; set; }
            public List<GuestDTO> PrevGuestList { get; set; }
        }

        public override string ScreenName => ScreenClassName.Value.Guest;

        protected override bool _IgnoreOperationFailed => true;

        protected override bool _CheckBlockingErrorsOnStart => false;

        public UtilsLite.Patterns.Injectable<BrineNex.Mobile.Communications.Proxies.IGuestProxy> GuestProxy = new UtilsLite.Patterns.Injectable<BrineNex.Mobile.Communications.Proxies.IGuestProxy>();
        /// <summary>
        /// Delivers the delayed message code 1 back to _ProcessMessage.
        /// </summary>
        private PauseHandlerDelegate m_pauseHandler;
        /// <summary>
        /// Time of the last committed fragment transaction; DateTime.MinValue means none yet.
        /// </summary>
        private DateTime m_fragmentTxCommittedOn;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_guest);
            _SetToolbarWithDrawer();
            _SetAndShowToolbarTitle(Resources.GetString(Resource.String.title_Guests));

            // The handler is created here, before any OnStart, so _RefreshGuestButtons can always
            // post to it.
            m_pauseHandler = new PauseHandlerDelegate(_ProcessMessage);

            var btnAdd = FindViewById<Button>(Resource.Id.btn_add_guest);
            btnAdd.Click += _Handle_Add_Click;
        }

        protected override async void OnStart()
        {
            base.OnStart();
            // The reset means the first refresh after a start is never deferred.
            m_fragmentTxCommittedOn = DateTime.MinValue;

            var cancellation = new CancellationTokenSource();
            // The same token source is given to the wait dialog and to the request. The using
            // block disposes the wait object on every path, including the early return.
            using (MessageBox.Value.ShowWait(this, cancellation))
            {
                try
                {
                    var guestListResult = await GuestProxy.Value.GetGuests(AppState.Value.AuthToken, cancellation.Token, AppState.Value.CurrentGatewayId);
                    if (!guestListResult.Success)
                    {
                        MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.error_GuestListFetchFailed).SpaceCamelCases(), null);
                        return;
                    }

                    // A null result becomes an empty list, and ToList makes an own copy.
                    _State.GuestList = (guestListResult.Result ?? UtilsLite.Collections.EmptyList<GuestDTO>.Instance).ToList();
                    FindViewById<TextView>(Resource.Id.txt_nousers).VisibleOrGone(_State.GuestList.Count == 0);
                    // The refresh runs before PrevGuestList is replaced, so its removal pass still
                    // looks for the tags from the previous load. The list is then set to the new
                    // guests, so the next start removes these.
                    _RefreshGuestButtons();
                    _State.PrevGuestList = (guestListResult.Result ?? UtilsLite.Collections.EmptyList<GuestDTO>.Instance).ToList();
                }
                catch (TaskCanceledException)
                {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.message_OperationCancelled), null);
                }
                catch (InternetUnreachableException)
                {
                    MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.message_GatewayUnreachable), null);
                }
                catch (Exception e)
                {
                    ExceptionManager.Manage(e);
                    MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.error_GuestListFetchFailed).SpaceCamelCases(), null);
                }

            }

        }

        private void _Handle_Add_Click(object sender, EventArgs e)
        {
            StartActivity(new Intent(this, typeof(GuestInviteActivity)));
        }

        private void _ProcessMessage(Message obj)
        {
            _RefreshGuestButtons();
        }

        /// <summary>
        /// Example: previous [a], current [a,b]. The first pass removes a and retries after 50 ms.
        /// The retry finds no fragment tagged a or b, then adds fragments for a and b.
        /// </summary>
        private void _RefreshGuestButtons()
        {
            var now = DateTime.Now;
            // Defers the pass until 50 ms after the last commit.
            if (now.Subtract(m_fragmentTxCommittedOn) < TimeSpan.FromMilliseconds(50))
            {
                var msg = m_pauseHandler.ObtainMessage(1);
                m_pauseHandler.SendMessageDelayed(msg, 50);
                return;
            }

            var currentRemoveFragments = SupportFragmentManager.BeginTransaction();
            var removeFragmentFound = false;
            foreach (var item in _State.PrevGuestList.EmptyIfNull())
            {
                var fragmentByTag = SupportFragmentManager.FindFragmentByTag(item.Email);
                if (fragmentByTag != null)
                {
                    currentRemoveFragments.Remove(fragmentByTag);
                    removeFragmentFound = true;
                }
            }
            // The transaction is committed even when nothing matched.
            currentRemoveFragments.Commit();
            // Adding waits for a later pass, so additions happen only after a pass finds no old
            // fragment.
            if (removeFragmentFound)
            {
                m_fragmentTxCommittedOn = DateTime.Now;
                var msg = m_pauseHandler.ObtainMessage(1);
                m_pauseHandler.SendMessageDelayed(msg, 50);
            }
            else
            {
                var currentFragTransaction = SupportFragmentManager.BeginTransaction();
                foreach (var item in _State.GuestList.EmptyIfNull())
                {
                    var fragment = GuestItemFragment.NewInstance(item.Email, item.FirstName + " " + item.LastName);
                    // The email is both the fragment title and its tag, and the removal pass finds
                    // fragments by that tag; the body is the full name.
                    currentFragTransaction.Add(Resource.Id.frg_GuestList_Container, fragment, item.Email);
                }
                currentFragTransaction.Commit();
                // A refresh arriving immediately after this is deferred.
                m_fragmentTxCommittedOn = DateTime.Now;
            }

        }
    }
}
