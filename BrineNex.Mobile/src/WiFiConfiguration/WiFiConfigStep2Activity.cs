/*
 * Second step of Wi-Fi setup. It shows the network picked in step 1 and collects the password, the
 * addressing mode and the static address fields. It writes them into the config object held by the
 * injected manager, hands that object to the manager's upload and opens step 3. The manager's
 * CurrentConfig is the state shared across steps: step 1 stored the SSID and set DHCP on, and this
 * screen changes that same object in place. The DHCP checkbox handler flips its Dhcp value
 * directly, and Connect later validates and uploads whatever the config then holds. Each Connect
 * press shows at most one warning. The checks run in a fixed order, and each specific failed check
 * returns before the upload.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core.WiFiConfiguration;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.WiFiConfiguration
{
    [Activity(Theme = "@style/Theme.WiFi", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WiFiConfigStep2Activity : LegacyFragmentActivityBase, IWiFiConfigActivity
    {
        /// <summary>
        /// Every handler reads CurrentConfig through this field when it runs, so a change made by
        /// one handler, such as the DHCP toggle, is what Connect later validates and uploads.
        /// </summary>
        readonly Injectable<IWiFiConfigManager> m_wiFiConfigManager = new Injectable<IWiFiConfigManager>();


        /// <summary>
        /// Fills the form from the current config: the SSID (decoded if hex), the saved password,
        /// the static address fields shown only in manual mode, and the password field hidden for
        /// open networks.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.WiFiConfig_Step2);

            var root = FindViewById<LinearLayout>(Resource.Id.WiFiConfig_Step2_RelativeLayout);
            // Applies the app font to every view under the root before the handlers and values
            // below are attached.
            FontManager.SetTypefaceRecursive(root);

            FindViewById<Button>(Resource.Id.WiFiConfig_Step2_ConnectButton).Click += _Handle_ButtonConnect_Click;
            FindViewById<ImageView>(Resource.Id.WiFiConfig_Step2_CloseButton).Click += _Handle_ButtonBack_Click;
            FindViewById<CheckBox>(Resource.Id.WiFiConfig_Step2_ManualDhcp_CheckBox).Click += _Handle_ButtonDhcp_Click;

            EditText passwordField = FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_Password_EditText);
            passwordField.Hint = Resources.GetString(Resource.String.WiFiConfigPasswordHint);
            // The lambda captures passwordField, so the eye icon always toggles this same
            // EditText.
            FindViewById<ImageView>(Resource.Id.WiFiConfig_Step2_PasswordVisibility_IV)
                .Click += (sender, e) => _SwitchVisibilityPasword(passwordField);

            WiFiConfig wiFiCfg = m_wiFiConfigManager.Value.CurrentConfig;
            // Uses the same decode rule as step 1. The label shows the decoded name, while
            // wiFiCfg.Ssid.Value keeps the raw name that AuthFor is given below.
            bool isHex = m_wiFiConfigManager.Value.CurrentConfig.Ssid.IsHexEncoded;
            string ssid = isHex
                ? m_wiFiConfigManager.Value.CurrentConfig.DecodeHexEncodedSsid(wiFiCfg.Ssid.Value)
                : wiFiCfg.Ssid.Value;

            FindViewById<TextView>(Resource.Id.WiFiConfig_Step2_Ssid_TextView).Text = ssid;

            // A null saved password becomes an empty field, so Text is never set to null.
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_Password_EditText).Text = wiFiCfg.Password ?? string.Empty;

            // Off means manual addressing. Step 1 sets Dhcp to On whenever a network is picked, so
            // on arrival from step 1 the four static fields start hidden.
            bool isDhcpManual = (wiFiCfg.Dhcp.Value == eWiFiDhcp.Off);
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_IpEditText).Visibility = isDhcpManual ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_DhcpEditText).Visibility = isDhcpManual ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_GatewayEditText).Visibility = isDhcpManual ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_DnsEditText).Visibility = isDhcpManual ? ViewStates.Visible : ViewStates.Gone;

            // Only an open network hides the password field and its show or hide toggle.
            eWiFiAuth auth = wiFiCfg.AuthFor(wiFiCfg.Ssid.Value);
            // Every auth value other than Open keeps the password field visible.
            bool isValid = (auth != eWiFiAuth.Open);
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_Password_EditText).Visibility = isValid ? ViewStates.Visible : ViewStates.Gone;

            Spinner securitySpinner = FindViewById<Spinner>(Resource.Id.WiFiConfig_Step2_SecuritySpinner);
            var spinnerItems = new List<string>(2);
            // The order of these two Add calls fixes the spinner positions that Connect casts to
            // eWepAuth.
            spinnerItems.Add(this.Resources.GetString(Resource.String.WiFiConfigRadioBtnAdHoc));
            spinnerItems.Add(this.Resources.GetString(Resource.String.WiFiConfigRadioBtnInfrastructure));
            var dataAdapter = new ArrayAdapter<string>(
                this,
                Resource.Layout.WiFiSpinnerDropdownItemView,
                spinnerItems);
            // The same item layout serves both the closed spinner and its open dropdown.
            dataAdapter.SetDropDownViewResource(Resource.Layout.WiFiSpinnerDropdownItemView);
            securitySpinner.Adapter = dataAdapter;
            // Index 1 is the second entry added below, "infrastructure"; the spinner is shown only
            // for WPA2.
            securitySpinner.SetSelection(1);
            // AuthFor is called again with the same SSID rather than reusing auth. When the
            // spinner is hidden for a non-WPA2 network, its preset position 1 is still read on
            // Connect and stored as WepAuth.
            securitySpinner.Visibility = wiFiCfg.AuthFor(wiFiCfg.Ssid.Value) == eWiFiAuth.Wpa2
                ? ViewStates.Visible
                : ViewStates.Gone;

            if (auth == eWiFiAuth.Open)
            {
                var switchVisPasswordIV = FindViewById<ImageView>(Resource.Id.WiFiConfig_Step2_PasswordVisibility_IV);
                switchVisPasswordIV.Visibility = ViewStates.Gone;
            }
        }

        void _Handle_ButtonBack_Click(object sender, EventArgs e)
        {
            // Going through OnBackPressed makes the close icon behave like the system Back key.
            this.OnBackPressed();
        }

        /// <summary>
        /// All four static fields are parsed even in DHCP mode, so StaticIpConfig is always
        /// replaced on Connect.
        /// </summary>
        void _Handle_ButtonConnect_Click(object sender, EventArgs e)
        {
            // Both texts are used below as format strings with one argument, the label of the
            // failing field.
            string invalidValueText = this.Resources.GetText(Resource.String.WiFiConfig_InvalidIpValue);
            string invalidFieldText = this.Resources.GetText(Resource.String.WiFiConfig_InvalidField);
            Spinner spSecurity = FindViewById<Spinner>(Resource.Id.WiFiConfig_Step2_SecuritySpinner);

            WiFiConfig wiFiCfg = m_wiFiConfigManager.Value.CurrentConfig;

            // A fresh WiFiCfgIpConfig replaces the previous one on every press, so no address from
            // an earlier attempt survives.
            wiFiCfg.IpConfig = new WiFiCfgIpConfig();
            // The trimmed text is parsed here and judged later: the checks below read each
            // result's IsValid and AttemptedValue.
            wiFiCfg.IpConfig.Address =
                IpAddress.Parse(
                    FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_IpEditText).Text.Trim());
            // The network mask is read from the field whose id is ManualDhcp_DhcpEditText.
            wiFiCfg.IpConfig.NetworkMask =
                IpAddress.Parse(
                    FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_DhcpEditText).Text.Trim());
            wiFiCfg.IpConfig.Gateway =
                IpAddress.Parse(
                    FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_GatewayEditText).Text.Trim());
            wiFiCfg.IpConfig.Dns =
                IpAddress.Parse(
                    FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_DnsEditText).Text.Trim());

            // Trimming drops any leading or trailing spaces typed in the password before
            // validation and upload.
            wiFiCfg.Password = FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_Password_EditText).Text.Trim();
            // The spinner position is cast straight to eWepAuth, so item order must match the enum
            // values: 0 ad hoc, 1 infrastructure.
            wiFiCfg.WepAuth.Value = (eWepAuth)(byte)spSecurity.SelectedItemPosition;

            // IsValid judges the whole config; the specific checks below only choose which warning
            // to show.
            bool isValid = wiFiCfg.IsValid();
            if (! isValid)
            {
                // Checks run in a fixed order (password, address, mask, gateway, DNS) and each
                // failure shows one warning and stops.
                if (! wiFiCfg.IsPasswordValid())
                {
                    MessageBox.ShowWarning(this, this.Resources.GetText(Resource.String.WiFiConfig_InvalidPassword));
                    return;
                }

                // Address fields are checked only in manual mode.
                if (wiFiCfg.Dhcp.Value == eWiFiDhcp.Off)
                {
                    if (! wiFiCfg.IpConfig.Address.IsValid)
                    {
                        string valueText = this.Resources.GetText(Resource.String.WiFiConfigRadioBtnIp);
                        // A non-blank entry that fails to parse is reported as an invalid value; a
                        // blank one as an empty field.
                        if (!string.IsNullOrWhiteSpace(wiFiCfg.IpConfig.Address.AttemptedValue))
                            MessageBox.ShowWarning(this, string.Format(invalidValueText, valueText));
                        else
                            MessageBox.ShowWarning(this, string.Format(invalidFieldText, valueText));
                        return;
                    }

                    if (! wiFiCfg.IpConfig.NetworkMask.IsValid)
                    {
                        string valueText = this.Resources.GetText(Resource.String.WiFiConfigRadioBtnMask);
                        if (!string.IsNullOrWhiteSpace(wiFiCfg.IpConfig.NetworkMask.AttemptedValue))
                            MessageBox.ShowWarning(this, string.Format(invalidValueText, valueText));
                        else
                            MessageBox.ShowWarning(this, string.Format(invalidFieldText, valueText));
                        return;
                    }

                    if (! wiFiCfg.IpConfig.Gateway.IsValid)
                    {
                        string valueText = this.Resources.GetText(Resource.String.IFG_Gateway);
                        if (!string.IsNullOrWhiteSpace(wiFiCfg.IpConfig.Gateway.AttemptedValue))
                            MessageBox.ShowWarning(this, string.Format(invalidValueText, valueText));
                        else
                            MessageBox.ShowWarning(this, string.Format(invalidFieldText, valueText));
                        return;
                    }

                    if (! wiFiCfg.IpConfig.Dns.IsValid)
                    {
                        string valueText = this.Resources.GetText(Resource.String.WiFiConfigRadioBtnDns);
                        if (!string.IsNullOrWhiteSpace(wiFiCfg.IpConfig.Dns.AttemptedValue))
                            MessageBox.ShowWarning(this, string.Format(invalidValueText, valueText));
                        else
                            MessageBox.ShowWarning(this, string.Format(invalidFieldText, valueText));
                        return;
                    }

                    // Reached when validation fails but no single check above catches it; only a
                    // warning is shown, and control then falls through to the upload.
                    MessageBox.ShowWarning(this, this.Resources.GetText(Resource.String.WiFiConfig_InvalidValues));
                }
            }

            // The upload is started without awaiting, so step 3 opens before it has finished.
            string wiFiWriteUrl = AppSettings.WiFiConfigWriteUrl(AppState.AppOptions);
            m_wiFiConfigManager.Value.Upload(wiFiWriteUrl, wiFiCfg, false);
            // Finish is not called, so this step stays on the back stack under step 3.
            StartActivity(typeof(WiFiConfigStep3Activity));
        }

        /// <summary>
        /// Toggles between DHCP and manual addressing and shows or hides the four static address
        /// fields to match.
        /// </summary>
        void _Handle_ButtonDhcp_Click(object sender, EventArgs e)
        {
            WiFiConfig wiFiCfg = m_wiFiConfigManager.Value.CurrentConfig;

            // The checkbox's own checked state is not read. Each click flips the config's Dhcp
            // value, and visibility follows that value.
            eWiFiDhcp btnValue = wiFiCfg.Dhcp.Value;
            if (btnValue == eWiFiDhcp.On)
            {
                wiFiCfg.Dhcp.Value = eWiFiDhcp.Off;
            }
            else
            {
                wiFiCfg.Dhcp.Value = eWiFiDhcp.On;
            }

            // These four visibility lines repeat the ones in OnCreate, so both places must change
            // together if a field is added or removed.
            bool isDhcpManual = (wiFiCfg.Dhcp.Value == eWiFiDhcp.Off);
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_IpEditText).Visibility = isDhcpManual ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_DhcpEditText).Visibility = isDhcpManual ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_GatewayEditText).Visibility = isDhcpManual ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<EditText>(Resource.Id.WiFiConfig_Step2_ManualDhcp_DnsEditText).Visibility = isDhcpManual ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The check compares the whole InputType with TextVariationVisiblePassword alone, which is
        /// exactly what the second branch sets. Any other value, such as the masked ClassText |
        /// TextVariationPassword set by the first branch, is treated as hidden and switched to
        /// visible.
        /// </summary>
        void _SwitchVisibilityPasword(EditText field)
        {
            // Toggles between visible and masked text, then moves the cursor to the end, because
            // changing the input type resets it.
            if (field.InputType == InputTypes.TextVariationVisiblePassword)
            {
                field.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                field.SetSelection(field.Text.Length);
                return;
            }

            field.InputType = Android.Text.InputTypes.TextVariationVisiblePassword;
            field.SetSelection(field.Text.Length);
        }

        /// <summary>
        /// Returns false, as step 1 does, so the base class does not require authentication for
        /// this screen.
        /// </summary>
        protected override bool _RequiresAuthentication
        {
            get { return false; }
        }
    }
}
