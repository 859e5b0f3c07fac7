/*
 * Shows an Android wizard step where the user enters Wi-Fi settings: SSID, security type,
 * password, and either DHCP or a static address, mask, gateway and DNS. Each input is bound to a
 * StepModel through a UI binding list. OnCreateView fills both spinners before it creates the
 * bindings, then attaches the click and text handlers. It also turns null string properties into
 * empty ones and resets the model's dirty state. A wait dialog stays open while the model reports
 * that the configuration is being written, and closes when writing ends or the fragment stops.
 * Keyboard visibility changes hide the presentation images and collapse the main layout's bottom
 * margin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.WiFiConfiguration;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.ConfigureWiFiNetworkStep;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using UtilsLite;
using UtilsLite.Droid;
using Thickness = UtilsLite.Droid.ViewGroupHelper.Margins;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class ConfigureWiFiNetworkStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IWizStepFragment, IPropertyChangedListener, IUIBindingListHolder, IKeyboardVisibilityChangedListener
    {
        /// <summary>
        /// Every view property below is looked up through this root, so none of them work until
        /// OnCreateView has assigned it.
        /// </summary>
        private View m_rootView;
        private UIBindingList<StepModel> m_bindingList;
        /// <summary>
        /// Holds the main layout's margins as inflated, so the original bottom margin can be
        /// restored after the keyboard closes.
        /// </summary>
        private Thickness m_margins;
        /// <summary>
        /// Handle of the open wait dialog. Both closing paths copy it and clear the field before
        /// disposing it.
        /// </summary>
        private IDisposable m_waitDialog;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            m_rootView = inflater.Inflate(Resource.Layout.configure_wifi_network, container, false);

            // The adapters must exist before the WepAuth and Auth bindings push selections into
            // the spinners.
            _InitAuthSpinner();
            _InitWepAuthSpinner();

            LinearLayout lblInsertWifiPasswordLayout = m_rootView.FindViewById<LinearLayout>(Resource.Id.configure_wifi_network_lbl_insert_wifi_password_layout);

            m_bindingList = Model.BindingList(this);
            // WEP auth is matched by position: the enum value is the spinner index, and the index
            // is cast back. For example, value 1 selects the second entry of WepAuthList, so that
            // list's order must follow the enum's numbering.
            m_bindingList.Binding(x => x.WepAuth).ToUIElement(x => spWepAuth.SetSelection((int)x)).ToModelProperty(prop => prop.Value = (eWepAuth)spWepAuth.SelectedItemPosition).Add();
            // Text is trimmed on its way back to the model, so " Home " is stored as "Home".
            m_bindingList.Binding(x => x.Ssid).ToUIElement(x => txtSsid.UpdateText(x)).ToModelProperty(prop => prop.Value = txtSsid.Text.Trim()).Add();
            m_bindingList.Binding(x => x.IsHiddenNetwork).ToUIElement(x =>
                    {
                        textInputSsid.VisibleOrGone(x);
                        spWifiAuth.VisibleOrGone(x);
                    }).Add();
            m_bindingList.Binding(x => x.EnterPasswordPromptVisible).ToUIElement(x => lblInsertWifiPasswordLayout.VisibleOrGone(x)).Add();
            // Dhcp has two bindings: this two-way one to the switch, and the next one that shows
            // the static address fields only when DHCP is off.
            m_bindingList.Binding(x => x.Dhcp).ToUIElement(x => swtDhcp.Checked = x).ToModelProperty(prop => prop.Value = swtDhcp.Checked).Add();
            m_bindingList.Binding(x => x.Dhcp).ToUIElement(x => noDhcpLayout.VisibleOrGone(!x)).Add();
            // Reading back casts the selected item to SpinnerItem, which holds only because
            // _InitAuthSpinner filled the adapter with those items.
            m_bindingList.Binding(x => x.Auth).ToUIElement(x => spWifiAuth.SelectedValue(x)).ToModelProperty(prop => prop.Value = ((SpinnerItem<eWiFiAuth>)spWifiAuth.SelectedItem).Value).Add();
            m_bindingList.Binding(x => x.WepAuthVisible).ToUIElement(x => spWepAuth.VisibleOrGone(x)).Add();
            m_bindingList.Binding(x => x.WiFiPassword).ToUIElement(x => txtWifiPassword.UpdateText(x)).ToModelProperty(prop => prop.Value = txtWifiPassword.Text.Trim()).Add();
            m_bindingList.Binding(x => x.Address).ToUIElement(x => txtAddress.UpdateText(x)).ToModelProperty(prop => prop.Value = txtAddress.Text.Trim()).Add();
            m_bindingList.Binding(x => x.NetworkMask).ToUIElement(x => txtNetworkMask.UpdateText(x)).ToModelProperty(prop => prop.Value = txtNetworkMask.Text.Trim()).Add();
            m_bindingList.Binding(x => x.Gateway).ToUIElement(x => txtGateway.UpdateText(x)).ToModelProperty(prop => prop.Value = txtGateway.Text.Trim()).Add();
            m_bindingList.Binding(x => x.Dns).ToUIElement(x => txtDns.UpdateText(x)).ToModelProperty(prop => prop.Value = txtDns.Text.Trim()).Add();
            // The checkbox means "show password", so it is checked when the password is not
            // masked.
            m_bindingList.Binding(x => x.PasswordMasked).ToUIElement(x => checkShowWifiPassword.Checked = !x).Add();
            m_bindingList.Binding(x => x.WiFiPasswordVisible).ToUIElement(x =>
                    {
                        TextInputWifiPassword.VisibleOrGone(x);
                        checkShowWifiPassword.VisibleOrGone(x);
                    }).Add();
            m_bindingList.Binding(x => x.Next).ToUIElement(enabled => btnNext.Enabled = enabled).Add();
            // This binding ignores the pushed value, because _ToggleVisibilityPassword reads
            // Model.PasswordMasked itself.
            m_bindingList.Binding(x => x.PasswordMasked).ToUIElement(_ => _ToggleVisibilityPassword(txtWifiPassword)).Add();
            m_bindingList.Binding(x => x.WritingWiFiConfig).ToUIElement(writing =>
                    {
                        if (writing)
                        {
                            // Cancelling the wait dialog sets WritingWiFiConfig to false, which
                            // runs this binding's else branch and disposes the dialog.
                            CancellationTokenSource cts = new CancellationTokenSource();
                            m_waitDialog = MessageBox.@_.ShowWait(Activity, cts, Resources.GetString(Resource.String.Modules_WritingConfig));
                            cts.Token.Register(() => Model.WritingWiFiConfig.Value = false);
                        }
                        else
                            UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(Activity, () =>
                            {
                                IDisposable waitDialog = m_waitDialog;
                                m_waitDialog = null;
                                waitDialog?.Dispose();
                            });
                    }).Add();

            btnAbort.Click += _Handle_BtnAbort_Click;
            btnNext.Click += _Handle_BtnNext_Click;
            checkShowWifiPassword.Click += CheckShowWifiPassword_Click;
            txtWifiPassword.TextChanged += TxtWifiPassword_TextChanged;

            // Every string observable property is set to empty if null. The dirty state is reset
            // only after this pass and the bindings have run.
            Model.ObservableProperties.OfType<ObservableProperty<string>>().Each(prop => prop.SetEmptyIfNull());

            Model.ResetDirty();

            // Captured last, from the layout as inflated, before any keyboard change alters it.
            m_margins = m_rootView.FindViewById<LinearLayout>(Resource.Id.configure_wifi_network_main_layout).GetMargins();

            return m_rootView;
        }

        /// <summary>
        /// Removes every space as it is typed. Setting Text raises TextChanged again, but the
        /// second pass finds no space and stops. For example, "my pass" becomes "mypass" with the
        /// cursor at 6.
        /// </summary>
        private void TxtWifiPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtWifiPassword != null && txtWifiPassword.Text.Contains(" "))
            {
                txtWifiPassword.Text = txtWifiPassword.Text.Replace(" ", "");
                txtWifiPassword.SetSelection(txtWifiPassword.Text.Length);
            }
        }

        private void CheckShowWifiPassword_Click(object sender, EventArgs e)
        {
            // Flipping the model value drives both PasswordMasked bindings: the checkbox state and
            // the input type.
            Model.PasswordMasked.Toggle();
        }

        /// <summary>
        /// Closes any open wait dialog when the fragment stops, without changing WritingWiFiConfig.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();

            var waitDialog = m_waitDialog;
            m_waitDialog = null;
            waitDialog?.Dispose();
        }

        private void _InitWepAuthSpinner()
        {
            // The WEP spinner holds only display strings, so its selection maps to the model
            // purely by position.
            List<string> array = Model.WepAuthList.Value.Select(x => x.Value).ToList();
            ArrayAdapter adapter = new ArrayAdapter(Activity, Resource.Layout.custom_simple_spinner_item_big_text, array);
            adapter.SetDropDownViewResource(Resource.Layout.custom_simple_spinner_item_big_text);
            spWepAuth.Adapter = adapter;
        }

        private void _InitAuthSpinner()
        {
            // Each item keeps its eWiFiAuth key, so the binding can recover the enum from the
            // selection. Index 0 is only a default until the Auth binding applies the model value.
            var itemsSelect = Model.AuthList.Value.Select(x => new SpinnerItem<eWiFiAuth>(x.Key, x.Value));
            ArrayAdapter adapter = new ArrayAdapter(Activity, Resource.Layout.custom_simple_spinner_item_big_text, itemsSelect.ToList());
            adapter.SetDropDownViewResource(Resource.Layout.custom_simple_spinner_item_big_text);
            spWifiAuth.Adapter = adapter;
            spWifiAuth.SetSelection(0);
        }

        private void _Handle_BtnNext_Click(object sender, EventArgs e)
        {
            // Whether this button can be pressed is set by the Next binding.
            Model.Next.Execute();
        }

        private void _Handle_BtnAbort_Click(object sender, EventArgs e)
        {
            string title = Resources.GetText(Resource.String.Modules_AbortProcedureTitle);
            string message = Resources.GetText(Resource.String.Modules_AbortProcedureMessage);
            string OK = GetText(Resource.String.Modules_OK);
            string cancelTxt = Resources.GetText(Resource.String.Modules_Cancel);

            // Model.Abort runs only from the confirmation dialog's callback, not directly on
            // click.
            MessageBox.@_.ShowConfirm(Activity, cancelTxt, () => Model.Abort.Execute(), null, title, message, OK, false);
        }

        /// <summary>
        /// Exposes the bindings to the host through IUIBindingListHolder. It is null before
        /// OnCreateView.
        /// </summary>
        public IUIBindingList UIBindingList
        {
            get { return m_bindingList; }
        }

        /// <summary>
        /// Must be set before OnCreateView, which reads it to build the spinners and the bindings.
        /// </summary>
        public StepModel Model { get; set; }

        #region Visibility Password

        /// <summary>
        /// Masked uses the text class with the password variation, and unmasked uses the
        /// visible-password variation. Either way the cursor is moved back to the end of the text
        /// after the change.
        /// </summary>
        private void _ToggleVisibilityPassword(EditText field)
        {
            if (Model.PasswordMasked)
            {
                field.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                field.SetSelection(field.Text.Length);
            }
            else
            {
                field.InputType = InputTypes.TextVariationVisiblePassword;
                field.SetSelection(field.Text.Length);
            }
        }

        #endregion Visibility Password

        #region Layout: Management of KeyboardVisibilityChangedListener

        /// <summary>
        /// With the keyboard open, the images are hidden and the bottom margin becomes 0. When it
        /// closes, the saved margin (for example 24) is put back.
        /// </summary>
        public void OnKeyboardVisibilityChanged(bool visible)
        {
            m_rootView.FindViewById<LinearLayout>(Resource.Id.configure_wifi_presentation_images_layout).VisibleOrGone(visible == false);

            int bottomMargin = visible == true ? 0 : m_margins.Bottom;
            m_rootView.FindViewById<LinearLayout>(Resource.Id.configure_wifi_network_main_layout).SetMargins(bottom: bottomMargin);
        }

        #endregion Layout: Management of KeyboardVisibilityChangedListener

        #region Views

        /// <summary>
        /// Each property calls FindViewById on every access and caches nothing.
        /// </summary>
        private Spinner spWifiAuth => m_rootView.FindViewById<Spinner>(Resource.Id.spWifiAuth);
        private Spinner spWepAuth => m_rootView.FindViewById<Spinner>(Resource.Id.spWepAuth);
        private EditText txtSsid => m_rootView.FindViewById<EditText>(Resource.Id.txtSsid);
        private TextInputLayout textInputSsid => m_rootView.FindViewById<TextInputLayout>(Resource.Id.textInputSsid);
        private TextInputLayout TextInputWifiPassword => m_rootView.FindViewById<TextInputLayout>(Resource.Id.TextInputWifiPassword);
        private SwitchCompat swtDhcp => m_rootView.FindViewById<SwitchCompat>(Resource.Id.swtDhcp);
        private LinearLayout noDhcpLayout => m_rootView.FindViewById<LinearLayout>(Resource.Id.noDhcpLayout);
        private EditText txtWifiPassword => m_rootView.FindViewById<EditText>(Resource.Id.txtWifiPassword);
        private EditText txtAddress => m_rootView.FindViewById<EditText>(Resource.Id.txtAddress);
        private EditText txtNetworkMask => m_rootView.FindViewById<EditText>(Resource.Id.txtNetworkMask);
        private EditText txtGateway => m_rootView.FindViewById<EditText>(Resource.Id.txtGateway);
        private EditText txtDns => m_rootView.FindViewById<EditText>(Resource.Id.txtDns);
        private Button btnAbort => m_rootView.FindViewById<Button>(Resource.Id.configure_wifi_network_btn_abort);
        private Button btnNext => m_rootView.FindViewById<Button>(Resource.Id.configure_wifi_network_btn_next);
        private CheckBox checkShowWifiPassword => m_rootView.FindViewById<CheckBox>(Resource.Id.checkShowWifiPassword);

        #endregion Views
    }
}
