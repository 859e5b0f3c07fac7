/*
 * Registers the gateway with a remote proxy, using a request built from models filled in by
 * earlier wizard steps, and retries every two seconds until it succeeds or is cancelled. A
 * constructor flag picks the mode. In the old mode the user stays on this step: State goes from
 * Pending to Success or Failure with a UserMessage, Next finishes the wizard and Retry restarts
 * it. In the new mode success and timeout navigate to CompletedGatewayRegistrationStep or
 * ErrorGatewayRegistrationStep. The polling loop and _OnTimeout share State and _lastFailureCode,
 * and each changes State only while it is still Pending.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class GatewayRegistrationStep : WorkerWizStepBase<GatewayRegistrationStep.StepModel>
    {
        public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();
        public readonly Injectable<IGwRegistrationProxyAdapter> GwRegistrationProxy = new Injectable<IGwRegistrationProxyAdapter>();

        /// <summary>
        /// Mode switch; it defaults to true in the constructor and is read by targets, Next,
        /// timeout, request building and the success path.
        /// </summary>
        private bool _oldImplementation;
        /// <summary>
        /// Result code of the most recent failed Register call. It stays 0 if no call has failed
        /// yet, and that 0 is what the error step receives on an early timeout.
        /// </summary>
        private int _lastFailureCode;

        // ctor
        public GatewayRegistrationStep(bool oldImplementation = true)
            : base(TimeSpan.FromSeconds(60))
        {
            _oldImplementation = oldImplementation;
        }

        protected override void _AddTargets(WizStepBase<StepModel>.TargetsBuilder targets)
        {
            // Only the new mode declares successors; the old mode ends with _Finish instead of
            // navigating.
            if (!_oldImplementation)
            {
                targets.Add<CompletedGatewayRegistrationStep>();
                targets.Add<ErrorGatewayRegistrationStep>();
            }
        }

        protected override void _Initialize(StepModel model)
        {
            // The initial state. Both commands depend on State, so their enabled flags are
            // re-evaluated whenever it changes.
            model.State.Value = WizStepModelWithState.eState.Pending;

            // On Next
            model.Command(x => x.Next)
                .DependsOn(x => x.State)
                .Enabled(_NextEnabled)
                .Execute(_Next);

            // On Retry
            model.Command(x => x.Retry)
                .DependsOn(x => x.State)
                .Enabled(m => m.State.Value == WizStepModelWithState.eState.Failure)
                .Execute(_Retry);
        }

        private void _Retry(object[] obj)
        {
            // Retry restarts the whole wizard rather than re-running only this step.
            Wizard.Value.Restart();
        }

        private void _Next(object[] objects)
        {
            if (_oldImplementation)
            {
                _Finish();
            }

            else
            {
                _GoTo(new CompletedGatewayRegistrationStep());
            }
        }

        private bool _NextEnabled(StepModel arg)
        {
            // Reads the step's own Model rather than arg; both refer to this step's model.
            return Model.State.Value == WizStepModelWithState.eState.Success;
        }
        
        protected override void _OnTimeout()
        {
            if (_oldImplementation == true)
            {
                // Only a still-Pending state is turned into Failure, so a success already reported
                // by the loop is not overwritten.
                if (this.Model.State.Value == WizStepModelWithState.eState.Pending)
                {
                    Model.State.Value = WizStepModelWithState.eState.Failure;
                    Model.UserMessage.Value = UserMessage.New( TextProvider._.GatewayRegistrationFailed ).WithStyle( UserMessage.eStyle.Popup );
                }
            }

            else
            {
                var wStep = new ErrorGatewayRegistrationStep();
                // Passes the last failure code, 0 if every attempt so far threw
                // InternetUnreachableException, to the error step.
                wStep.Model.FailureReason = _lastFailureCode;
                _GoTo( wStep );
            }
        }

        protected override async Task _PerformWork()
        {
            var inputModel = default(GwRegistrationRequestDTO);
            {
                // An EnterPlantDataStep model takes priority. Its geoname selections go through
                // ToDTO, which turns null items into undefined placeholders.
                var entryStepModel = _Models().OfType<EnterPlantDataStep.StepModel>().FirstOrDefault();
                if (entryStepModel != null)
                {
                    inputModel = new GwRegistrationRequestDTO()
                    {
                        Address = entryStepModel.Address,
                        CountryCode = entryStepModel.Country.Value.Code,
                        Adm1 = entryStepModel.Admin1.Value.ToDTO(),
                        Adm2 = entryStepModel.Admin2.Value.ToDTO(),
                        City = entryStepModel.City.Value.ToDTO(),

                        Serial = entryStepModel.GatewaySerial,
                        Nickname = entryStepModel.Nickname
                    };
                }

                else if (_oldImplementation)
                {
                    // First() throws InvalidOperationException if no ConfirmPlantGpsCoordsStep
                    // model exists, which ends the work with an exception.
                    var confirmModel = _Models().OfType<ConfirmPlantGpsCoordsStep.StepModel>().First();
                    inputModel = new GwRegistrationRequestDTO()
                    {
                        GmapsData = new GoogleMapsDataDTO
                        {
                            Latitude = confirmModel.Latitude.Value.ValueOrDefault(),
                            Longitude = confirmModel.Longitude.Value.ValueOrDefault(),
                            CountryCode = confirmModel.Country.Value,
                            Adm1 = confirmModel.Admin1.Value,
                            Adm2 = confirmModel.Admin2.Value,
                            City = confirmModel.City.Value,
                            Street = confirmModel.Street,
                            PostalCode = confirmModel.PostalCode
                        },

                        Serial = confirmModel.GatewaySerial,
                        Nickname = confirmModel.Nickname
                    };
                }

                else
                {
                    // The GPS path in the new mode reads EnterPlantRegistrationStep instead;
                    // First() throws the same way if it is absent.
                    var registrationModel = _Models().OfType<EnterPlantRegistrationStep.StepModel>().First();
                    inputModel = new GwRegistrationRequestDTO()
                    {
                        GmapsData = new GoogleMapsDataDTO
                        {
                            Latitude = registrationModel.Latitude.Value.ValueOrDefault(),
                            Longitude = registrationModel.Longitude.Value.ValueOrDefault(),
                            CountryCode = registrationModel.Country.Value,
                            Adm1 = registrationModel.Admin1.Value,
                            Adm2 = registrationModel.Admin2.Value,
                            City = registrationModel.City.Value,
                            Street = registrationModel.Street,
                            PostalCode = registrationModel.PostalCode
                        },

                        Serial = registrationModel.GatewaySerial,
                        Nickname = registrationModel.Nickname
                    };
                }

                // The MAC address source depends on the mode; if that step's model is absent,
                // MacAddress is left unset.
                if (_oldImplementation)
                {
                    var configureModel = _Models().OfType<ConfigureWiFiNetworkStep.StepModel>().FirstOrDefault();
                    if (configureModel != null)
                    {
                        inputModel.MacAddress = configureModel.GatewayMacAddress;
                    }
                }

                else
                {
                    var wifiFoundModel = _Models().OfType<WifiFoundStep.StepModel>().FirstOrDefault();
                    if (wifiFoundModel != null)
                    {
                        inputModel.MacAddress = wifiFoundModel.GatewayMacAddress;
                    }
                }
            }

            var ct = CancellationToken;
            // Counts attempts for the log lines and for the garbage-collection cadence in the
            // finally block.
            var attemptCount = 0;

            while (!ct.IsCancellationRequested)
            {
                try
                {
                    try
                    {
                        // Waits two seconds before every attempt, the first one included;
                        // cancellation during the wait leaves the loop quietly.
                        await TaskEx.Delay(TimeSpan.FromSeconds( 2 ), ct);
                    }

                    catch (TaskCanceledException)
                    {
                        break;
                    }

                    attemptCount++;
                    Logger.WriteInfo( "Gateway registration attempt #{0}".FormatMe( attemptCount ) );

                    IResultInfo<int> registrationResult;
                    try
                    {
                        // Only InternetUnreachableException is caught below; any other exception
                        // from Register escapes _PerformWork.
                        registrationResult = await GwRegistrationProxy._.Register(inputModel, WizardContextHelper.AppId(_Context), ct);
                    }

                    catch (InternetUnreachableException ouch)
                    {
                        // The exception is reported and the loop moves to the next attempt, and
                        // the finally block still runs with the count already incremented.
                        ExceptionManager.Manage(ouch);
                        continue;
                    }

                    if (registrationResult.Success)
                    {
                        Logger.WriteInfo("Gateway registration attempt #{0} succeeded".FormatMe(attemptCount));
                        if (_oldImplementation == true)
                        {
                            // Success is applied only while Pending, so a Failure already set by
                            // _OnTimeout stays.
                            if (this.Model.State.Value == WizStepModelWithState.eState.Pending)
                            {
                                Model.State.Value = WizStepModelWithState.eState.Success;
                                Model.UserMessage.Show(TextProvider._.GatewayRegisteredSuccessfully, UserMessage.eIcon.Check);
                            }
                        }

                        else
                        {
                            _GoTo(new CompletedGatewayRegistrationStep());
                        }

                        break;
                    }

                    Logger.WriteWarning("Gateway registration attempt #{0} failed".FormatMe(attemptCount));
                    // On failure the int result is taken as the failure code that _OnTimeout
                    // forwards.
                    _lastFailureCode = registrationResult.Result;
                }

                finally
                {
                    // Forces a collection every fifth pass, e.g. attempts 5, 10 and 15. It also
                    // fires when cancellation breaks the loop before the first attempt, since 0 %
                    // 5 is 0.
                    if (attemptCount%5 == 0)
                    {
                        GC.Collect();
                    }
                }
            }
        }

        public override bool IsBackAllowed()
        {
            return false;
        }

        // Model Class
        /////////////

        public class StepModel : WizStepModelWithState
        {
            /// <summary>
            /// Declares no members of its own; the State, UserMessage, Next and Retry used by the
            /// step come from WizStepModelWithState.
            /// </summary>
            public StepModel() { }
        }
    }
}
