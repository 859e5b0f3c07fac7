/*
 * Shows the Wi-Fi networks from a wizard step as one button fragment per network and forwards the
 * user's choices to the step model's commands. A change to the network list does not touch views
 * directly: it posts a refresh message to a handler that is paused and resumed with the fragment.
 * Rebuilding takes two passes at least 50 ms apart, one removing the old buttons and one adding
 * the new ones, with m_fragmentTxCommittedOn recording when the last pass committed.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using System;
using System.Collections.Generic;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using StepModel = BrineNex.Mobile.WiFiConfiguration.Wizards.ChooseWiFiNetworkStep.StepModel;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class ChooseWifiNetworkStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IUIBindingListHolder, ISsidClickHandler
    {
        private const int MSG_LISTVIEW_REFRESH = 1;

        private Button m_notInListButton;
        private View m_rootView;
        private UIBindingList<StepModel> m_bindingList;
        private ViewGroup m_lytHiddenNetwork;
        private PauseHandlerDelegate m_pauseHandler;


        private Button btnGoOn => m_rootView.FindViewById<Button>(Resource.Id.btnGoOn);
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate the layout for this fragment
            m_rootView = inflater.Inflate(Resource.Layout.ChooseWiFiNetwork, container, false);

            m_pauseHandler = new PauseHandlerDelegate(
                _ProcessMessage);

            m_notInListButton = m_rootView.FindViewById<Button>(Resource.Id.ssidNotInList_Button);
            m_lytHiddenNetwork = m_rootView.FindViewById<ViewGroup>(Resource.Id.lytHiddenNetwork);

            var progressBarLayout = m_rootView.FindViewById<LinearLayout>(Resource.Id.progressBarLayout);

            m_notInListButton.Visibility = ViewStates.Visible;
            m_notInListButton.Click += _Handle_NotInList_Click;

            m_bindingList = VwModelHelper.BindingList(Model, this);
            // While the state is Pending, the progress bar is shown in place of the not-in-list
            // button; in any other state it is the reverse.
            m_bindingList.Binding(_ => _.State).ToUIElement(state =>
               {
                   progressBarLayout.VisibleOrGone(state == StepModel.eState.Pending);
                   m_notInListButton.VisibleOrGone(state != StepModel.eState.Pending);
               }).Add();

            // The new list value is ignored here. The refresh reads Model.NetworkList when the
            // message is handled, so it always builds from the latest list.
            m_bindingList.Binding(_ => _.NetworkList).ToUIElement(list =>
               {
                   Message msg = m_pauseHandler.ObtainMessage(MSG_LISTVIEW_REFRESH);
                   m_pauseHandler.SendMessage(msg);
               }).Add();

            m_bindingList.Binding(_ => _.ConfigureHiddenNetwork).ToUIElement(
				enabled => m_lytHiddenNetwork.Visible(enabled)
				).Add();

            btnGoOn.Click += _Handle_BtnOn_Click;

            return m_rootView;
        }

        private void _Handle_BtnOn_Click(object sender, EventArgs e)
        {
            Model.ConfigureHiddenNetwork.Execute();
        }

        public override void OnResume()
        {
            base.OnResume();

            m_pauseHandler.Resume();
        }

        public override void OnPause()
        {
            base.OnPause();

            m_pauseHandler.Pause();
        }

        /// <summary>
        /// A queued or delayed message can be handled after the fragment has lost its activity; in
        /// that case the refresh is dropped.
        /// </summary>
        private void _ProcessMessage(Message obj)
        {
            if (Activity == null)
                return;

            _RefreshSsidButtons();
        }

        /// <summary>
        /// Example: the list changes while three buttons are shown and no commit is recent. The
        /// first pass removes all three, stamps the time and reposts itself for 50 ms later. The
        /// second pass finds no buttons, adds one per entry tagged with its key, and stamps the
        /// time again. A call that arrives less than 50 ms after a commit is reposted instead.
        /// </summary>
        private void _RefreshSsidButtons()
        {
            var ssidList = Model.NetworkList.Value;

            // A null list leaves the current buttons in place. An empty list removes them and adds
            // none.
            if (ssidList == null)
                return;

            DateTime dt = DateTime.Now;

			// MTD-50 -> Sacrificing some synchronisation speed by leaving a timeout
            if (dt.Subtract(m_fragmentTxCommittedOn) < TimeSpan.FromMilliseconds(50)) // Avoid frequent calls
            {
                Message msg = m_pauseHandler.ObtainMessage(MSG_LISTVIEW_REFRESH);
                m_pauseHandler.SendMessageDelayed(msg, 50);
                return;
            }

            var transaction = Activity.SupportFragmentManager.BeginTransaction();

            bool fragmentsToRemove = false;
            
            // Every SSID button fragment in the list container is removed, including those for
            // networks that have left the list.
            foreach (var fragment in Activity.SupportFragmentManager.Fragments)
            {
                // A fragment's Id is the id of the container it was added to, so this picks only
                // SSID buttons in the list container.
                if (fragment is ButtonSsidFragment && fragment.Id == Resource.Id.SsidListContainer)
                {
                    transaction.Remove(fragment);
                    fragmentsToRemove = true;
                }
            }
            // Allowing state loss keeps the commit from throwing after the activity's state has
            // been saved.
            transaction.CommitAllowingStateLoss();

            //Schedule faster next refresh to remove items and add new items
            if (fragmentsToRemove)
            {
                m_fragmentTxCommittedOn = DateTime.Now;
                Message msg = m_pauseHandler.ObtainMessage(MSG_LISTVIEW_REFRESH);
                m_pauseHandler.SendMessageDelayed(msg, 50);
                return;
            }

            var transaction1 = Activity.SupportFragmentManager.BeginTransaction();

            foreach (System.Collections.Generic.KeyValuePair<string, string> ssid in ssidList)
            {
	            var button = ButtonSsidFragment.NewInstance(ssid.Key, ssid.Value);
                transaction1.Add(Resource.Id.SsidListContainer, button, ssid.Key);
            }

            transaction1.CommitAllowingStateLoss();
            m_fragmentTxCommittedOn = DateTime.Now;
        }

        private void _Handle_NotInList_Click(object sender, EventArgs e)
        {
            Model.NotInList.Execute();
        }

        public StepModel Model { get; set; }

        void ISsidClickHandler.OnSsidClick(string ssid)
        {
            Model.ConfigureNetwork.Execute(ssid);
        }

        public IUIBindingList UIBindingList => m_bindingList;
        /// <summary>
        /// Starts at MinValue so that the first refresh is never delayed.
        /// </summary>
        private DateTime m_fragmentTxCommittedOn = DateTime.MinValue;
    }
}
