/*
 * Polls the gateway for its WiFi configuration and lets the user pick a network, with optional
 * static IP settings, before connecting. _PerformWork loops in the background: each successful
 * download refreshes the network list, gateway serial and MAC on the model, and each pass then
 * waits ten seconds. The loop ends on cancellation, when the device is found off the gateway's
 * access point, or when a navigation command or _Next sets _StopWifiScanning. The nested StepModel
 * validates the input and builds the outgoing WiFiConfig from the manager's current config. _Next
 * hands that config to WifiConnectingStep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite.Diagnostics;
using System.Linq.Expressions;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class WifiFoundStep : WorkerWizStepBase<WifiFoundStep.StepModel>
    {
        public class StepModel : WizStepModel, IWizStepModelWithSerial
        {
            public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();

            // Main
            public ObservablePropertyEx<string> SelectedSSID { get; set; }
            /// <summary>
            /// Filled from the downloaded config in _PerformWork, not typed by the user, and copied
            /// into the config that ToWiFiConfig builds.
            /// </summary>
            public ObservablePropertyEx<string> GatewaySerial { get; protected set; }
			public ObservableProperty<string> GatewayMacAddress { get; protected set; }
            public ObservableProperty<IList<NetworkListItem>> NetworkList { get; protected set; }
            public IMvvmCommand WifiNotInList { get; private set; }
            public IMvvmCommand EnterHiddenNetwork { get; private set; }

            // must be set by outer class
            public bool DroidLocPermissionDenied { get; set; }


            // Advanced
            public ObservablePropertyEx<string> WiFiPassword { get; protected set; }
            public ObservablePropertyEx<bool> Dhcp { get; protected set; }
            public ObservablePropertyEx<string> Address { get; protected set; }
            public ObservablePropertyEx<string> NetworkMask { get; protected set; }
            public ObservablePropertyEx<string> Gateway { get; protected set; }
            public ObservablePropertyEx<string> Dns { get; protected set; }


			/// <summary>
			/// Builds the config to send by overwriting user-editable fields on a copy of the
			/// manager's current config. _DoValidate also calls it, so validation checks the same
			/// parsed values that are later sent.
			/// </summary>
			public WiFiConfig ToWiFiConfig()
			{
                var wiFiConfigManager = new Injectable<IWiFiConfigManager>();
                // Before any download has succeeded there is no config to copy, and the fresh
                // WiFiConfig carries none of the model's values.
                if (wiFiConfigManager.Value.CurrentConfig == null)
				{
					return new WiFiConfig();
				}

                // we clone it to save all unknown parameters
                var result = wiFiConfigManager.Value.CurrentConfig.Clone();

                result.Ssid.Value = SelectedSSID.Value;
                // The checkbox maps to the two-state enum: true gives eWiFiDhcp.On, false gives
                // eWiFiDhcp.Off.
                result.Dhcp.Value = Dhcp.Value ? eWiFiDhcp.On : eWiFiDhcp.Off;
				// The parsed addresses carry IsValid and AttemptedValue, which _DoValidate reads
				// to choose between the mandatory and invalid messages.
				result.IpConfig.Address = IpAddress.Parse(Address.Value);
				result.IpConfig.Gateway = IpAddress.Parse(Gateway.Value);
				result.IpConfig.NetworkMask = IpAddress.Parse(NetworkMask.Value);
				result.IpConfig.Dns = IpAddress.Parse(Dns.Value);
				// The password is trimmed only here. The ASCII check in validation sees the
				// untrimmed text. A field never typed in (null) is the blank password of a cleared one.
				result.Password = (WiFiPassword.Value ?? string.Empty).Trim();
				result.GatewaySerial = GatewaySerial.Value;
				return result;
			}


            /// <summary>
            /// Sets ErrorText on each failing field rather than returning a result. Validate then
            /// reads those errors through AnyError and Errors.
            /// </summary>
            protected override void _DoValidate()
            {
                if (SelectedSSID.IsNullOrBlank())
                {
                    SelectedSSID.ErrorText.Value = TextProvider.Value.WiFiNetworkNameIsMandatory;
                }

                // A blank or all-space password passes. A non-blank one must be all ASCII, so a
                // password containing "é" is rejected.
                if(!WiFiPassword.IsNullOrBlank(trim: true) && !WiFiPassword.Value.IsAscii())
                {
                    WiFiPassword.ErrorText.Value = TextProvider.Value.WiFiPasswordIsInvalid;
                }

                var wifConfig = ToWiFiConfig();
                // The four address fields are checked only for static addressing. With DHCP on
                // they are not checked, even if they hold text that cannot be parsed.
                if (wifConfig.Dhcp.Value == eWiFiDhcp.Off)
                {
                    if (!wifConfig.IpConfig.Address.IsValid)
                    {
                        if (wifConfig.IpConfig.Address.AttemptedValue.IsNullOrBlank(trim: true))
                        {
                            Address.ErrorText.Value = TextProvider.Value.IpAddressIsMandatory;
                        }
                        else
                        { 
                            Address.ErrorText.Value = TextProvider.Value.IpAddressIsInvalid;
                        }
                    }

					if(!wifConfig.IpConfig.NetworkMask.IsValid)
					{
						if (wifConfig.IpConfig.NetworkMask.AttemptedValue.IsNullOrBlank(trim: true))
						{
							NetworkMask.ErrorText.Value = TextProvider.Value.NetworkMaskIsMandatory;
						}
						else
						{
							NetworkMask.ErrorText.Value = TextProvider.Value.NetworkMaskIsInvalid;
						}
					}

					if (!wifConfig.IpConfig.Gateway.IsValid)
					{
						if (wifConfig.IpConfig.Gateway.AttemptedValue.IsNullOrBlank(trim: true))
						{
							Gateway.ErrorText.Value = TextProvider.Value.GatewayIsMandatory;
						}
						else
						{
							Gateway.ErrorText.Value = TextProvider.Value.GatewayIsInvalid;
						}
					}

					if (!wifConfig.IpConfig.Dns.IsValid)
					{
						if (wifConfig.IpConfig.Dns.AttemptedValue.IsNullOrBlank(trim: true))
						{
							Dns.ErrorText.Value = TextProvider.Value.DnsIsMandatory;
						}
						else
						{
							Dns.ErrorText.Value = TextProvider.Value.DnsIsInvalid;
						}
					}
				}
            }
        }




		public readonly   Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();
        public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();
        /// <summary>
        /// Set by the navigation commands and by _Next before they leave the step. The loop tests
        /// it only at the top of each pass, so an in-flight download and the following delay still
        /// finish.
        /// </summary>
        private bool _StopWifiScanning;


        /// <summary>
        /// The worker is allowed one hour. _OnTimeout does nothing when that time runs out.
        /// </summary>
        public WifiFoundStep()
            : base(workerTimeout: TimeSpan.FromHours(1))
        {
        }


        protected override void _OnTimeout()
        {
        }


		protected override async Task _PerformWork()
		{
		    // i is used only to number attempts in the log, one-based.
		    for (var i = 0; !CancellationToken.IsCancellationRequested && !_StopWifiScanning; i++)
		    {
                Logger.WriteInfo("Try downloading WiFi config file (attempt #{0})".FormatMe(i + 1));
                // Each pass asks the manager for up to three attempts with a timeout of 5000 each,
                // then waits ten seconds whatever the outcome.
                var resultInfo = await WiFiConfigManager.Value.Download(url: WizardContextHelper.WiFiConfigReadUrl(_Context), 
                                                                        maxAttempts: 3, 
                                                                        timeout: 5000);

                if (resultInfo.Success)
                {
                    Logger.WriteInfo("Success downloading WiFi config file (attempt #{0})".FormatMe(i + 1));

                    var currentWiFiConfig = WiFiConfigManager.Value.CurrentConfig;
                    var nwLst = new List<NetworkListItem>();

                    Model.GatewayMacAddress.Value = currentWiFiConfig.GatewayMacAddress;

                    // SsidName is the display text, decoded when the SSIDs arrive hex-encoded,
                    // while Ssid keeps the raw option. Rssi is read at the same index j, so
                    // RssiList is expected to line up with the options.
                    for (var j = 0; j < currentWiFiConfig.Ssid.Options.Count; j++)
                    {
                        var nwListItem = new NetworkListItem();
                        nwListItem.SsidName = currentWiFiConfig.Ssid.IsHexEncoded ? currentWiFiConfig.DecodeHexEncodedSsid(currentWiFiConfig.Ssid.Options[j])
                                                                                 : currentWiFiConfig.Ssid.Options[j];
                        nwListItem.Ssid = currentWiFiConfig.Ssid.Options[j];
                        if (currentWiFiConfig.IsRem3OrAbove)
                        {
                            // Taking the magnitude turns, for example, -45 into 45 and -80 into
                            // 80. The ascending sort below then lists the stronger -45 network
                            // first. Without RSSI data every value stays 0, and the stable OrderBy
                            // keeps the download order.
                            nwListItem.Rssi = Math.Abs(currentWiFiConfig.RssiList[j]);
                        }
                        nwLst.Add(nwListItem);
                    }



                    // An empty scan does not replace the list; UpdateNetworkList leaves the
                    // previous networks on screen.
                    UpdateNetworkList(nwLst.OrderBy(x => x.Rssi).ToList());

					Model.GatewaySerial.Value = currentWiFiConfig.GatewaySerial;




					// The list, MAC and serial are already updated when this check runs. Leaving
					// the loop here stops polling, and the message's OK action aborts the whole
					// wizard.
					if (AccessPoint.IsNotRemoteGwThermo(_Context))                                                                    
					{
						// this is not the remote gw thermo access point (a random access point)
						// leave right now

						var userMessage = new UserMessage(TextProvider.Value.DisconnectedFromRemoteGwThermoAccessPoint)
												.WithIcon(UserMessage.eIcon.Warning)
												.WithOkAction(() => Wizard.Value.Abort());

						Model.UserMessage.Value = userMessage;
						break;
					}
				}
                else
                {
                    Logger.WriteInfo("Failed downloading WiFi config file (attempt #{0})".FormatMe(i + 1));
                }
                // The delay takes the step's cancellation token, so cancelling the worker does not
                // wait out the full ten seconds.
                await TaskEx.Delay(10000, CancellationToken);
            }
		}



		
        /// <summary>
        /// Null and empty lists are both ignored, so NetworkList only ever changes to a non-empty
        /// list.
        /// </summary>
        private void UpdateNetworkList(IList<NetworkListItem> networkList)
        {
            if(networkList == null) 
			{
				return;
			}

			if(!networkList.Any())
			{
				return;
			}

            Model.NetworkList.Value = networkList;
        }


        /// <summary>
        /// Declares the three steps this step can go to through _GoTo: the error, connecting and
        /// hidden-network steps.
        /// </summary>
        protected override void _AddTargets(TargetsBuilder targets)
        {
            targets.Add<WifiErrorStep>();
            targets.Add<WifiConnectingStep>();
            targets.Add<WifiEnterHiddenNetworkStep>();
        }


        protected override void _Initialize(StepModel model)
        {
            model.Command(x => x.Next).AlwaysEnabled().Execute(x =>
		    {
                _Next();
		    });

            model.Command(x => x.WifiNotInList).AlwaysEnabled().Execute(x =>
		    {
                // Stops background polling before leaving, so the loop does not keep downloading
                // or later show the access-point warning for this step.
                _StopWifiScanning = true;
                var wifiError = new WifiErrorStep();
                wifiError.Model.Step.Value = WifiErrorStep.eStep.SsidNotFound;
                _GoTo(wifiError);
            });

            model.Command(x => x.EnterHiddenNetwork).AlwaysEnabled().Execute(x =>
            {
                _StopWifiScanning = true;
                var next = new WifiEnterHiddenNetworkStep();
                // Serial and MAC are passed on as currently held, which is empty if no download
                // has succeeded yet.
                next.Model.GatewaySerial.Value = model.GatewaySerial.Value;
                next.Model.GatewayMacAddress.Value = model.GatewayMacAddress.Value;
                _GoTo(next);
            });
        }

        /// <summary>
        /// Runs its checks in order: field validation, gateway serial, then on Android only the
        /// access point. Any failure returns with polling still running, so a later download can
        /// supply a missing serial.
        /// </summary>
        private void _Next()
        {
            if (!Validate())
            {
                // Marks every property that has an error as dirty, including fields the user never
                // edited.
                Model.MarkPropertiesHavingErrorAsDirty();
                return;
            }

            var config = Model.ToWiFiConfig();

            // The serial comes from the downloaded config rather than from user input, so this
            // check fails until a download has succeeded.
            if (!GwSerialNumberValidator.IsValid(config.GatewaySerial))
            {
                Model.UserMessage.Show(TextProvider.Value.GatewaySerialIsInvalid, UserMessage.eIcon.Warning);
                return;
            }

            if (Wizard.Value.Context.IsAndroid() && AccessPoint.IsNotRemoteGwThermo(_Context))
            {
                // this is not the remote gw thermo access point (a random access point)
                // leave right now

                var userMessage = new UserMessage(TextProvider.Value.DisconnectedFromRemoteGwThermoAccessPoint)
                                        .WithIcon(UserMessage.eIcon.Warning)
                                        .WithOkAction(() => Wizard.Value.Abort());

                Model.UserMessage.Value = userMessage;   
                return;
            }

            _StopWifiScanning = true;
            var wiFiConnectingStep = new WifiConnectingStep();
            wiFiConnectingStep.Model.NewWiFiConfig = config;
            // The outer class sets this flag on the model; it is forwarded unchanged to the
            // connecting step.
            wiFiConnectingStep.Model.DroidLocPermissionDenied = Model.DroidLocPermissionDenied;
            _GoTo(wiFiConnectingStep);
        }



        /// <summary>
        /// Calls the model's validation, then shows all error texts joined by CRLF in one warning
        /// message. On success it clears any earlier message, including the serial warning set by
        /// _Next.
        /// </summary>
        public bool Validate()
        {
            Model.Validate();

            if (Model.AnyError())
            {
                var sb = Model.Errors().Values.ToCommaSeparatedString("\r\n");
                Model.UserMessage.Show(sb, UserMessage.eIcon.Warning);
                return false;
            }

            // everyting's O.K
            Model.UserMessage.Value = null;
            return true;
        }

        public override bool IsBackAllowed()
        {
            // we will never go back to this step from any other step,
            // it is by design.
            // so it doesn't make any sense to allow 'back' here.
            return false;
        }
    }
}
