/*
 * Drives one step of a Wi-Fi setup wizard on Android. It lets the user pick a scanned network from
 * a bottom-sheet list, enter its password, and optionally replace DHCP with a manual address,
 * mask, gateway and DNS. OnCreateView inflates the layout, builds the list adapter and wires each
 * view to a StepModel property through a UIBindingList, so the model and the widgets mirror each
 * other. Picking an item in the nested Adapter writes the model's SelectedSSID and closes the
 * sheet. The connect, hidden-network and not-in-list actions hand control to the model's commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using UtilsLite.Droid.RuntimePermissions;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.WifiFoundStep;
using AndroidX.RecyclerView.Widget;
using UtilsLite.Droid;

namespace BrineNex.Mobile.WiFiConfiguration
{

    /// <summary>
    /// Holds no copy of the entered values. Every field lives in StepModel, and the bindings
    /// registered in OnCreateView move values in both directions between the model and the widgets.
    /// </summary>
    public class WifiFoundStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>
    {
        /// <summary>
        /// Set only by OnCreateView. Each view property below calls FindViewById on this root at
        /// every access, so none of them may be read before the view is created.
        /// </summary>
        private View m_rootView;
        private UIBindingList<StepModel> m_bindingList;
        public IUIBindingList UIBindingList => m_bindingList;
        public StepModel Model { get; set; }

        private TextView TxtProgress
        {
            get { return m_rootView.FindViewById<TextView>(Resource.Id.TxtProgress); }
        }

        private ProgressBar ProgressBar
        {
            get { return m_rootView.FindViewById<ProgressBar>(Resource.Id.progressBar); }
        }

        private Button BtnTryToConnect
        {
            get { return m_rootView.FindViewById<Button>(Resource.Id.btnTryToConnect); }
        }

        private ImageButton BtnShowWifiList
        {
            get { return m_rootView.FindViewById<ImageButton>(Resource.Id.btnShowWifiList); }
        }

        private Button BtnShowHidePassword
        {
            get { return m_rootView.FindViewById<Button>(Resource.Id.btnShowHidePassword); }
        }

        private Button BtnEnterHiddenNetwork
        {
            get { return m_rootView.FindViewById<Button>(Resource.Id.btnEnterHiddenNetwork); }
        }

        private LinearLayout LytManualDhcp
        {
            get { return m_rootView.FindViewById<LinearLayout>(Resource.Id.LytManualDhcp); }
        }

        private LinearLayout LytWiFiListBottomSheetContent
        {
            get { return m_rootView.FindViewById<LinearLayout>(Resource.Id.LytWiFiListBottomSheetContent); }
        }

        private LinearLayout LytMyWifiNotInList
        {
            get { return m_rootView.FindViewById<LinearLayout>(Resource.Id.LytMyWifiNotInList); }
        }

        private RelativeLayout LytWiFiListBottomSheet
        {
            get { return m_rootView.FindViewById<RelativeLayout>(Resource.Id.LytWiFiListBottomSheet); }
        }

        private CheckBox checkShowDhcp
        {
            get { return m_rootView.FindViewById<CheckBox>(Resource.Id.checkShowDhcp); }
        }

        private TextView TxtSelectedSSID
        {
            get { return m_rootView.FindViewById<TextView>(Resource.Id.TxtSelectedSSID); }
        }

        private RecyclerView WifiListView
        {
            get { return m_rootView.FindViewById<RecyclerView>(Resource.Id.wifiListView); }
        }

        private EditText TxtWifiPassword
        {
            get { return m_rootView.FindViewById<EditText>(Resource.Id.TxtWifiPassword); }
        }

        private EditText TxtAddress
        {
            get { return m_rootView.FindViewById<EditText>(Resource.Id.TxtAddress); }
        }

        private EditText TxtNetworkMask
        {
            get { return m_rootView.FindViewById<EditText>(Resource.Id.TxtNetworkMask); }
        }

        private EditText TxtGateway
        {
            get { return m_rootView.FindViewById<EditText>(Resource.Id.TxtGateway); }
        }

        private EditText TxtDns
        {
            get { return m_rootView.FindViewById<EditText>(Resource.Id.TxtDns); }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.frg_wizard_wifi_found, container, false);

            // The binding list is created before any Binding call below, since every binding is
            // registered on it.
            m_bindingList = VwModelHelper.BindingList<StepModel>(Model, this);

            // The adapter starts with the model's current list as given. The NetworkList binding
            // later replaces it with a reversed copy. The item callback stores the chosen SSID in
            // the model and closes the sheet, which in turn triggers the SelectedSSID binding.
            var wifiListAdapter = new Adapter(Activity, Model.NetworkList.Value, (ssid) => {
                Model.SelectedSSID.Value = ssid;
                LytWiFiListBottomSheet.VisibleOrGone(false);
            });

            WifiListView.SetAdapter(wifiListAdapter);
            // The layout is reversed, so position 0 sits at the bottom. Because the bound list is
            // also reversed, the model's first network ends up at the top, and entries read in
            // model order.
            WifiListView.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, true));

            // Fixed progress for this step: the text reads step 4 of 6 and the bar is set to 66.
            TxtProgress.Text = GetString(Resource.String.steps_step_of).FormatMe(4, 6);
            ProgressBar.Progress = (66);

            BtnTryToConnect.Click += (s, e) => Model.Next.Execute();
            BtnShowHidePassword.Text = GetString(Resource.String.btn_show_password);
            BtnShowHidePassword.Click += BtnShowHidePassword_Click;
            BtnShowWifiList.Click += BtnShowWifiList_Click;
            // A tap on the sheet's outer area closes it.
            LytWiFiListBottomSheet.Click += LytWiFiListBottomSheet_Click;
            // The empty handler makes the content panel clickable, so taps inside it are consumed
            // there. Without it they would reach the outer sheet and close it.
            LytWiFiListBottomSheetContent.Click += (s,e) => { };
            // The password field starts masked. BtnShowHidePassword_Click switches between this
            // type and a plain-variation type.
            TxtWifiPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            LytMyWifiNotInList.Click += (s, e) => Model.WifiNotInList.Execute();
            BtnEnterHiddenNetwork.Click += (s,e) => Model.EnterHiddenNetwork.Execute();

            // Permission is checked once, when the view is created. A permission granted later is
            // not reflected until the view is rebuilt.
            Model.DroidLocPermissionDenied = !RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(Activity);

            m_bindingList.Binding(x => x.NetworkList)
                .ToUIElement(list => {
                    // Passes a reversed copy to the adapter and leaves the model's list untouched.
                    // A null list becomes an empty one, so the adapter reports zero items.
                    wifiListAdapter.Update(
                        list?.Reverse().ToList() ?? new List<NetworkListItem>());
                })
                .Add();

            m_bindingList.Binding(x => x.SelectedSSID)
                .ToUIElement(ssid => {
                    // Shows the display name that matches the selected Ssid. Example: with items
                    // whose Ssid is "a" and "b", selecting "b" shows b's SsidName. An empty or
                    // null list, or no match, gives an empty label.
                    TxtSelectedSSID.Text =
                    Model.NetworkList.Value != null && Model.NetworkList.Value.Any()
                    ? Model.NetworkList.Value.FirstOrDefault(x => x.Ssid == ssid)?.SsidName ?? string.Empty
                    : string.Empty;
                }).Add();

            // Two bindings share Dhcp. This one syncs the checkbox both ways, and the next one
            // hides the manual address panel whenever DHCP is on.
            m_bindingList.Binding(x => x.Dhcp)
               .ToUIElement(x => { checkShowDhcp.Checked = x; })
               .ToModelProperty(p => { p.Value = checkShowDhcp.Checked; })
               .Add();

            m_bindingList.Binding(x => x.Dhcp)
                .ToUIElement(x => LytManualDhcp.VisibleOrGone(!x))
                .Add();

            // The password is stored untrimmed, while the four address fields below are trimmed
            // before they reach the model.
            m_bindingList.Binding(x => x.WiFiPassword)
                .ToUIElement(x => TxtWifiPassword.UpdateText(x))
                .ToModelProperty(p => { p.Value = TxtWifiPassword.Text; })
                .Add();

            m_bindingList.Binding(x => x.Address)
                .ToUIElement(x => TxtAddress.UpdateText(x))
                .ToModelProperty(p => { p.Value = TxtAddress.Text.Trim(); })
                .Add();

            m_bindingList.Binding(x => x.NetworkMask)
                .ToUIElement(x => TxtNetworkMask.UpdateText(x))
                .ToModelProperty(p => { p.Value = TxtNetworkMask.Text.Trim(); })
                .Add();

            m_bindingList.Binding(x => x.Gateway)
                .ToUIElement(x => TxtGateway.UpdateText(x))
                .ToModelProperty(p => { p.Value = TxtGateway.Text.Trim(); })
                .Add();

            m_bindingList.Binding(x => x.Dns)
                .ToUIElement(x => TxtDns.UpdateText(x))
                .ToModelProperty(p => { p.Value = TxtDns.Text.Trim(); })
                .Add();

            SetToolbarTitle(GetString(Resource.String.title_wifi));
            return m_rootView;
        }

        /// <summary>
        /// Closes the list sheet; taps inside the content panel are stopped earlier and never reach
        /// here.
        /// </summary>
        private void LytWiFiListBottomSheet_Click(object sender, EventArgs e)
        {
            LytWiFiListBottomSheet.VisibleOrGone(false);
        }

        private void BtnShowWifiList_Click(object sender, EventArgs e)
        {
            LytWiFiListBottomSheet.VisibleOrGone(true);
        }

        /// <summary>
        /// Chooses the state by comparing the button's current label with the localized "show"
        /// string, so the label doubles as the toggle state. Moving the selection keeps the cursor
        /// at the end of the text after the input type changes.
        /// </summary>
        private void BtnShowHidePassword_Click(object sender, EventArgs e)
        {
            var txtShow = GetString(Resource.String.btn_show_password);
            var txtHide = GetString(Resource.String.btnHide);

            if (BtnShowHidePassword.Text == txtShow)
            {
                TxtWifiPassword.InputType = InputTypes.TextVariationPassword;
                this.TxtWifiPassword.SetSelection(TxtWifiPassword.Text.Length);
                BtnShowHidePassword.Text = txtHide;
            }
            else
            {
                TxtWifiPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                TxtWifiPassword.SetSelection(TxtWifiPassword.Text.Length);
                BtnShowHidePassword.Text = txtShow;
            }
        }

        #region Custom Class

        /// <summary>
        /// Caches the row's views and the click handler currently attached, so a recycled row can
        /// detach it before rebinding.
        /// </summary>
        private class DataHolder : RecyclerView.ViewHolder
        {
            public TextView TxtSsid { get; }
            public ImageView ImgWifi { get; }
            public EventHandler ClickHandler { get; set; }

            public DataHolder(View itemView) : base(itemView)
            {
                TxtSsid = itemView.FindViewById(Resource.Id.txtSsid) as TextView;
                ImgWifi = itemView.FindViewById(Resource.Id.imgWifi) as ImageView;
            }
        }

        /// <summary>
        /// Shows the network list. It keeps a reference to the list it is given, not a copy, and
        /// Update replaces that reference wholesale.
        /// </summary>
        private class Adapter : RecyclerView.Adapter
        {
            private Context _context;
            private IList<NetworkListItem> m_list;
            private Action<string> _onClickSsid;
            /// <summary>
            /// Guards m_list while Update swaps it and OnBindViewHolder reads it.
            /// </summary>
            private readonly object m_lock = new object();

            public Adapter(Context context, IList<NetworkListItem> items, Action<string> onClickSsid)
            {
                _context = context;
                m_list = items;
                _onClickSsid = onClickSsid;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                lock (m_lock)
                {
                    var myHolder = holder as DataHolder;
                    // Returns early when the list is null or empty or the position lies outside
                    // 0..Count-1. Example: with 3 items, position 3 is rejected.
                    if (holder == null || m_list == null || !m_list.Any() || position < 0 || position > m_list?.Count - 1)
                        return;

                    var item = m_list?.ElementAtOrDefault(position);
                    if (item == null) return;

                    // Rows are recycled, so the handler from the previous binding is removed
                    // first. Otherwise one tap would report every SSID this row has shown.
                    if (myHolder.ClickHandler != null)
                        myHolder.ItemView.Click -= myHolder.ClickHandler;
                    // Captures this binding's item, so the callback reports the Ssid shown in the
                    // row at tap time.
                    myHolder.ClickHandler = (s, e) => { _onClickSsid?.Invoke(item.Ssid); };
                    myHolder.ItemView.Click += myHolder.ClickHandler;

                    if (myHolder.TxtSsid != null)
                    {
                        myHolder.TxtSsid.Text = item.SsidName;
                    }

                    if (myHolder.ImgWifi != null)
                    {
                        // The signal icon is chosen by Rssi. Values up to 66 give low, 67 to 82
                        // give medium, and 83 or above give high. Example: Rssi 70 shows the
                        // medium icon, and 83 shows the high one.
                        if (item.Rssi <= 66)
                        {
                            myHolder.ImgWifi.SetImageDrawable(_context.GetDrawable(Resource.Drawable.icon_wifi_low));
                        }
                        else if (item.Rssi > 66 && item.Rssi < 83)
                        {
                            myHolder.ImgWifi.SetImageDrawable(_context.GetDrawable(Resource.Drawable.icon_wifi_medium));
                        }
                        else
                        {
                            myHolder.ImgWifi.SetImageDrawable(_context.GetDrawable(Resource.Drawable.icon_wifi_high));
                        }
                    }
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                return new DataHolder(LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.cell_wifi_list_bottom_sheet, parent, false));
            }

            /// <summary>
            /// Reports zero rows when no list has been set.
            /// </summary>
            public override int ItemCount => m_list?.Count ?? 0;

            public void Update(IList<NetworkListItem> list)
            {
                lock (m_lock)
                {
                    this.m_list = list;
                }
                // The list is swapped under the lock, then the RecyclerView is told to rebind
                // every row, which calls OnBindViewHolder again for the visible positions.
                this.NotifyDataSetChanged();
            }
        }

        #endregion

    }

}
