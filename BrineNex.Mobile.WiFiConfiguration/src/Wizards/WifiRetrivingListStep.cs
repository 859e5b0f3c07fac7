/*
 * Wizard step that keeps downloading the gateway's Wi-Fi configuration until it yields at least
 * one network, then opens the found step with that network list and the gateway's IP settings. It
 * runs as a worker under a 60-second limit, and when the limit expires it moves to the error step
 * instead. On Android, unless the step was reached from manual connection, each attempt first
 * waits 10 seconds and checks AccessPoint.IsNotRemoteGwThermo. If that check is true, the step
 * shows a message whose OK action aborts the wizard. Failed attempts wait 10 seconds and try
 * again, and the Retry command restarts the whole run.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.Communications;
using System.Collections.Generic;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
	public class WifiRetrivingListStep : WorkerWizStepBase<WifiRetrivingListStep.StepModel>
	{
		public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();
        public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();

        /// <summary>
        /// When these 60 seconds pass, the base class calls _OnTimeout.
        /// </summary>
        public WifiRetrivingListStep() : base(TimeSpan.FromSeconds(60))
		{
		}
        
        protected override void _DoClearState()
        {
            Model.State.Value = StepModel.eState.Pending;
        }

        protected override void _OnTimeout()
        {
            Model.State.Value = StepModel.eState.Failure;
            // The state is set to Failure before leaving, so the model shows the timeout. The
            // error step's nested Step value is filled through an object initializer.
            _GoTo(new WifiErrorStep { Model = { Step = { Value = 3 } } });
        }

        protected override void _AddTargets(TargetsBuilder targets)
		{
			targets.Add<WifiFoundStep>();
            targets.Add<WifiErrorStep>();
		}

		protected override void _Initialize(StepModel model)
		{
            // Start reruns _PerformWork from the beginning, and because triesCount is a local
            // variable, the attempt count starts again at zero.
            model.Command(x => x.Retry).AlwaysEnabled().Execute(x => Start());
		}

		protected override async Task _PerformWork()
		{
		    int triesCount = 0;
			while (!CancellationToken.IsCancellationRequested)
			{
                try
			    {
                    if (WizardContextHelper.IsAndroid(_Context) && !Model.FromManualConnectionStep)
                    {
                        await TaskEx.Delay(10000).ConfigureAwait(false);

                        // Leaving here breaks the loop without counting an attempt. The finally
                        // block still runs with triesCount unchanged, so a break on the first pass
                        // (0 % 5 == 0) also calls GC.Collect.
                        if (AccessPoint.IsNotRemoteGwThermo(_Context))
                        {
                            Logger.WriteInfo("Disconnected from RemoteGwThermo AP");
                            var dialog = new UserMessage(TextProvider.@_.DisconnectedFromRemoteGwThermoAccessPoint).WithIcon(UserMessage.eIcon.Error).WithOkAction(()=> Wizard.Value.Abort());
                            Model.UserMessage.Value = dialog;
                            break;
                        }
                    }

			        triesCount++;
                    
                    Logger.WriteInfo("Try downloading WiFi config file (attempt #{0})".FormatMe(triesCount));

                    // Only Success is checked here. The parsed configuration is then read from
                    // CurrentConfig, not from the result.
                    var downloadResult = await WiFiConfigManager._.Download(WizardContextHelper.WiFiConfigReadUrl(_Context), 3, 5000);

                    if (downloadResult.Success)
                    {
                        var wiFiConfig = WiFiConfigManager._.CurrentConfig;
                        _SetNetworkList(wiFiConfig);

                        // A download that succeeds but lists no networks drops through to the
                        // failure log and the 10-second wait, then tries again.
                        if (Model.NetworkList.Value != null && Model.NetworkList.Value.Any())
                        {
                            if (wiFiConfig.IsRem3OrAbove)
                            {
                                Model.GatewayMacAddress.Value = wiFiConfig.GatewayMacAddress;
                            }

                            Model.State.Value = StepModel.eState.Success;

                            // The access point is checked again after the download, so a
                            // disconnect during the download shows the abort message instead of
                            // navigating. The loop ends either way.
                            if (WizardContextHelper.IsAndroid(_Context) && !Model.FromManualConnectionStep && AccessPoint.IsNotRemoteGwThermo(_Context))
                            {
                                var dialog = new UserMessage(TextProvider.@_.DisconnectedFromRemoteGwThermoAccessPoint).WithIcon(UserMessage.eIcon.Error).WithOkAction(() => Wizard.Value.Abort());
                                Model.UserMessage.Value = dialog;
                            }
                            else
                            {
                                var step = new WifiFoundStep();
                                step.Model.NetworkList.Value = Model.NetworkList.Value;

                                // This is the first entry after sorting by ascending Rssi, and it
                                // becomes the preselected SSID.
                                var first = Model.NetworkList.Value.First();
                                step.Model.SelectedSSID.Value = first.Ssid;
                                step.Model.GatewaySerial.Value = wiFiConfig.GatewaySerial;
                                step.Model.GatewayMacAddress.Value = Model.GatewayMacAddress;

                                step.Model.Dhcp.Value = wiFiConfig.Dhcp.Value == eWiFiDhcp.On;
                                // Each IP field is copied only when present, otherwise the found
                                // step keeps its own default.
                                if (wiFiConfig.IpConfig.Address != null)
                                    step.Model.Address.Value = wiFiConfig.IpConfig.Address.AttemptedValue;
                                if (wiFiConfig.IpConfig.NetworkMask != null)
                                    step.Model.NetworkMask.Value = wiFiConfig.IpConfig.NetworkMask.AttemptedValue;
                                if (wiFiConfig.IpConfig.Gateway != null)
                                    step.Model.Gateway.Value = wiFiConfig.IpConfig.Gateway.AttemptedValue;
                                if (wiFiConfig.IpConfig.Dns != null)
                                    step.Model.Dns.Value = wiFiConfig.IpConfig.Dns.AttemptedValue;

                                _GoTo(step);
                            }

                            break;
                        }
                    }

                    Logger.WriteInfo("Failed downloading WiFi config file (attempt #{0})".FormatMe(triesCount));
                    
				    // Unlike the earlier delay, this wait takes the cancellation token.
				    await TaskEx.Delay(10000, CancellationToken);
				}
			    finally
			    {
                    // For example, attempts 5, 10 and 15 trigger a collection.
                    if ((triesCount % 5) == 0)     // Every 5 attempts force to collect garbage
                        GC.Collect();
			    }
			}
		}

	    /// <summary>
	    /// Builds one item per SSID option. Hex-encoded SSIDs are decoded into SsidName for
	    /// display, while Ssid keeps the raw option that is later passed on as SelectedSSID.
	    /// </summary>
	    private void _SetNetworkList(WiFiConfig wiFiConfig)
	    {
	        var networkListItems = new List<NetworkListItem>();
	        for (int i = 0; i < wiFiConfig.Ssid.Options.Count; ++i)
	        {
	            var networkListItem = new NetworkListItem();

	            networkListItem.SsidName = wiFiConfig.Ssid.IsHexEncoded ? wiFiConfig.DecodeHexEncodedSsid(wiFiConfig.Ssid.Options[i]) : wiFiConfig.Ssid.Options[i];
	            networkListItem.Ssid = wiFiConfig.Ssid.Options[i];

	            if (wiFiConfig.IsRem3OrAbove)
	            {
	                // RssiList is read at the same index as the options. Taking the absolute value
	                // turns readings such as -45 and -70 into 45 and 70, so the ascending sort
	                // puts 45 first.
	                networkListItem.Rssi = Math.Abs(wiFiConfig.RssiList[i]);
	            }

	            networkListItems.Add(networkListItem);
	        }

	        UpdateNetworkList(networkListItems.OrderBy(x => x.Rssi).ToList());
	    }

	    private void UpdateNetworkList(IList<NetworkListItem> networkList)
        {
            // A null or empty list leaves the previous NetworkList untouched, so a configuration
            // with no SSIDs never clears it.
            if (networkList == null || !networkList.Any())
                return;

            Model.NetworkList.Value = networkList;
        }

        /// <summary>
        /// Moving back from this step is never allowed.
        /// </summary>
        public override bool IsBackAllowed()
        {
            return false;
        }

		public class StepModel : WizStepModelWithState
		{
            public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();

            public ObservableProperty<string> GatewayMacAddress { get; protected set; }
            public ObservableProperty<IList<NetworkListItem>> NetworkList { get; protected set; }
            public ObservableProperty<bool> WifiListNotFound { get; protected set; }

            /// <summary>
            /// Set by the step that navigates here. When true, it skips the Android delay and both
            /// access point checks.
            /// </summary>
            public bool FromManualConnectionStep { get; set; }
		}
    }
}
