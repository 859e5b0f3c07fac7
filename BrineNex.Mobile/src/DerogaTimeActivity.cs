/*
 * Second step of the override wizard: it reads the wizard data through the handle from the
 * previous screen, lets the user pick an end time or delete the active override, and queues a
 * SetDerogaAsyncOperation built from that data and a snapshot of the app state. Either action
 * disposes the handle and closes the screen, and backing out disposes it too. When
 * AppState.IsGalileo is set, no time list is added and only the message text changes. The delete
 * link appears only while the zone's override is enabled.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Derogation;

using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using static UtilsLite.TempDataRegistry;

namespace BrineNex.Mobile
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.Default")]
    public class DerogaTimeActivity : Infrastructure.FragmentActivityBase<DerogaTimeActivity.MyState>
    {
        public class IntentKeys
        {
            public const string DerogaWizardData = "DerogaWizardData";
        }

        public class MyState
        {
            public Handle<DerogaWizardData> DerogaWizardDataHandle { get; set; }
        }

        [Inject]
        public IDatabase Database { get; set; }

        [Inject]
        public IAsyncOperationQueue OperationQueue { get; set; }

        private TimeListFragment m_timeListFragment;

        /// <summary>
        /// Without internet, and outside demo mode, the user gets an info message and nothing is
        /// queued; the callers still dispose the data and finish afterwards.
        /// </summary>
        private void _TryEnqueueOperation(DerogaWizardData derogaWizardData)
        {
            if (!ConnectivityChecker.Value.IsInternetReachable() && !AppState.Value.DemoMode)
            {
                MessageBox.Value.ShowInfo(this, this.Resources.GetString(Resource.String.error__no_internet), null);
                return;
            }
            
            // Enabled is the negation of DisableDerogaRequired; expiry and temperature are copied
            // from the wizard data.
            var deroga = new Deroga
            {
                Enabled = !derogaWizardData.DisableDerogaRequired,
                ExpiresOn = derogaWizardData.ExpireOn,
                Temperature = (decimal)(double)derogaWizardData.Temperature
            };

            // The override and the state snapshot are joined into one object array, and the
            // snapshot is then picked out again by type; Single throws unless exactly one element
            // is an AppStateSnapshot.
            var parms = deroga.Enumerate().Select(x => (object)x)
                .Concat(AppState.Value.TakeSnapshot().Enumerate())
                .ToArray();

            var setDerogaOp = new SetDerogaAsyncOperation(parms.OfType<AppStateSnapshot>().Single(), deroga);
            OperationQueue.Enqueue(setDerogaOp);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.DerogaTimeActivity);

            _State.DerogaWizardDataHandle = Intent.GetStringExtra(IntentKeys.DerogaWizardData);

            var txtDeleteDeroga = FindViewById<TextView>(Resource.Id.txt_derogatime_delete);
            var txtMessage = FindViewById<TextView>(Resource.Id.txt_derogatime_message);

            // IsGalileo selects its own message text, and the time list is left out further down
            // for the same case.
            if(AppState.Value.IsGalileo)
            {
                txtMessage.Text = this.Resources.GetString(Resource.String.dyn_coll_deroga_message);
            }

            var fragmentTransaction = SupportFragmentManager.BeginTransaction();

            _SetToolbarAsActionBar(showBack: true);
            SupportActionBar.SetTitle(Resource.String.medium_font_face);

            if(!AppState.Value.IsGalileo)
            {
                m_timeListFragment = new TimeListFragment();
                fragmentTransaction.Add(Resource.Id.frag_derogatime_timelist, m_timeListFragment);

                m_timeListFragment.TimeSelected += _Handle_TimeSelected;
            }

            // The transaction is committed even when no fragment was added, in which case it is
            // empty.
            fragmentTransaction.Commit();

            var zoneData = Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);
            // The delete link is wired only when an override is active; otherwise it is set to
            // Gone so it takes no layout space.
            if (zoneData.Deroga.Enabled)
            {
                txtDeleteDeroga.Click += _Handle_TxtDeleteDeroga_Click;
                FontManager.Current.SetTypeface(txtDeleteDeroga);
            }
            else
            {
                txtDeleteDeroga.Visibility = ViewStates.Gone;
            }
        }

        private void _Handle_TxtDeleteDeroga_Click(object sender, EventArgs e)
        {
            // GetObject has no null branch here, unlike the TryGetObject call on the previous
            // screen, so the data must still be registered.
            var state = _State.DerogaWizardDataHandle.GetObject();
            state.DisableDeroga();

            _TryEnqueueOperation(state);

            // Disposed only after the operation has been built, because building it reads the
            // wizard data.
            _State.DerogaWizardDataHandle.Dispose();
            Finish();
        }

        private void _Handle_TimeSelected(object sender, EventArgs eventArgs)
        {
            // The assertion expects the list to hold a current time whenever it raises
            // TimeSelected.
            Check.That<Assertion>().WithId("710201000256").IsNotNull(m_timeListFragment.CurrentTime);
            
            var state = _State.DerogaWizardDataHandle.GetObject();
            state.ExpireOn = m_timeListFragment.CurrentTime.Value;

            _TryEnqueueOperation(state);

            _State.DerogaWizardDataHandle.Dispose();
            Finish();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Backing out drops the wizard without queuing anything.
            _State.DerogaWizardDataHandle.Dispose();
        }
    }
}
