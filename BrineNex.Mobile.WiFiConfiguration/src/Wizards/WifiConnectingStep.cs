/*
 * Runs one wizard step that uploads a new Wi-Fi configuration to the gateway and then follows the
 * phone back onto the internet. _PerformWork does the work in order: it retries the upload, waits
 * for the gateway access point to go away, and restores the phone's connection on Android. It then
 * waits until the internet is reachable and picks the next step from the model flags and the
 * user's serials and plants. Its cancellation and upload-failure paths mostly go through
 * _GotoConnectionErroStep, as does _OnTimeout. That method detaches from the gateway network
 * before opening a WifiErrorStep. The three Injectable fields supply the services used along the
 * way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite.Patterns;
using UtilsLite.Wizards;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    /// <summary>
    /// Шаг с "сеттингом" конфига на роутере
    /// </summary>
    public class WifiConnectingStep : UtilsLite.Wizards.WorkerWizStepBase<WifiConnectingStep.StepModel>
    {
        /// <summary>
        /// Модель ввода пользователя
        /// </summary>
        public class StepModel: WizStepModelWithState
        {
            /// <summary>
            /// Ожидаемый конфиг после перезагрузки
            /// </summary>
            public WiFiConfig NewWiFiConfig { get; set; }

            /// <summary>
            /// Указывает, использовать ли HIDDEN SSID, т.е. подключаемся по PASSWORD
            /// </summary>
            public bool IsHiddenNetwork { get; set; }

            /// <summary>
            /// Запрос на регистрацию
            /// </summary>
            public bool IsAssistance { get; set; }

            /// <summary>
            /// When true, the wait for the gateway access point to go away polls its URL instead of
            /// checking the current SSID.
            /// </summary>
            public bool DroidLocPermissionDenied { get; set; }

            /// <summary>
            /// Chooses the last step: true leads to EnterPlantDataStep, false to
            /// EnterPlantRegistrationStep.
            /// </summary>
            public bool NoMap { get; set; }
        }

        /// <summary>
        /// Each service is reached through the underscore member of its Injectable.
        /// </summary>
        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();
        public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();
        public readonly Injectable<IGeonameProxyAdapter> GeonameProxyAdapter = new Injectable<IGeonameProxyAdapter>();

        /// <summary>
        /// The 90-second span is handed to the base class; _OnTimeout below sends the wizard to the
        /// error step.
        /// </summary>
        public WifiConnectingStep()
            : base(TimeSpan.FromSeconds(90))
        {
        }

        #region void _GotoConnectionErroStep()
        /// <summary>
        /// Exit for the failure paths that call it: it sets the state to Failure and opens a
        /// WifiErrorStep flagged as a connecting error.
        /// </summary>
        private void _GotoConnectionErroStep()
        {
            // Cleanup runs only while the phone is still on the gateway SSID. Android clears the
            // stored config and restores the connection; other platforms just disconnect from the
            // gateway access point.
            if (WiFiManagerHelper.IsRemoteGwThermoSsid(WiFiManager._))
            {
                if (WizardContextHelper.IsAndroid(_Context))
                {
                    WiFiConfigManager._.Clear();
                    WiFiManager._.RestoreConnectionToSsid(null);
                }
                else
                    WiFiManager._.DisconnectFromRemoteGwThermoAccessPoint();
            }
            Model.State.Value = StepModel.eState.Failure;

            var wifiErrorStep = new WifiErrorStep();

            wifiErrorStep.Model.IsConnectingError = true;
            wifiErrorStep.Model.Step.Value = 5;

            _GoTo(wifiErrorStep);
        }
        #endregion


        #region void _OnTimeout()
        /// <summary>
        /// Оповещение о таймауте операции
        /// </summary>
        protected override void _OnTimeout()
        {
            _GotoConnectionErroStep();
        }
        #endregion

        #region Task _PerformWork()
        /// <summary>
        /// Устанавливает на устройство конфиг
        /// </summary>
        protected override async Task _PerformWork()
        {
            // The upload URL comes from the wizard context.
            var geonameUploadUrl = WizardContextHelper.WiFiConfigWriteUrl(_Context);

            var ct = CancellationToken;
            // The serial is read once here because it is handed to whichever step comes next.
            var serial = Model.NewWiFiConfig.GatewaySerial;
            var uploaded = false;

            var attempt = 0;
            while (!CancellationToken.IsCancellationRequested && !uploaded)
            {
                Logger.WriteInfo("Try uploading WiFi config file (attempt #{0})".FormatMe(++attempt));
                // Any exception other than TaskCanceledException counts as a failed attempt and
                // falls through to the retry logic.
                try
                {
                    WiFiConfigManager._.Upload(geonameUploadUrl, Model.NewWiFiConfig, Model.IsHiddenNetwork);
                    uploaded = true;
                    Logger.WriteInfo("Success uploading WiFi config file (attempt #{0})".FormatMe(attempt));
                    // Skips the retry delay; the loop condition then sees uploaded set and exits.
                    continue;
                }
                catch (Exception e)
                {
                    // A cancellation during the upload goes straight to the error step instead of
                    // being retried.
                    if (e is TaskCanceledException)
                    {
                        _GotoConnectionErroStep();
                        return;
                    }
                }

                Logger.WriteInfo("Failed uploading WiFi config file (attempt #{0})".FormatMe(attempt));

                // Attempts 1 to 19 each wait 6 s before retrying, so the twentieth failure reaches
                // the error step after 19 × 6 = 114 s of delays plus the upload time.
                if (attempt < 20)
                    await TaskEx.Delay(6000, CancellationToken);
                else
                {
                    _GotoConnectionErroStep();
                    return;
                }
            }

            // The retry loop also ends on cancellation without an upload, so that case is caught
            // here.
            if (ct.IsCancellationRequested)
            {
                _GotoConnectionErroStep();
                return;
            }

            var waiting = 0;


            if (Model.DroidLocPermissionDenied)
            {
                // Polls every 10 s until the gateway URL test returns false; apart from that, only
                // cancellation ends this loop.
                var canConn = true;

                while (!CancellationToken.IsCancellationRequested && canConn)
                {
                    try
                    {
                        await TaskEx.Delay(10000);

                        if (!await WiFiManager._.TestRemoteGwThermoAccessPointUrlAsync())
                        {
                            canConn = false;
                            break;
                        }

                        Logger.WriteInfo("Waiting gateway AP turned OFF");
                    }
                    catch (TaskCanceledException)
                    {
                        _GotoConnectionErroStep();
                        return;
                    }
                }
            }
            else
            {
                // Checks the SSID every 100 ms for at most 150 passes (15 000 ms) and logs every
                // tenth pass, once a second. After the limit the step goes on anyway.
                while (WiFiManagerHelper.IsRemoteGwThermoSsid(WiFiManager._) && waiting < 15000)
                {
                    try
                    {
                        waiting += 100;
                        if (waiting % 1000 == 0)
                            Logger.WriteInfo("Waiting gateway AP turned OFF");
                        await TaskEx.Delay(100);
                    }
                    catch (TaskCanceledException)
                    {
                        _GotoConnectionErroStep();
                        return;
                    }
                }
            }

            // Runs whether or not the access point was seen going away.
            if (WizardContextHelper.IsAndroid(_Context))
            {
                WiFiConfigManager._.Clear();
                WiFiManager._.RestoreConnectionToSsid(null);
            }

            waiting = 0;

            // Uses the same 100 ms polling for up to 200 passes (20 s). If the internet is still
            // unreachable after that, the step moves on to the checks below.
            while (!GeonameProxyAdapter._.IsInternetReachable() && waiting < 20000)
            {
                if (ct.IsCancellationRequested)
                {
                    // Cancellation here only marks the step as failed and returns, without opening
                    // the error step.
                    Model.State.Value = StepModel.eState.Failure;
                    return;
                }
                try
                {
                    waiting += 100;
                    if (waiting % 1000 == 0)
                        Logger.WriteInfo("Waiting internet is reachable");
                    await TaskEx.Delay(100);
                }
                catch (TaskCanceledException)
                {
                    _GotoConnectionErroStep();
                    return;
                }
            }

            if (ct.IsCancellationRequested)
            {
                _GotoConnectionErroStep();
                return;
            }

            // An assistance request skips the plant lookup and goes straight to the registration
            // question, carrying the serial.
            if (Model.IsAssistance)
            {
                var stepAsk = new AssistanceAskGwRegistrationStep();

                stepAsk.Model.GatewaySerial.Value = serial;
                _GoTo(stepAsk);
                return;
            }

            var plantsReceiver = WizardContextHelper.MyPlants(this._Context);

            var serialChecK = WizardContextHelper.MySerials(this._Context).Select(x => x.ToUpper()).ToArray();

            List<string> myPlants = null;

            // Serials are compared in upper case, so "ab12" matches "AB12". For a known serial the
            // step waits 30 s and then fetches the plants. A missing receiver, a null list or a
            // list containing the upper-cased serial each end at CompletedGatewayRegistrationStep;
            // otherwise the flow drops to the success path.
            if (serialChecK.Contains(serial.ToUpper()))
            {
                await TaskEx.Delay(30000, ct);

                myPlants = plantsReceiver != null ? await plantsReceiver() : null;
                if (myPlants == null)
                {
                    _GoTo(new CompletedGatewayRegistrationStep());
                    return;
                }
                if (myPlants.Contains(serial.ToUpper()))
                {
                    _GoTo(new CompletedGatewayRegistrationStep());
                    return;
                }
            }

            // Success is set only on the paths that lead to plant data entry or plant
            // registration.
            Model.State.Value = StepModel.eState.Success;

            if (Model.NoMap)
            {
                var nextStep = new EnterPlantDataStep();
                nextStep.Model.GatewaySerial.Value = serial;
                _GoTo(nextStep);
            }
            else
            {
                var nextStep = new EnterPlantRegistrationStep();
                nextStep.Model.GatewaySerial.Value = serial;
                _GoTo(nextStep);
            }
        }
        #endregion

        /// <summary>
        /// Registers the step types this step may move to.
        /// </summary>
        protected override void _AddTargets(TargetsBuilder targets)
        {
            targets.Add<WifiErrorStep>();
            targets.Add<EnterPlantRegistrationStep>();
            targets.Add<EnterPlantDataStep>();
            targets.Add<CompletedGatewayRegistrationStep>();
            targets.Add<AssistanceAskGwRegistrationStep>();
            targets.Add<ErrorGatewayRegistrationStep>();
        }

        /// <summary>
        /// After the base reset, the model's state goes back to Pending.
        /// </summary>
        protected override void _DoClearState()
        {
            base._DoClearState();
            Model.State.Value = StepModel.eState.Pending;
        }

        protected override void _DoStart()
        {
            base._DoStart();
        }

        public override void Stop(eStopReason reason)
        {
            base.Stop(reason);
        }

        /// <summary>
        /// Binds the model's Retry command and keeps it always enabled.
        /// </summary>
        protected override void _Initialize(StepModel model)
        {
            VwModelHelper.Command(model, x => x.Retry).AlwaysEnabled().Execute(x =>
            {

            });
        }

        #region bool IsBackAllowed()
        /// <summary>
        /// The user cannot go back from this step.
        /// </summary>
        public override bool IsBackAllowed()
        {
            return false;
        }
        #endregion
    }
}
