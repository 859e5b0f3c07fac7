/*
 * Drives the wizard step where the user enters a gateway's Wi-Fi settings: validation, upload,
 * waiting for the network to settle, then moving on to an association step. _Initialize wires the
 * model's commands and computed visibility flags, and the IsHiddenNetwork handler swaps the
 * authentication choices. StepModel holds the observable fields, and ToWiFiConfig overlays them on
 * a clone of the manager's current config. That config feeds both _DoValidate and the upload in
 * _Next. After uploading, _Next polls twice, optionally turns Wi-Fi off, and then aborts or
 * navigates depending on the user's known serials and authentication.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite.Diagnostics;
using System.Collections.Generic;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards {
	/// <summary>
	/// Wizard step whose Validate method satisfies IValidatableWizStep and is also called by _Next
	/// before any upload.
	/// </summary>
	public class ConfigureWiFiNetworkStep : WizStepBase<ConfigureWiFiNetworkStep.StepModel>, IValidatableWizStep
	{
		public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();
		public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();
		public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();
		public readonly Injectable<IGeonameProxyAdapter> GeonameProxyAdapter = new Injectable<IGeonameProxyAdapter>();

		#region Step configuration
		/// <summary>
		/// Declares the possible next steps using the same Authenticated check that _Next uses at
		/// its end, so the declared target matches the step actually reached.
		/// </summary>
		protected override void _AddTargets(TargetsBuilder targets) {
			if (WizardContextHelper.Authenticated(_Context)) {
				targets.Add<ConfirmAssociationBetweenFinalUserAndGatewayStep>();
			} else {
				targets.Add<DiferAssociationBetweenFinalUserAndGatewayStep>();
			}
		}

		protected override void _Initialize(StepModel model) {
			model.Command(x => x.Abort).AlwaysEnabled().Execute(_Abort);

			// Enablement is re-evaluated when Dhcp or any IObservablePropertyEx changes, but
			// _NextEnabled returns true, so the real gate is the validation inside _Next.
			model.Command(x => x.Next)
				.DependsWhere(x => x is IObservablePropertyEx).DependsOn(x => x.Dhcp)
				.Enabled(_NextEnabled).Execute(_Next);

			model.Compute(x => x.WepAuthVisible).DependsOn(x => x.Auth).Apply(m => Equals(m.Auth.Value, eWiFiAuth.Wep));
			model.Compute(x => x.WiFiPasswordVisible).DependsOn(x => x.Auth).Apply(m => Equals(m.Auth.Value, eWiFiAuth.Open) == false);
			// True only when the network is not hidden and the password field is visible (Auth is
			// not Open); for example, hidden=false with Auth=Wep gives true, and hidden=true gives
			// false whatever Auth is.
			model.Compute(x => x.EnterPasswordPromptVisible).DependsOn(x => x.WiFiPasswordVisible).DependsOn(x => x.IsHiddenNetwork).
				Apply(m => {
					if (m.IsHiddenNetwork.Value ) {
						return false;
					}
					if (m.WiFiPasswordVisible.Value == false) {
						return false;
					}
					return true;
				});

			// WEP sub-mode labels are read from TextProvider once, at initialization.
			var wepList = new List<KeyValuePair<eWepAuth, string>> {
				new KeyValuePair<eWepAuth, string>(eWepAuth.Open, TextProvider._.OpenWepAuth),
				new KeyValuePair<eWepAuth, string>(eWepAuth.SharedKey, TextProvider._.SharedKeyWepAuth),
			};

			model.WepAuthList.Value = wepList;
		    // Starts with the visible-network list; _Handle_IsHiddenNetwork_Changed swaps it
		    // later.
		    model.AuthList.Value = _NotHiddenList();

            model.IsHiddenNetwork.Changed += _Handle_IsHiddenNetwork_Changed;
		}

	    /// <summary>
	    /// Assigns a fresh list on every toggle; Auth itself is not reset, so a Wpa2 choice made
	    /// for a hidden network stays in Auth after switching back to the three-entry list.
	    /// </summary>
	    private void _Handle_IsHiddenNetwork_Changed(object sender, System.EventArgs e) {
	        if (Model.IsHiddenNetwork) {
                var authList2 = _HiddenList();
                Model.AuthList.Value = authList2;
	        } else {
	            var authList1 = _NotHiddenList();
                Model.AuthList.Value = authList1;
	        }
	    }

	    /// <summary>
	    /// Hidden networks get all five authentication modes, each with its own label.
	    /// </summary>
	    private List<KeyValuePair<eWiFiAuth, string>> _HiddenList() {
	        return new List<KeyValuePair<eWiFiAuth, string>> {
	            new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Open, TextProvider._.OpenAuth),
	            new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Wep, TextProvider._.WepAuth),
	            new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Wpa, TextProvider._.WpaAuth),
	            new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Wpa2, TextProvider._.Wpa2Auth),
	            new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.MixedWpaWpa2, TextProvider._.MixedWpaWpa2Auth)
	        };
	    }

        /// <summary>
        /// Only three entries; the third stores eWiFiAuth.Wpa but shows the MixedWpaWpa2 label.
        /// </summary>
        private List<KeyValuePair<eWiFiAuth, string>> _NotHiddenList() {
            return new List<KeyValuePair<eWiFiAuth, string>>
            {
                new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Open, TextProvider._.OpenAuth),
                new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Wep, TextProvider._.WepAuth),
                new KeyValuePair<eWiFiAuth, string>(eWiFiAuth.Wpa, TextProvider._.MixedWpaWpa2Auth)
            };
        }

	    /// <summary>
	    /// Full flow: validate, check serial, check the Android access point, upload, wait for the
	    /// gateway SSID to go away, reconnect, wait for internet, optionally disable Wi-Fi, then
	    /// abort or navigate.
	    /// </summary>
	    private async void _Next(object[] obj) {
			
			// On failure the erroneous properties are marked dirty and the step stays put;
			// Validate has already shown the joined error message.
			if (Validate() == false) {
				Model.MarkPropertiesHavingErrorAsDirty();
				return;
			}

			var writeUrl = WizardContextHelper.WiFiConfigWriteUrl(_Context);
			var wifiConfig = Model.ToWiFiConfig();
            // The serial is checked here rather than in _DoValidate, so it is only reached once
            // all field errors are gone.
            if (GwSerialNumberValidator.IsValid(wifiConfig.GatewaySerial) == false) {
				Model.UserMessage.Show(TextProvider._.GatewaySerialIsInvalid, UserMessage.eIcon.Error);
				return;
			}
			// One token serves both wait loops; cancelling either loop clears WritingWiFiConfig
			// and ends _Next without navigating.
			CancellationToken cancellationToken = CancellationToken;
            // On Android, when AccessPoint.IsNotRemoteGwThermo holds, nothing is uploaded; the
            // error message's OK action aborts the whole wizard.
            if (WizardContextHelper.IsAndroid(Wizard.Value.Context) && AccessPoint.IsNotRemoteGwThermo(_Context)) {
                var um = new UserMessage(TextProvider._.DisconnectedFromRemoteGwThermoAccessPoint).
                        WithIcon(UserMessage.eIcon.Error).WithOkAction(() => Wizard.Value.Abort());
                Model.UserMessage.Value = um;
                return;
            } 

			// Set before the upload so the busy state covers it.
			Model.WritingWiFiConfig.Value = true;
			// Upload exceptions are only logged, and the wait loops run regardless.
			try {
				WiFiConfigManager._.Upload(writeUrl, wifiConfig, Model.IsHiddenNetwork.Value);
			} catch (Exception) {
				Logger.WriteInfo("### FAILED upload configuration");
			}

			// Polls every 100 ms up to 15000 ms, at most 150 polls, logging when wtotal hits each
			// multiple of 1000, i.e. every 10th poll. Reaching the limit continues the flow rather
			// than failing.
			int wtotal = 0;
			while (WiFiManagerHelper.IsRemoteGwThermoSsid(WiFiManager._) && wtotal < 15000) {
				try {
					Model.WritingWiFiConfig.Value = true;
					wtotal += 100;
					if (wtotal % 1000 == 0) {
						Logger.WriteInfo("Waiting gateway AP turned OFF");
					}
					await TaskEx.Delay(100, cancellationToken);
				} catch (TaskCanceledException) {
					Model.WritingWiFiConfig.Value = false;
					return;
				}
			}

            // On Android the saved config is cleared and the phone's connection is restored with a
            // null SSID argument.
            if (WizardContextHelper.IsAndroid(_Context)) {
				// reconnect phone to configured network
				WiFiConfigManager._.Clear();
				WiFiManager._.RestoreConnectionToSsid(null);
			}
			// Second wait: up to 20000 ms in 100 ms steps (200 reachability checks); a timeout
			// also continues.
			int cnt = 0;
			while (GeonameProxyAdapter._.IsInternetReachable() == false && cnt < 20000) {
				try {
					cnt += 100;
					if (cnt % 1000 == 0) {
						Logger.WriteInfo("Waiting internet is reachable");
					}
					await TaskEx.Delay(100, cancellationToken);
				} catch (TaskCanceledException) {
					Model.WritingWiFiConfig.Value = false;
					return;
				}
			}

			// Cleared before the optional Wi-Fi shutdown and navigation.
			Model.WritingWiFiConfig.Value = false;
            if (WizardContextHelper.IsAndroid(_Context)) {
                // Disable wifi
                // Only for WiFi configuration
                var model = _Models().OfType<SearchWiFiAccessPointStep.StepModel>().FirstOrDefault();
                if (model!=null && model.TurnOffWiFiOnFinish) { //ESP Thermo WiFi configuration module assumes access point is turned off
                    await WiFiManager._.EnableWiFi(false);
                }
            }

			// Case-insensitive match via upper-casing both sides, e.g. "ab12" matches "AB12"; an
			// already known serial aborts the wizard instead of reaching an association step.
			var mySerials = WizardContextHelper.MySerials(_Context).Select(x => x.ToUpper()).ToArray();
			if (mySerials.Contains(Model.GatewaySerial.Value.ToUpper())) {
				Wizard.Value.Abort();
				return;
			}

			// The confirm step receives serial and MAC address; the defer step receives only the
			// serial.
			if (WizardContextHelper.Authenticated(_Context)) {
				var confirmAssociation = new ConfirmAssociationBetweenFinalUserAndGatewayStep();
				confirmAssociation.Model.GatewaySerial.Value = Model.GatewaySerial;
				confirmAssociation.Model.GatewayMacAddress.Value = Model.GatewayMacAddress;
				_GoTo(confirmAssociation);	
			} else {
				var confirmAssociation = new DiferAssociationBetweenFinalUserAndGatewayStep();
				confirmAssociation.Model.GatewaySerial.Value = Model.GatewaySerial;	
				_GoTo(confirmAssociation);
			}
		}

		/// <summary>
		/// Always enabled; see the comment on the Next command.
		/// </summary>
		private bool _NextEnabled(StepModel arg) {
			return true;
		}

		private void _Abort(object[] obj) {
			Wizard.Value.Abort();
		}
		#endregion

		/// <summary>
		/// Runs model validation and joins every error text with CRLF into one message; on success
		/// it clears any message shown earlier.
		/// </summary>
		public bool Validate() {
			Model.Validate();
			if (Model.AnyError()) {
				var text = Model.Errors().Values.ToCommaSeparatedString("\r\n");
				Model.UserMessage.Show(text, UserMessage.eIcon.Error);
				return false;
			}
            Model.UserMessage.Value = null;
			return true;
		}

		/// <summary>
		/// Observable fields bound to the step's UI; their values become a WiFiConfig through
		/// ToWiFiConfig.
		/// </summary>
		public class StepModel : WizStepModel{
			public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();
			public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();
			public ObservablePropertyEx<string> GatewaySerial { get; protected set; }
			public ObservablePropertyEx<string> GatewayMacAddress { get; protected set; }
			public ObservableProperty<bool> IsHiddenNetwork { get; protected set; }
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
			/// Without a current config it returns a new WiFiConfig that carries none of the user's
			/// entries, and _DoValidate then checks that object. Otherwise it clones the current
			/// config and overlays the fields. The IP fields go through IpAddress.Parse, whose
			/// IsValid and AttemptedValue drive _DoValidate.
			/// </summary>
			public WiFiConfig ToWiFiConfig() {
				if (WiFiConfigManager._.CurrentConfig == null) {
					return new WiFiConfig();
				}
				var wccfg = WiFiConfigManager._.CurrentConfig.Clone();
				wccfg.Ssid.Value = Ssid;
				wccfg.Dhcp.Value = Dhcp ? eWiFiDhcp.On : eWiFiDhcp.Off;
				wccfg.IpConfig.Address = IpAddress.Parse(Address);
				wccfg.IpConfig.Gateway = IpAddress.Parse(Gateway);
				wccfg.IpConfig.NetworkMask = IpAddress.Parse(NetworkMask);
				wccfg.IpConfig.Dns = IpAddress.Parse(Dns);
				wccfg.Password = WiFiPassword;
				wccfg.GatewaySerial = GatewaySerial;
			    if (IsHiddenNetwork) {
			        // When the SSID field is hex-encoded, the typed name is UTF-8 encoded first,
			        // e.g. "ab" becomes the hex of bytes 61 62, and that string is both added as
			        // an option and set as the value.
			        if (wccfg.Ssid.IsHexEncoded) {
                        // convert anyway to hex encoding
			            var hexEncoded = Encoding.UTF8.GetBytes(Ssid.Value.EmptyIfNull()).ToHexString();
			            wccfg.Ssid.AddOption(hexEncoded);
			            wccfg.Ssid.Value = hexEncoded;
			        } else {
			            wccfg.Ssid.AddOption(Ssid);
			        }
			        // Auth and WepAuth are written only for hidden networks; visible ones keep the
			        // cloned config's values.
			        wccfg.AuthList.Add(Auth);
			        wccfg.WepAuth.Value = WepAuth;
                }
				return wccfg;
			}

			[SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
			[SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
			protected override void _DoValidate() {
				var wciValue = ToWiFiConfig();
			    if (IsHiddenNetwork) {
                    // Name rules apply only to hidden networks; the 32 limit counts string
                    // characters, not encoded bytes.
                    if (Ssid.IsNullOrBlank()) {
                        Ssid.ErrorText.Value = TextProvider._.WiFiNetworkNameIsMandatory;
                    } else if(Ssid.Value.Length > 32) {
                        Ssid.ErrorText.Value = TextProvider._.WiFiNetworkNameIsTooLong;
                    }
			    }
                // A non-blank, non-ASCII password is rejected before any mode-specific rule, so
                // the switch runs only for blank or ASCII passwords.
                if (WiFiPassword.IsNullOrBlank(true) == false && WiFiPassword.Value.IsAscii() == false) {
                    WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordIsInvalid;
                } else {
                    switch (Auth.Value) {
                        case eWiFiAuth.Open:
					    // NA
					    break;
				    case eWiFiAuth.Wep:
					    if (WiFiPassword.IsNullOrBlank()) {
						    WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordIsMandatory;
					    } else if (WiFiConfig.IsWepPasswordValid(WiFiPassword) == false) {
						    WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordIsInvalid;
					    }
					    break;
				    // All three WPA modes share one rule, checked by
				    // WiFiConfig.IsWpaPasswordValid.
				    case eWiFiAuth.Wpa:
				    case eWiFiAuth.Wpa2:
				    case eWiFiAuth.MixedWpaWpa2:
					    if (WiFiPassword.IsNullOrBlank()) {
						    WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordIsMandatory;
					    } else if (WiFiConfig.IsWpaPasswordValid(WiFiPassword) == false) {
						    WiFiPassword.ErrorText.Value = TextProvider._.WiFiPasswordMustBeAtLeastEightCharacters;
					    }
					    break;
				    // Any Auth value not listed throws instead of passing validation.
				    default:
					    throw new ArgumentOutOfRangeException();
                    }
                }
			    
				// Static addressing fields are checked only with DHCP off, using the parsed values
				// from wciValue rather than the raw strings.
				if (wciValue.Dhcp.Value == eWiFiDhcp.Off) {
					if (wciValue.IpConfig.Address.IsValid == false) {
						// A blank attempted value gives the mandatory text, and a non-blank value
						// that failed parsing gives the invalid text; the same pattern repeats for
						// mask, gateway and DNS.
						if (wciValue.IpConfig.Address.AttemptedValue.IsNullOrBlank(true)) {
							Address.ErrorText.Value = TextProvider._.IpAddressIsMandatory;
						} else {
							Address.ErrorText.Value = TextProvider._.IpAddressIsInvalid;
						}
					}
					if (wciValue.IpConfig.NetworkMask.IsValid == false) {
						if (wciValue.IpConfig.NetworkMask.AttemptedValue.IsNullOrBlank(true)) {
							NetworkMask.ErrorText.Value = TextProvider._.NetworkMaskIsMandatory;
						} else {
							NetworkMask.ErrorText.Value = TextProvider._.NetworkMaskIsInvalid;
						}
					}
					if (wciValue.IpConfig.Gateway.IsValid == false) {
						if (wciValue.IpConfig.Gateway.AttemptedValue.IsNullOrBlank(true)) {
							Gateway.ErrorText.Value = TextProvider._.GatewayIsMandatory;
						} else {
							Gateway.ErrorText.Value = TextProvider._.GatewayIsInvalid;
						}
					}
					if (wciValue.IpConfig.Dns.IsValid == false) {
						if (wciValue.IpConfig.Dns.AttemptedValue.IsNullOrBlank(true)) {
							Dns.ErrorText.Value = TextProvider._.DnsIsMandatory;
						} else {
							Dns.ErrorText.Value = TextProvider._.DnsIsInvalid;
						}
					}
				}
			}
		}
	}
}
