/*
 * Keeps trying to download the gateway's Wi-Fi configuration until a download succeeds, the step
 * is cancelled, or, on Android after 10 seconds, the phone is found to have left the
 * RemoteGwThermo access point. A successful download fills the model's network list, gateway MAC
 * address and hidden-network command state, then sets State to Success. If the step times out
 * while still Pending, _OnTimeout sets Failure and shows a message. The view's commands open a
 * ConfigureWiFiNetworkStep filled from the downloaded config, a hidden-network variant of it, or a
 * NotInListStep. Because of m_runOnce, only the first start launches the work and resets the
 * state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
	public class ChooseWiFiNetworkStep : WorkerWizStepBase<ChooseWiFiNetworkStep.StepModel>
	{
		public class StepModel : WizStepModel
		{
			public enum eState { Pending, Success, Failure }
			public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();

			public ObservableProperty<eState> State { get; protected set; }
			public ObservableProperty<IList<KeyValuePair<string, string>>> NetworkList { get; protected set; }
			public ObservableProperty<string> GatewayMacAddress { get; protected set; }
			public IMvvmCommand NotInList { get; protected set; }
			public IMvvmCommand ConfigureHiddenNetwork { get; protected set; }
			public IMvvmCommand ConfigureNetwork { get; protected set; }
		}

		public ChooseWiFiNetworkStep() : base(TimeSpan.FromSeconds(30))
		{}

		/// <summary>
		/// Set on the first _DoStart and never cleared, so later starts skip the base start and
		/// _DoClearState no longer resets State or the hidden-network command.
		/// </summary>
		private bool m_runOnce;

		public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();
		public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();

		private void _SetNetworkList(WiFiConfig wiFiConfig)
		{
			// By default the raw SSID serves as both key and display text.
			IList<KeyValuePair<string, string>> nameValuePair = wiFiConfig.Ssid.Options.Select(x => new KeyValuePair<string, string>(x, x)).ToArray();

			if (wiFiConfig.Ssid.IsHexEncoded)
			{
				// Keys stay the raw hex SSIDs so Options and RssiList lookups still match, while
				// the values hold the decoded names. Entries that decode to a blank name are
				// dropped.
				nameValuePair = wiFiConfig.Ssid.Options.Select(x => new KeyValuePair<string, string>(x, wiFiConfig.DecodeHexEncodedSsid(x))).Where(x => !x.Value.IsNullOrBlank(true)).ToArray();
			}

			if (wiFiConfig.IsRem3OrAbove)
			{
				var list = new List<Tuple<KeyValuePair<string, string>, double>>();
				// RssiList is read by the raw SSID's position in Options, so each entry keeps the
				// signal strength of its own network even when blank entries were dropped.
				for (var i = 0; i < nameValuePair.Count; i++)
				{
					var info = nameValuePair[i];
					// Math.Abs maps -40 to 40 and -70 to 70, so the ascending sort below lists the
					// -40 network before the -70 one.
					var rssi = Math.Abs(wiFiConfig.RssiList[wiFiConfig.Ssid.Options.IndexOf(info.Key)]);
					list.Add(Tuple.Create(info, rssi));
				}

				Model.NetworkList.Value = list.OrderBy(x => x.Item2).Select(x => x.Item1).ToArray();
			}
			else
			{
				// Older configs keep the order of Options.
				Model.NetworkList.Value = nameValuePair;
			}
		}

		protected override void _DoStart()
		{
			if (!m_runOnce)
			{
				m_runOnce = true;
				base._DoStart();
			}
		}

		protected override void _DoClearState()
		{
			if (!m_runOnce)
			{
				Model.State.Value = StepModel.eState.Pending;
				Model.ConfigureHiddenNetwork.Enabled.Value = false;
			}
		}

		/// <summary>
		/// Only a Pending state becomes Failure; a Success reached before the timeout is left
		/// untouched.
		/// </summary>
		protected override void _OnTimeout()
		{
			switch (Model.State.Value)
			{
				case StepModel.eState.Pending:
					Model.State.Value = StepModel.eState.Failure;
					Model.UserMessage.Show(TextProvider.@_.CannotRetrieveWiFiConfigFromGateway);
					break;
			}
		}

		/// The task for doing this step's work. Repeatedly tries to download the 
		///	Wi-Fi configuration file from the gateway.
		protected override async Task _PerformWork()
		{
			int attempt = 0;
			var canceler = CancellationToken;
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			// Each failed Download is logged and retried at once, and the count goes up by one
			// each time.
			while (!canceler.IsCancellationRequested)
			{
				// Once 10 seconds have passed on Android, leaving the gateway access point ends
				// the work without success and shows a warning whose OK action aborts the wizard.
				if (WizardContextHelper.IsAndroid(Wizard.Value.Context) && stopwatch.ElapsedMilliseconds > 10000 && AccessPoint.IsNotRemoteGwThermo(_Context))
				{
					Logger.WriteInfo("Disconnected from RemoteGwThermo AP");
					var userMsg = new UserMessage(TextProvider.@_.DisconnectedFromRemoteGwThermoAccessPoint)
						.WithIcon(UserMessage.eIcon.Warning)
						.WithOkAction(() => Wizard.Value.Abort());
					Model.UserMessage.Value = userMsg;
					return;
				}

				attempt++;
				Logger.WriteInfo("Try downloading WiFi config file (attempt #{0})".FormatMe(attempt));
				var result = await WiFiConfigManager.@_.Download(WizardContextHelper.WiFiConfigReadUrl(_Context), 3, 5000);
				if (result.Success)
				{
					var config = WiFiConfigManager.@_.CurrentConfig;
					_SetNetworkList(config);
					// The hidden-network command and the MAC address depend on the same
					// Rem3-or-above check.
					Model.ConfigureHiddenNetwork.Enabled.Value = config.IsRem3OrAbove;
					if (config.IsRem3OrAbove)
					{
						Model.GatewayMacAddress.Value = config.GatewayMacAddress;
					}

					// State is set only after the list and MAC address are filled, so anything
					// watching State sees complete data.
					Model.State.Value = StepModel.eState.Success;
					break;
				}
				else
				{
					Logger.WriteInfo("Failed downloading WiFi config file (attempt #{0})".FormatMe(attempt));
				}
			}
		}

		protected override void _AddTargets(TargetsBuilder targets)
		{
			targets.Add<ConfigureWiFiNetworkStep>();
			targets.Add<NotInListStep>();
		}

		protected override void _Initialize(ChooseWiFiNetworkStep.StepModel model)
		{			
			// NotInList and ConfigureNetwork are always enabled. ConfigureHiddenNetwork follows
			// the Enabled value set in _DoClearState and _PerformWork.
			model.Command(x => x.NotInList).AlwaysEnabled().Execute(_NotInList);			
			model.Command(x => x.ConfigureHiddenNetwork).Execute(_ConfigureHiddenNetwork);
			model.Command(x => x.ConfigureNetwork).AlwaysEnabled().Execute(_ConfigureNetwork);
		}

		private void _ConfigureNetwork(object[] obj)
		{
			// The first string argument is taken as the raw SSID key of a NetworkList entry.
			Check.That<PreCondition>().WithId("170407121531").IsNotNullOrEmpty(obj);

			if (WizardContextHelper.IsAndroid(_Context) && AccessPoint.IsNotRemoteGwThermo(_Context))
			{
				var userMsg = new UserMessage(TextProvider.@_.DisconnectedFromRemoteGwThermoAccessPoint)
					.WithIcon(UserMessage.eIcon.Warning)
					.WithOkAction(() => Wizard.Value.Abort());
				Model.UserMessage.Value = userMsg;
			}
			else
			{
				var ssid = obj.OfType<string>().First();
				// First throws if the SSID is not in NetworkList. The index from Options is then
				// used to read AuthList, the same way RssiList is read.
				var pair = Model.NetworkList.Value.First(x => x.Key == ssid);
				var step = new ConfigureWiFiNetworkStep();
				var config = Model.WiFiConfigManager.@_.CurrentConfig;
				var index = config.Ssid.Options.IndexOf(ssid);
				step.Model.GatewaySerial.Value = config.GatewaySerial;
				step.Model.GatewayMacAddress.Value = Model.GatewayMacAddress;
				step.Model.Dhcp.Value = config.Dhcp.Value == eWiFiDhcp.On;
				// Each IP field is copied only when present; otherwise the new step's model keeps
				// its own value.
				if (config.IpConfig.Address != null)
				{
					step.Model.Address.Value = config.IpConfig.Address.AttemptedValue;
				}
				if (config.IpConfig.NetworkMask != null)
				{
					step.Model.NetworkMask.Value = config.IpConfig.NetworkMask.AttemptedValue;
				}
				if (config.IpConfig.Gateway != null)
				{
					step.Model.Gateway.Value = config.IpConfig.Gateway.AttemptedValue;
				}
				if (config.IpConfig.Dns != null)
				{
					step.Model.Dns.Value = config.IpConfig.Dns.AttemptedValue;
				}
				step.Model.Ssid.Value = pair.Key;
				step.Model.SsidDisplay.Value = pair.Value;				
				step.Model.Auth.Value = config.AuthList[index];
				step.Model.WepAuth.Value = config.WepAuth.Value;
				step.Model.PasswordMasked.Value = true;
				_GoTo(step);
			}
		}

		/// <summary>
		/// Offers the same access-point check as _ConfigureNetwork. No SSID is pre-filled, and the
		/// step starts with DHCP on, MixedWpaWpa2 and open WEP auth.
		/// </summary>
		private void _ConfigureHiddenNetwork(object[] obj)
		{
			if (WizardContextHelper.IsAndroid(_Context) && AccessPoint.IsNotRemoteGwThermo(_Context))
			{
				var userMsg = new UserMessage(TextProvider.@_.DisconnectedFromRemoteGwThermoAccessPoint)
					.WithIcon(UserMessage.eIcon.Warning)
					.WithOkAction(() => Wizard.Value.Abort());
				Model.UserMessage.Value = userMsg;
			}
			else
			{
				var config = Model.WiFiConfigManager.@_.CurrentConfig;
				var step = new ConfigureWiFiNetworkStep();
				step.Model.IsHiddenNetwork.Value = true;
				step.Model.Dhcp.Value = true;
				step.Model.PasswordMasked.Value = true;
				step.Model.Auth.Value = eWiFiAuth.MixedWpaWpa2;
				step.Model.WepAuth.Value = eWepAuth.Open;
				step.Model.GatewaySerial.Value = config.GatewaySerial;
				step.Model.GatewayMacAddress.Value = Model.GatewayMacAddress;
				_GoTo(step);
			}
		}

		private void _NotInList(object[] obj)
		{		
			_GoTo(new NotInListStep());			
		}

		/// <summary>
		/// Always false.
		/// </summary>
		public override bool IsBackAllowed()
		{
			return false;
		}
	}
}
