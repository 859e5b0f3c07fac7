/*
 * Lets the user enter a hidden Wi-Fi network's name, security mode, password and optional static
 * IP settings, then hands the result to a WifiConnectingStep. The step does no timed work: its
 * timeout and work hooks are empty, and everything happens in the Next command. Next validates the
 * StepModel, builds a WiFiConfig from it with ToWiFiConfig, and checks the gateway serial. On
 * Android it also checks the access point before it moves on. The model's computed properties show
 * or hide the WEP and password fields from the chosen auth mode.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    /// <summary>
    /// The StepModel holds the form; the step wires its commands and computed flags in _Initialize
    /// and reads it back when the user presses Next.
    /// </summary>
    public class WifiEnterHiddenNetworkStep : WorkerWizStepBase<WifiEnterHiddenNetworkStep.StepModel>
    {
        /// <summary>
        /// Supplies every option label, warning and validation message the step and its model show.
        /// </summary>
        public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();
        public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();
        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();
        public readonly Injectable<IGeonameProxyAdapter> GeonameProxyAdapter = new Injectable<IGeonameProxyAdapter>();

        /// <summary>
        /// Passes a zero timeout to the base class; the matching _OnTimeout and _PerformWork
        /// overrides do nothing.
        /// </summary>
        public WifiEnterHiddenNetworkStep()
            : base(timeoutMiliSec: 0)
        {
        }

        protected override void _OnTimeout()
        {
        }

        protected override async Task _PerformWork()
        {
        }

        /// <summary>
        /// WifiConnectingStep is the only registered target, and it is the step that _Next
        /// navigates to.
        /// </summary>
        protected override void _AddTargets(TargetsBuilder targets)
        {
            targets.Add<WifiConnectingStep>();
        }

        /// <summary>
        /// Computed flags chain from Auth: Wep makes WepAuthVisible, WiFiPasswordVisible and
        /// EnterPasswordPromptVisible all true; Wpa2 makes only the last two true; Open makes all
        /// three false.
        /// </summary>
        protected override void _Initialize(StepModel model)
        {
            model.Command(x => x.Abort).AlwaysEnabled().Execute(_Abort);
            model.Command(x => x.Next).AlwaysEnabled().Execute(_Next);

            model.Compute(x => x.WepAuthVisible).DependsOn(x => x.Auth).Apply(m => m.Auth.Value == eWiFiAuth.Wep);
            model.Compute(x => x.WiFiPasswordVisible).DependsOn(x => x.Auth).Apply(m => m.Auth.Value != eWiFiAuth.Open);
            // Depends on the computed WiFiPasswordVisible rather than on Auth, so it updates
            // whenever that flag is recomputed and always holds the same value.
            model.Compute(x => x.EnterPasswordPromptVisible).DependsOn(x => x.WiFiPasswordVisible).Apply(m =>
            {
                if (!m.WiFiPasswordVisible.Value)
                    return false;

                return true;
            });

            // WEP sub-modes offered, in display order: Open, then SharedKey.
            var wepAuthList = new List<KeyValuePair<eWepAuth, string>>();
            wepAuthList.Add(new KeyValuePair<eWepAuth, string>(eWepAuth.Open, TextProvider._.OpenWepAuth));
            wepAuthList.Add(new KeyValuePair<eWepAuth, string>(eWepAuth.SharedKey, TextProvider._.SharedKeyWepAuth));

            model.WepAuthList.Value = wepAuthList;
            model.AuthList.Value = _HiddenList();
        }

        /// <summary>
        /// Lists the five auth modes in display order; each one has a case in _DoValidate's switch,
        /// which throws for any other value.
        /// </summary>
        private List<KeyValuePair<eWiFiAuth, string>> _HiddenList()
        {
            return new List<KeyValuePair<eWiFiAuth, string>>()
                {
                    new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Open, TextProvider._.OpenAuth),
                    new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Wep, TextProvider._.WepAuth),
                    new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Wpa, TextProvider._.WpaAuth),
                    new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Wpa2, TextProvider._.Wpa2Auth),
                    new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.MixedWpaWpa2, TextProvider._.MixedWpaWpa2Auth)
                };
        }

        /// <summary>
        /// Steps run in a fixed order. Model validation comes first, so nothing is written or
        /// navigated while fields have errors. The config is built next, because the serial check
        /// reads GatewaySerial from that config. The Android access-point check is last, before the
        /// connecting step is created.
        /// </summary>
        private void _Next(object[] obj)
        {
            if (!Validate())
            {
                // Marks only the properties carrying errors as dirty, then stays on this step;
                // Validate has already shown the joined error text.
                Model.MarkPropertiesHavingErrorAsDirty();
                return;
            }

            WizardContextHelper.WiFiConfigWriteUrl(this._Context);
            
            var wifiConfig = Model.ToWiFiConfig();

            // If WiFiConfigManager has no current config, ToWiFiConfig returns a new WiFiConfig
            // without the model's values, so this check sees that object's GatewaySerial rather
            // than the one the user typed.
            if (!GwSerialNumberValidator.IsValid(wifiConfig.GatewaySerial))
            {
                Model.UserMessage.Show(TextProvider._.GatewaySerialIsInvalid, UserMessage.eIcon.Warning);
                return;
            }

            var cancellationToken = this.CancellationToken;
            // On Android, if AccessPoint reports the context is not on the expected access point,
            // a warning is shown whose OK action aborts the whole wizard, and the step does not
            // advance.
            if (WizardContextHelper.IsAndroid(Wizard.Value.Context))
            {
                if (AccessPoint.IsNotRemoteGwThermo(this._Context))
                {
                    var msgObj = new UserMessage(TextProvider._.DisconnectedFromRemoteGwThermoAccessPoint)
                        .WithIcon(UserMessage.eIcon.Warning)
                        .WithOkAction(() => { Wizard.Value.Abort(); });

                    Model.UserMessage.Value = msgObj;
                    return;
                }
            }

            //testing the connection to Gw Thermo
            var step = new WifiConnectingStep();
            // The connecting step receives the built config and is told the network is hidden.
            step.Model.NewWiFiConfig = wifiConfig;
            step.Model.IsHiddenNetwork = true;
            _GoTo(step);
        }

        private void _Abort(object[] obj)
        {
            Wizard.Value.Abort();
        }

        /// <summary>
        /// Runs the model's validation, then joins every error text into one warning with each
        /// message on its own line. With two errors A and B the message is "A\r\nB". On success it
        /// clears any shown message, so an old warning does not linger.
        /// </summary>
        public bool Validate()
        {
            Model.Validate();
            if (Model.AnyError())
            {
                var errorsDesc = Model.Errors().Values.ToCommaSeparatedString("\r\n");
                Model.UserMessage.Show(errorsDesc, UserMessage.eIcon.Warning);
                return false;
            }
            else
            {
                Model.UserMessage.Value = null;
                return true;
            }
        }

        public class StepModel : WizStepModel
        {
            public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();
            public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();

            public ObservablePropertyEx<string> GatewaySerial { get; protected set; }
            public ObservablePropertyEx<string> GatewayMacAddress { get; protected set; }
            public ObservablePropertyEx<string> Ssid { get; protected set; }
            public ObservablePropertyEx<string> SsidDisplay { get; protected set; }
            public ObservablePropertyEx<string> WiFiPassword { get; protected set; }
            public ObservableProperty<bool> WiFiPasswordVisible { get; protected set; }
            public ObservableProperty<bool> PasswordMasked { get; protected set; }
            public ObservableProperty<eWiFiAuth> Auth { get; protected set; }
            public ObservableProperty<IList<KeyValuePair<eWiFiAuth, string>>> AuthList { get; protected set; }
            public ObservableProperty<bool> WepAuthVisible { get; protected set; }
            public ObservableProperty<eWepAuth> WepAuth { get; protected set; }
            public ObservableProperty<IList<KeyValuePair<eWepAuth, string>>> WepAuthList { get; protected set; }
            public ObservableProperty<bool> Dhcp { get; protected set; }
            public ObservablePropertyEx<string> Address { get; protected set; }
            public ObservablePropertyEx<string> NetworkMask { get; protected set; }
            public ObservablePropertyEx<string> Gateway { get; protected set; }
            public ObservablePropertyEx<string> Dns { get; protected set; }
            public ObservablePropertyEx<bool> WritingWiFiConfig { get; protected set; }

            public ObservableProperty<bool> EnterPasswordPromptVisible { get; protected set; }

            public IMvvmCommand Abort { get; protected set; }

            /// <summary>
            /// Copies the form onto a clone of the manager's current config. When there is no
            /// current config it returns a new WiFiConfig instead, and none of the form's values
            /// are copied.
            /// </summary>
            public WiFiConfig ToWiFiConfig()
            {
                if (this.WiFiConfigManager._.CurrentConfig == null)
                    return new WiFiConfig();

                var clone = this.WiFiConfigManager._.CurrentConfig.Clone();
                clone.Ssid.Value = Ssid;
                clone.Dhcp.Value = Dhcp ? eWiFiDhcp.On : eWiFiDhcp.Off;
                // Each address is stored as parsed. _DoValidate later reads IsValid and
                // AttemptedValue from these parsed values, so a blank or malformed entry still
                // lands here.
                clone.IpConfig.Address = IpAddress.Parse(Address);
                clone.IpConfig.Gateway = IpAddress.Parse(Gateway);
                clone.IpConfig.NetworkMask = IpAddress.Parse(NetworkMask);
                clone.IpConfig.Dns = IpAddress.Parse(Dns);
                // A null password becomes empty, and surrounding spaces are trimmed before
                // storing.
                clone.Password = WiFiPassword.Value.EmptyIfNull().Trim();
                clone.GatewaySerial = GatewaySerial;

                // When the SSID is hex-encoded, the name's UTF-8 bytes become hex text, one pair
                // of digits per byte. For example, "ab" is bytes 0x61 0x62, giving four hex
                // digits. That text is both added as an option and set as the value; otherwise the
                // plain name is added as an option.
                if (clone.Ssid.IsHexEncoded)
                {
                    //convert name string to hex
                    var hexSsid = System.Text.Encoding.UTF8.GetBytes(Ssid.Value.EmptyIfNull()).ToHexString();
                    clone.Ssid.AddOption(hexSsid);
                    clone.Ssid.Value = hexSsid;
                }
                else
                {
                    clone.Ssid.AddOption(Ssid);
                }

                // The chosen auth mode is appended to the clone's AuthList, and WepAuth is copied
                // whatever Auth is.
                clone.AuthList.Add(this.Auth);
                clone.WepAuth.Value = this.WepAuth;

                return clone;
            }

            /// <summary>
            /// Sets ErrorText on each field that fails. Every rule is checked on each run, so
            /// several fields can report errors at once.
            /// </summary>
            protected override void _DoValidate()
            {
                if (Ssid.IsNullOrBlank())
                {
                    Ssid.ErrorText.Value = TextProvider._.WiFiNetworkNameIsMandatory;
                }
                else if (Ssid.Value.Length > 32)
                {
                    Ssid.ErrorText.Value = TextProvider._.WiFiNetworkNameIsTooLong;
                }

                // A non-blank password containing any non-ASCII character is rejected before the
                // mode-specific rules, so those rules see only blank or all-ASCII passwords.
                if (!WiFiPassword.IsNullOrBlank(trim: true) && !WiFiPassword.Value.IsAscii())
                {
                    WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordIsInvalid;
                }
                else
                {
                    // Open needs no password. WEP and the WPA family both require one and check it
                    // with their own WiFiConfig validator; a failing WPA password gets the
                    // eight-character message.
                    switch (Auth.Value)
                    {
                        case eWiFiAuth.Open:
                            break;
                        case eWiFiAuth.Wep:
                            if (WiFiPassword.IsNullOrBlank())
                            {
                                WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordIsMandatory;
                            }
                            else if (!WiFiConfig.IsWepPasswordValid(WiFiPassword))
                            {
                                WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordIsInvalid;
                            }
                            break;
                        case eWiFiAuth.Wpa:
                        case eWiFiAuth.Wpa2:
                        case eWiFiAuth.MixedWpaWpa2:
                            if (WiFiPassword.IsNullOrBlank())
                            {
                                WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordIsMandatory;
                            }
                            else if (!WiFiConfig.IsWpaPasswordValid(WiFiPassword))
                            {
                                WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordMustBeAtLeastEightCharacters;
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // Rebuilds the config so the IP checks can use the parsed addresses; when DHCP is
                // on, none of the four address fields is checked.
                var clone = ToWiFiConfig();
                if (clone.Dhcp.Value == eWiFiDhcp.Off)
                {
                    if (!clone.IpConfig.Address.IsValid)
                    {
                        // Each address field follows the same rule: a blank entry gets the
                        // mandatory message, and a non-blank entry that failed to parse gets the
                        // invalid message.
                        if (clone.IpConfig.Address.AttemptedValue.IsNullOrBlank(trim: true))
                        {
                            Address.ErrorText.Value = TextProvider._.IpAddressIsMandatory;
                        }
                        else
                        {
                            Address.ErrorText.Value = TextProvider._.IpAddressIsInvalid;
                        }
                    }

                    if (!clone.IpConfig.NetworkMask.IsValid)
                    {
                        if (clone.IpConfig.NetworkMask.AttemptedValue.IsNullOrBlank(trim: true))
                        {
                            NetworkMask.ErrorText.Value = TextProvider._.NetworkMaskIsMandatory;
                        }
                        else
                        {
                            NetworkMask.ErrorText.Value = TextProvider._.NetworkMaskIsInvalid;
                        }
                    }

                    if (!clone.IpConfig.Gateway.IsValid)
                    {
                        if (clone.IpConfig.Gateway.AttemptedValue.IsNullOrBlank(trim: true))
                        {
                            Gateway.ErrorText.Value = TextProvider._.GatewayIsMandatory;
                        }
                        else
                        {
                            Gateway.ErrorText.Value = TextProvider._.GatewayIsInvalid;
                        }
                    }

                    if (!clone.IpConfig.Dns.IsValid)
                    {
                        if (clone.IpConfig.Dns.AttemptedValue.IsNullOrBlank(trim: true))
                        {
                            Dns.ErrorText.Value = TextProvider._.DnsIsMandatory;
                        }
                        else
                        {
                            Dns.ErrorText.Value = TextProvider._.DnsIsInvalid;
                        }
                    }
                }
            }
        }
    }
}
