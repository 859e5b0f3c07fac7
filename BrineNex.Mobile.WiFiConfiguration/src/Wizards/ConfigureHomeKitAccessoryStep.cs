/*
 * Waits for the external accessory browser to report that the accessory stored in the model has
 * finished configuring, then routes the wizard by the result. An event handler, attached in
 * _DoStart and detached in _DoStop, appends each reported accessory and its success flag to a
 * locked list. _PerformWork clears that list and polls it every 200 ms until an entry with a
 * matching MAC address appears or cancellation is requested. A failure shows an error and enables
 * Retry. A success extracts a gateway serial from the accessory's model string and then aborts, or
 * goes to the confirm or Difer association step depending on authentication.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
	/// <summary>
	/// Wizard step she sa szabludi pri konfiguraciji produkta.
	/// </summary>
	public class ConfigureHomeKitAccessoryStep: WorkerWizStepBase<ConfigureHomeKitAccessoryStep.StepModel>
	{
		public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();
		public readonly Injectable<IWiFiExternalAccessoryBrowser> ExternalAccessoryBrowser = new Injectable<IWiFiExternalAccessoryBrowser>();
		/// <summary>
		/// The browser event handler and the polling loop share this list, so every access locks on
		/// the list itself. Each entry pairs an accessory with whether its configuration succeeded.
		/// </summary>
		private readonly List<Tuple<IWiFiExternalAccessory, bool>> m_configuredList = new List<Tuple<IWiFiExternalAccessory, bool>>();

		public ConfigureHomeKitAccessoryStep(): base(0)
		{
		}

		protected override void _AddTargets(TargetsBuilder targets)
		{
			targets.Add<ConfirmAssociationBetweenFinalUserAndGatewayStep>();
            targets.Add<DiferAssociationBetweenFinalUserAndGatewayStep>();
		}

		protected override void _DoClearState()
		{
			this.Model.ShowRetryButton.Value = false;
		}

		protected override void _Initialize(StepModel model)
		{
			// Retry is enabled only while ShowRetryButton is true, which _PerformWork sets after a
			// failed configuration and _DoClearState resets.
			model.Command(x => x.Retry).DependsOn(x => x.ShowRetryButton).Enabled(m => m.ShowRetryButton).Execute(_Retry);
		}

		private void _Retry(object[] obj)
		{
			Wizard.Value.Restart();
		}

		protected override void _OnTimeout()
		{
		}

		/// <summary>
		/// Removes colons and uppercases, e.g. "aa:bb:cc:01:02:03" becomes "AABBCC010203". Null
		/// yields an empty string rather than throwing.
		/// </summary>
		private static string _CleanupMacAddress(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
            return value.Replace(":", string.Empty).ToUpper();
		}

		protected override void _DoStart()
		{
			base._DoStart();

			this.ExternalAccessoryBrowser.@_.FinishConfiguringAccessory += _Handle_Browser_FinishConfiguringAccessory;
		}

		protected override void _DoStop()
		{
			base._DoStop();

			this.ExternalAccessoryBrowser.@_.FinishConfiguringAccessory -= _Handle_Browser_FinishConfiguringAccessory;
		}

		protected override async Task _PerformWork()
		{
			lock (m_configuredList)
			{
				// Clearing first drops entries recorded before this run of the work, so only later
				// reports can match.
				m_configuredList.Clear();
			}

			var token = this.CancellationToken;
			Tuple<IWiFiExternalAccessory, bool> info = null;
			while (! token.IsCancellationRequested) 
			{
				lock (m_configuredList)
				{
					// Compares the MAC address strings by plain equality against the accessory
					// that ConnectToHomeKitAccessoryStep placed in the model.
					info = m_configuredList.FirstOrDefault(x=> x.Item1.MacAddress == this.Model.WiFiExternalAccessory.MacAddress);
					if (info != null) 
					{
						break;
					}
				}


				// Task.Delay throws once the token is cancelled, so cancellation ends the work
				// with an exception and skips the routing below.
				await Task.Delay(200, token);
			}

			if (info != null) 
			{
				if (info.Item2 == false)
				{
					this.Model.UserMessage.Show(this.TextProvider.@_.WiFiExternalAccessoryNotConfigured, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
					this.Model.ShowRetryButton.Value = true;
				}
				else 
				{
					// Splits the model string on '-', '/', ',' and spaces and keeps the first
					// token that GwSerialNumberValidator accepts. The result is null when no token
					// passes.
					string hwSerial = info.Item1.Model.Split('-', '/', ',', ' ').FirstOrDefault(x => GwSerialNumberValidator.IsValid(x));

					var knownGWSerials = WizardContextHelper.MySerials(this._Context).Select(x => x.ToUpper()).ToArray();

					// Compares case-insensitively against the serials from the context. An already
					// known gateway aborts the wizard instead of being associated again.
					if (hwSerial != null &&  knownGWSerials.Contains(hwSerial.ToUpper()))
					{
						Wizard.Value.Abort();
					}
					else
					{
						if (WizardContextHelper.Authenticated(this._Context))
						{
							var step = new ConfirmAssociationBetweenFinalUserAndGatewayStep();
							step.Model.GatewaySerial.Value = hwSerial;
							step.Model.GatewayMacAddress.Value = _CleanupMacAddress(info.Item1.MacAddress);
							// With no recognised serial, the cleaned MAC address also serves as
							// the serial.
							if (hwSerial == null)
							{
								step.Model.GatewaySerial.Value = step.Model.GatewayMacAddress.Value;
							}
							_GoTo(step);
						}
						else
						{
							var step = new DiferAssociationBetweenFinalUserAndGatewayStep();
							step.Model.GatewaySerial.Value = hwSerial;
							if (hwSerial == null)
							{
								step.Model.GatewaySerial.Value = _CleanupMacAddress(info.Item1.MacAddress);
							}
							_GoTo(step);
						}
					}

				}
			}
		}

		/// <summary>
		/// Duplicate reports are appended as they arrive, and the poller uses the first entry that
		/// matches.
		/// </summary>
		private void _Handle_Browser_FinishConfiguringAccessory(object sender, EventArgs<Tuple<IWiFiExternalAccessory, bool>> e)
		{
			lock (m_configuredList)
			{
				m_configuredList.Add(Tuple.Create(e.Value.Item1, e.Value.Item2));
			}
		}


		public override bool IsBackAllowed()
		{
			return false;
		}

		public class StepModel: WizStepModel
		{
			public IWiFiExternalAccessory WiFiExternalAccessory { get; set; }

			public IMvvmCommand Retry { get; protected set; }

			public ObservablePropertyEx<bool> ShowRetryButton { get; protected set; }
		}
	}
}
